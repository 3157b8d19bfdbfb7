/*
 * Button menu panel that forwards each tap to the NaviScene. Start finds the scene with
 * FindObjectOfType, and every handler does nothing while no scene is known, so taps before Start
 * or without a loaded scene are ignored. The transition overrides turn animation off.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui {
	public class PeparomeBtnListPanel : UiPanel {

		NaviScene naviScene;


		public static UiPanel Create(NaviScene scene) {
			var prefab = Resources.Load<PeparomeBtnListPanel>("PeparomeBtnListPanel");
			return Instantiate(prefab);
		}

		protected override void Start() {
			// FindObjectOfType returns an active NaviScene, or null when none exists.
			naviScene = FindObjectOfType<NaviScene>();
		}

		/// <summary>
		/// Returns to the map through NaviScene.OnBack.
		/// </summary>
		public void OnPrevScene() {
			if (naviScene != null) {
				naviScene.OnBack();
			}
		}

		public void OnFortune() {
			if (naviScene != null) {
				naviScene.OnFortune();
			}
		}

		public void OnHowToPlay() {
			if (naviScene != null) {
				naviScene.OnHowToPlay();
			}
		}

		public void OnDiary() {
			if (naviScene != null) {
				naviScene.OnDiary();
			}
		}

		public void OnFriend() {
			if (naviScene != null) {
				naviScene.OnFriend();
			}
		}

		public void OnPeparome() {
			if (naviScene != null) {
				naviScene.OnPeparome();
			}
		}
		public void OnSongs() {
			if (naviScene != null) {
				naviScene.OnSongs();
			}
		}

		public void OnShop() {
			if (naviScene != null) {
				naviScene.OnShop();
			}
		}

		public override void StartFirstEnterAnimation(bool animate = true) {
			base.StartFirstEnterAnimation(false);
		}

		public override void StartBackEnterAnimation(bool animate = true) {
			base.StartBackEnterAnimation(false);
		}

		public override void StartLastExitAnimation(bool animate = true) {
			base.StartLastExitAnimation(false);
		}
	}
}
