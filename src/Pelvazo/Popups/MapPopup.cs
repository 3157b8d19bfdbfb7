/*
 * Base popup for a map stage. It shows the stage number and, on accept, closes with an Accept
 * return state so the opener can read Stage and Data.
 */
using UnityEngine;
using UnityEngine.UI;
using SolnoTec.UI;
using Pelvazo.Common.Scene;
using Pelvazo.Map.Logic;

namespace Pelvazo.Popups
{
    public class MapPopup : PopupDefault
    {
        public int Data { get; protected set; }
        public StageLogic Stage { get; protected set; }

        public override void Awake()
        {
            base.Awake();
        }

        public virtual void SetInfo(StageLogic stage)
        {

            Stage = stage;

            var title = transform.Find("Box/Title").GetComponent<Text>();
            title.text = "STAGE " + stage.StageNumber;
            var mission = transform.Find("Box/Mission").GetComponent<Text>();
            mission.text = mission.text;
        }

        /// <summary>
        /// Subclasses store their choice in Data before calling this, so Data is already set when
        /// Close runs.
        /// </summary>
        public virtual void ButtonAcceptWithData()
        {
            ReturnState = PopupReturnState.Accept;
            Close();
        }
    }
}
