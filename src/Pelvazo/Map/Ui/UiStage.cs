/*
 * Represents one map node. It holds the StageInfo pushed in by SetStageInfo and exposes order,
 * open, cleared and related flags from it, with fixed defaults while no info is set. It builds its
 * own decorations at runtime as child objects: greyscale through MonoImage, stars, a lock icon,
 * and the light used by BlinkAnimation. A click runs ShowDialog, which records an open stage as
 * the selection and the user's position, then starts an unlock, info or chapter-navigation flow
 * depending on lock state and stageType.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pelvazo.Common;
using Pelvazo.Common.Ui;
using Pelvazo.Shop.Ui;
namespace Pelvazo.Map.Ui
{
	/// <summary>
	/// ExecuteInEditMode makes Awake run in the editor too, so Reflesh keeps the object's name in
	/// step with stageType and stageId while editing.
	/// </summary>
	[ExecuteInEditMode]
	public class UiStage : MonoBehaviour
	{
		public int stageId;
		public StageInfo.StageType stageType;
		public bool tutorial;
		private StageInfo stageInfo;
		private Button button;
		private MonoImage monoImage;
		private RectTransform rectTransform;
		public int nextChapterId = -1;
		public int prevChapterId = -1;

		private GameObject locked;
		private GameObject read;
		private GameObject light;

		/// <summary>
		/// With no stage info these getters give order 0, not open, not cleared and mapChar 1.
		/// </summary>
		public int stageOrder
		{
			get { return stageInfo != null ? stageInfo.stageOrder : 0; }
		}

		public Vector2 anchoredPosition
		{
			get { return rectTransform.localPosition; }
		}

		public bool open
		{
			get { return stageInfo != null ? stageInfo.open : false; }
		}

		public bool cleared
		{
			get { return stageInfo != null ? stageInfo.cleared : false; }
		}

		public bool unread
		{
			// Only type S stages count as unread: when open and uncleared once info exists, and
			// always before then.
			get {
				if (stageInfo != null) {
					return stageType == StageInfo.StageType.S && stageInfo.open && !stageInfo.cleared;
				}
				return (stageType == StageInfo.StageType.S);
			}
		}

		public int mapChar
		{
			get { return stageInfo != null ? stageInfo.mapChar : 1; }
		}

		void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			button = GetComponent<Button>();
			button.onClick.AddListener(OnClick);

			monoImage = GetComponent<MonoImage>();
			Reflesh();
		}

		void Start()
		{
			if(monoImage != null){
				monoImage.SetNativeSize();
			}
		}

		protected virtual void OnClick()
		{
			ShowDialog();
		}

		/// <summary>
		/// Acts only for an open stage that has info. The user's chapter and stage ids are saved
		/// before any dialog opens, so the map's GetCurrentStageId will find this stage afterwards.
		/// </summary>
		public void ShowDialog()
		{
			if (stageInfo != null) {
				if (stageInfo.open) {
					SingletonMonoBehaviour<Ui.UiStageSelect>.Instance.SetCurrentStage(this);
					GetComponentInParent<PinchScalingManager>().SetFocus(gameObject, true);
					SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().chapterId = stageInfo.chapterId;
					SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().stageId = stageId;
					
					if (stageInfo.locked) {
						// アンロック確認アラート
						var dialog = StageUnlockDialog.Create(stageInfo);
						dialog.OnUnlocked += OnUnlocked;
						dialog.Show();
					} else {
						switch (stageType) {
						case StageInfo.StageType.P:
							// When ShowMaintenance returns an object, the puzzle dialog is not
							// opened; ShowDialog itself is passed as its argument.
							if(UiMaintenanceDialog.ShowMaintenance(ShowDialog) != null) return;

							var puzzleInfoDialog = PuzzleInfoDialog.Create(stageInfo);
							puzzleInfoDialog.Show();
							break;
						case StageInfo.StageType.S:
							var scenarioInfoDialog = ScenarioInfoDialog.Create(stageInfo);
							scenarioInfoDialog.Show();
							break;
						case StageInfo.StageType.R:
							var rhythmInfoDialog = RhythmInfoDialog.Create(stageInfo);
							rhythmInfoDialog.Show();
							break;
						// Type O loads the previous chapter's map, and type C clears the current
						// chapter and then loads the next; each needs its chapter id above zero.
						case StageInfo.StageType.O:
							if (prevChapterId > 0) {
								MapScene.LoadScene(prevChapterId, -1, -1, null, true);
							}
							break;
						case StageInfo.StageType.C: // Chapter
							if (nextChapterId > 0) {
								SendClearChapterRequest();
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the light on first use. MonoImage amount starts at 1 with the light hidden, then
		/// over 0.3 s the amount falls to 0 as the light's alpha rises to 1. Type S stops there,
		/// while other types blink once more, back to 1 and down to 0 at 0.3 s each. The light then
		/// fades with DOAlpha over 0.9 s, and callback runs as that fade starts, not after it.
		/// </summary>
		public void BlinkAnimation(System.Action callback = null)
		{
			if (light == null) {
				CreateLight();
			}

			var duration = 0.3f;
			var imageLight = light.GetComponent<Image>();
			monoImage.SetAmount(1);
			imageLight.SetAlpha(0);
			DOTween.To(value => {
					monoImage.SetAmount(value);
					imageLight.SetAlpha(1 - value);
				}, 1, 0, duration)
				.OnComplete(() => {
					if (stageType == StageInfo.StageType.S) {
						imageLight.DOAlpha(1, 0, duration * 3).SetEase(Ease.OutSine);
						if (callback != null) {
							callback();
						}
					} else {

						DOTween.To(value => {
							monoImage.SetAmount(value);
							imageLight.SetAlpha(1 - value);
						}, 0, 1, duration)
							.OnComplete(() => {
							DOTween.To(value => {
								monoImage.SetAmount(value);
								imageLight.SetAlpha(1 - value);
							}, 1, 0, duration)
								.OnComplete(() =>
								{
								imageLight.DOAlpha(1, 0, duration * 3).SetEase(Ease.OutSine);
								if (callback != null) {
									callback();
								}
							});
						});
					}
				});
		}

		private void SendClearChapterRequest()
		{
			var request = new ClearChapterRequest (stageInfo.chapterId);
			// The next chapter loads on any result; the result object is not read.
			request.OnResult = x => {
				MapScene.LoadScene (nextChapterId, -1, -1, null, true);
			};
			request.Send ();
		}

		public void Reflesh()
		{
			name = stageType + "_" + stageId;
		}

		/// <summary>
		/// A null info is ignored and the previous one kept. Cleared S and P stages get stars
		/// unless marked tutorial, and an uncleared locked stage gets a lock icon that is greyed
		/// while the stage is not open.
		/// </summary>
		public virtual void SetStageInfo(StageInfo info)
		{
			if (info != null) {
				stageInfo = info;
				if (monoImage != null) {
					monoImage.SetMono (!info.open);
				}
				if (info.cleared) {
					if((info.type == StageInfo.StageType.S || info.type == StageInfo.StageType.P) && !tutorial){
						CreateStars(info.stars);
					}
				}
				if (!info.cleared && info.locked) {
					CreateLocked(!info.open);
				}

				info.nextChapterId = nextChapterId;
			}
		}

		public void SetMono(bool mono)
		{
			monoImage.SetMono(mono);
		}

		/// <summary>
		/// Lays out three stars at x -42, 0 and 42, with the middle one raised (y 60, 75, 60).
		/// Stars whose index is below star are lit, so star = 2 lights the first two.
		/// </summary>
		void CreateStars(int star)
		{
			int width = 42;
			int start = -1;
			for (int i = 0; i < 3; i++) {
				var obj = new GameObject("star" + i);
				obj.transform.SetParent(transform, false);
				obj.transform.localPosition = new Vector2(width * (i + start), 60 + ((i%2==0)?0:15));
				var img = obj.AddComponent<Image>();
				if (star > i) {
					img.sprite = Resources.Load<Sprite>("Images/img_star_on");
				} else {
					img.sprite = Resources.Load<Sprite>("Images/img_star_off");
				}
				img.SetNativeSize();
			}
		}

		void CreateLocked(bool mono)
		{
			locked = new GameObject("locked");
			locked.transform.SetParent(transform, false);
			locked.transform.localPosition = new Vector3(-40, 40, 0);
			locked.transform.localScale = Vector2.one;
			var img = locked.AddComponent<MonoImage>();
			img.sprite = Resources.Load<Sprite>("Images/img_lock");
			img.SetMono(mono);
			img.SetNativeSize();
		}

		void OnUnlocked()
		{
			if (locked != null) {
				locked.SetActive (false);
			}
		}

		void CreateReadFlag(bool reading)
		{
			// reading picks the "reading" name and sprite, otherwise "read"; the icon sits at the
			// same spot as the lock icon.
			var path = (!reading) ? "read" : "reading";
			read = new GameObject(path);
			read.transform.SetParent(transform, false);
			read.transform.localPosition = new Vector3(-40, 40, 0);
			read.transform.localScale = Vector2.one;
			var img = read.AddComponent<Image>();
			img.sprite = Resources.Load<Sprite>("Images/img_" + path);
			img.SetNativeSize();
		}

		void CreateLight()
		{
			light = new GameObject("Light");
			light.transform.SetParent(transform, false);
			light.transform.localPosition = new Vector3(1, 46, 0);
			light.transform.localScale = Vector2.one;
			var img = light.AddComponent<Image>();
			img.sprite = Resources.Load<Sprite>("Images/mapchip_light_03");
			img.SetNativeSize();
		}
	}
}
