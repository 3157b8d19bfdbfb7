/*
 * Builds a dialog telling the player how many more stars a stage needs. Create loads the prefab
 * from Resources, instantiates it and stores the StageInfo. Start reads that StageInfo, so it must
 * be set before the first frame, and fills both text fields from the user's current star total.
 */
using Pelvazo.Common.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui
{
    public class UnlockFromStarDialog : UiDialog
    {
        [SerializeField]
        Text starCount;

        [SerializeField]
        Text message;

        private StageInfo stageInfo;

        public static UnlockFromStarDialog Create(StageInfo info)
        {
            var prefab = Resources.Load<UnlockFromStarDialog>("UnlockFromStarDialog");
            var instance = Instantiate(prefab);
            instance.stageInfo=info;
            return instance;
        }


        void Start()
        {
            var starCountString = SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().stars + "/"+ stageInfo.requireStars;
            // Clamping keeps the shortfall at zero or more. For example, 12 stars against 20
            // required shows "12/20" and a shortfall of 8, while 25 against 20 shows 0.
            var unlockstars=Mathf.Clamp(stageInfo.requireStars- SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().stars,0,int.MaxValue);
            var messageString = "星が､あと<size=45>" + unlockstars + "</size><size=33>コ</size>たりないよ!";
            starCount.text = starCountString;
            message.text = messageString;
        }
    }
}
