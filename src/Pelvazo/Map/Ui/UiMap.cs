/*
 * Runs a chapter map screen: it orders the UiStage children under container by stageOrder, answers
 * which stage is latest, current, first open or next, and moves the view focus through psm and the
 * UiStageSelect singleton. Stage data must arrive through SetStageInfoList before order-based
 * queries mean anything, because stageOrder is 0 until a stage has its info. After a clear,
 * NewStageOpen and OnNewStageOpen focus and blink each newly opened stage in turn, then PlayerMove
 * walks the marker onward while a transparent loading view covers the sequence. Background music
 * plays from Start until the map is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common;
using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using Pelvazo.Game.Ui.Entity.Entities.Characters;
using Pelvazo.Shop.Ui;
namespace Pelvazo.Map.Ui
{
	public class UiMap : MonoBehaviour
	{
		public RectTransform container;
		public PinchScalingManager psm;
		public RectTransform arrow;
		public MapPlayer player;
		public string name;
		public AudioClip bgmIntro, bgmLoop;
		private List<UiStage> _stages;
		public List<UiStage> stages
		{
			get
			{
				if (_stages == null) {
					// hierarchy順ではないのでsortする
					_stages = new List<UiStage> (container.GetComponentsInChildren<UiStage> ());
					// Until SetStageInfoList has run, every stageOrder is 0, so this first sort
					// does not yet give map order.
					_stages.Sort ((a, b) => a.stageOrder - b.stageOrder);
				}
				return _stages;
			}
		}

		private void Start ()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM (bgmIntro, bgmLoop);
		}
		
		void OnDestroy()
		{
			AudioManager.StopBGM();
		}

		void OnTransformParentChanged()
		{
			// Staying the first sibling makes the map draw behind the other children of its new
			// parent.
			transform.SetAsFirstSibling();
		}

		public UiStage GetStage(int stageId)
		{
			return stages.Find(x => x.stageId == stageId);
		}

		/// <summary>
		/// Returns the stage after the highest-ordered cleared one. With orders 1 to 4 and stages 1
		/// and 2 cleared, it gives the order-3 stage. If the last stage is cleared, it gives that
		/// stage, and with none cleared it gives the first stage in the list.
		/// </summary>
		public int GetLatestStageId()
		{
			var list = stages.FindAll(x => x.cleared);
			if (0 < list.Count) {
				var max = list.FindMax(x => x.stageOrder);
				var next = stages.FindAll(x => max.stageOrder < x.stageOrder);
				if (0 < next.Count) {
					next.Sort((a, b) => a.stageOrder - b.stageOrder);
					return next[0].stageId;
				} else {
					return max.stageId;
				}
			}
			return stages[0].stageId;
		}

		public int GetCurrentStageId()
		{
			var stage = GetStage(SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().stageId);
			if (stage != null) {
				return stage.stageId;
			}
			return GetLatestStageId();
		}

		public int GetFirstStageId()
		{
			// Reads the children afresh rather than the cached list and keeps only open stages;
			// with none open, indexing [0] throws.
			var openStages = new List<UiStage>(container.GetComponentsInChildren<UiStage>().Where(x => x.open));
			openStages.Sort((a, b) => a.stageOrder - b.stageOrder);
			return openStages[0].stageId;
		}

		public int GetNextStageId(int stageId)
		{
			var index = stages.FindIndex(x => x.stageId == stageId);
			// Returns -1 when stageId is the last stage in map order.
			if (index + 1 < stages.Count) {
				return stages[index + 1].stageId;
			}
			return -1;
		}

		
		public void SetCurrentStage(int stageId)
		{
			var stage = stages.FirstOrDefault(x => x.stageId == stageId);
			// An id that is not on this map falls back to the lowest-order stage.
			if (stage == null) {
				stage = stages.FindMin(x => x.stageOrder);
			}
			if (stage != null) {
				psm.SetFocus(stage.gameObject, false);
				SingletonMonoBehaviour<Ui.UiStageSelect>.Instance.SetCurrentStage(stage);
			}
		}

		public void SetStageInfoList(List<StageInfo> list)
		{
			// set stage info
			foreach (var stage in stages) {
				stage.SetStageInfo (list.Find (x => x.id == stage.stageId));
			}
			// _stages was filled when the loop above read stages. It is re-sorted here because
			// stageOrder only takes real values once SetStageInfo has run.
			_stages.Sort ((a, b) => a.stageOrder - b.stageOrder);

			SetCurrentStage(GetCurrentStageId());
		}

		public void SetPlayerParams (CharacterBaseUi character, bool visible)
		{
			if (player != null) {
				var stageId = GetLatestStageId();
				SetPlayerStage(stageId);

				player.SetCharacter (character);
				player.SetVisible(visible);
			} else if (character != null) {
				character.gameObject.SetActive(false);
			}

			// With the marker hidden, the view centres on the user's saved stage, or on the first
			// open stage when the saved one is not on this map.
			if (!visible) {
				var stage = GetStage(SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().stageId);
				if (stage != null) {
					SetCurrentStage(stage.stageId);
				} else {
					SetCurrentStage(GetFirstStageId());
				}
			}
		}

		public void SetPlayerStage(int stageId)
		{
			player.SetPosition(GetStage(stageId));
		}

		public void PlayerMove(int clearStageId, Action<UiStage> callback)
		{
			// Nothing happens, and callback is never called, unless the marker is active and both
			// the cleared stage and the next one exist and are open. The loading view is hidden
			// before callback runs.
			if (player != null && player.gameObject.activeSelf) {
				var nextStageId = GetNextStageId(clearStageId);
				var from = stages.Where(x => x.stageId == clearStageId).FirstOrDefault();
				var to = stages.Where(x => x.stageId == nextStageId).FirstOrDefault();
				if (from != null && to != null && from.open && to.open) {
					player.SetPinchScalingManager(psm);
					var option = new LoadingView.Option();
					option.type = LoadingView.Option.LoadingType.NONE;
					option.color = Color.clear;
					option.autoHide = false;
					SingletonMonoBehaviour<LoadingView>.Instance.Show(option);
					player.Move(from, to, (stage) =>
					              {
						SingletonMonoBehaviour<LoadingView>.Instance.Hide();
						if (callback != null) {
							callback(stage);
						}
					});
				}
			}
		}

		public List<UiStage> GetNewStages(int clearStageId)
		{
			if (player != null && player.gameObject.activeSelf) {
				var clearStageOrder = stages.Where(x => x.stageId == clearStageId).FirstOrDefault().stageOrder;
				// Keeps the cleared stage plus every open, uncleared stage ordered after it.
				// Sorting puts the cleared stage first, and SetMono greys all the others.
				var list = new List<UiStage>(stages.Where(x => x.stageId == clearStageId || (clearStageOrder < x.stageOrder && x.open && !x.cleared)));
				list.ForEach(x => x.SetMono(x.stageId != clearStageId));
				list.Sort((a, b) => a.stageOrder - b.stageOrder);
				return list;
			}
			return null;
		}

		public void NewStageOpen(int clearStageId, Action<UiStage> callback = null)
		{
			if (player != null && player.gameObject.activeSelf) {
				var stage = stages.FirstOrDefault(x => x.stageId == clearStageId);
				psm.SetFocus(stage.gameObject, false);
				SingletonMonoBehaviour<Ui.UiStageSelect>.Instance.SetCurrentStage(stage);

				if (player != null) {
					player.SetPosition(stage);
				}

				var option = new LoadingView.Option();
				option.type = LoadingView.Option.LoadingType.NONE;
				option.color = Color.clear;
				option.autoHide = false;
				// This view is not auto-hidden; OnNewStageOpen hides it just before the marker
				// moves.
				SingletonMonoBehaviour<LoadingView>.Instance.Show(option);

				OnNewStageOpen(GetNewStages(clearStageId), null, callback);
			}
		}

		private void OnNewStageOpen(List<UiStage> newStages, UiStage openStage = null, Action<UiStage> callback = null)
		{
			if (openStage == null) {
				// Index 0 is the cleared stage, so the chain starts at the first new one; fewer
				// than two entries throws here.
				openStage = newStages [1];
			}

			psm.SetFocus(openStage.gameObject, true, 0.9f, 0.2f, go1 =>
			             openStage.BlinkAnimation(() =>
			{
				// Recurses along map order through the new stages. When the next one is not in the
				// list, the chain ends, every new stage is in colour and the marker moves from the
				// cleared stage.
				var next = newStages.Find(x => x.stageId == GetNextStageId(openStage.stageId));
				if (next != null) {
					openStage.SetMono(false);
					OnNewStageOpen(newStages, next, callback);
				} else {
					newStages.ForEach(x => x.SetMono(false));
					// mapCharを移動する
					psm.SetFocus(player.gameObject, true, 0.9f, 0.5f, go2 =>
					             {
						SingletonMonoBehaviour<LoadingView>.Instance.Hide();
						PlayerMove(newStages[0].stageId, callback);
					});
				}
			})
			);
		}
	}
}
