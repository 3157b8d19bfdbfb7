/*
 * Scene controller for the navi menu. StartScene shows a resource update panel for "navi" and
 * starts the BGM. Only after the download finishes does it request the achievement data, which
 * supplies the lists for the friend, Papemero, diary and song handlers. Each handler records a
 * tap, then opens its panel or dialog. OnDestroy stops the BGM and unloads the bundles the panels
 * used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using Pelvazo.Map.Ui;
using Pelvazo.Common.Audio;
using Pelvazo.Shop.Ui;
namespace Pelvazo.Navi.Ui
{
    [Scene(name = "NaviScene")]
    public class NaviScene : UiScene<NaviScene>
    {
        /// <summary>
        /// Null until OnAchievement runs; OnFriend, OnPeparome, OnDiary and OnSongs read their
        /// lists from it.
        /// </summary>
        Achievement achievement;
        [SerializeField]
        private AudioClip bgmIntro;
        [SerializeField]
        private AudioClip bgmLoop;

        protected override void StartScene(IDictionary param)
        {
            var update = UpdateResourcesPanel.Create("navi");
            // Once downloading is done, the update panel is destroyed and the achievement request
            // is sent.
            update.FinishedDownload += () =>
            {
                Destroy(update.gameObject);
                var request = new GetAchievementRequest();
                request.OnResult = this.OnAchievement;
                request.Send();
            };
            update.Show();
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(this.bgmIntro, this.bgmLoop);
        }
        void OnAchievement(Achievement achievement)
        {
            SingletonMonoBehaviour<LoadingView>.Instance.Hide();
            this.achievement = achievement;
            // The loop breaks after the first entry, so at most one tutorial dialog appears, and
            // none when the list is empty.
            foreach (var tutorial in achievement.tutorialInfoList)
            {
                var dialog = Tutorial.Ui.TutorialDialog.Create(tutorial,false);
                dialog.Show();
                break;
            }
        }


        /// <summary>
        /// Stops the BGM, then unloads the four list panels' bundles plus the "tutorial" bundle.
        /// </summary>
        void OnDestroy()
        {
            AudioManager.StopBGM();
            DiaryListPanel.Unload();
            PeparomeListPanel.Unload();
            SongListPanel.Unload();
            FriendListPanel.Unload();
            AssetBundleManager.Unload("tutorial");
        }

        public void OnHowToPlay()
        {
            // Each handler records a tap with AdjustManager under the scene name and its own
            // method name before opening its view.
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnHowToPlay");
            HowToPlayPanel.Create().Show();
        }

        public void OnFortune()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnFortune");
            FortuneTopPanel.Create().Show();
        }
        public void OnFriend()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnFriend");
            FriendListPanel.Create(achievement.mateList).Show();
        }
        public void OnPeparome()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnPeparome");
            PeparomeListPanel.Create(achievement.papemeroList).Show();
        }
        public void OnDiary()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnDiary");
            DiaryListPanel.Create(achievement.memoList).Show();
        }
        public void OnSongs()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnSongs");
            SongListPanel.Create(achievement.musicList).Show();
        }
        public void OnShop()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnShop");
            ShopAgeConfirmDialog.Create().Show();
        }
        public void OnBtnList()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("NaviScene", AdjustManager.EventTapName.ok, "OnBtnList");
            PeparomeBtnListPanel.Create(this).Show();
        }
        public void OnBack()
        {
            Map.Ui.MapScene.LoadScene(0, -1, -1, null, true);
        }
    }
}
