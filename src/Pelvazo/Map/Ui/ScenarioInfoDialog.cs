/*
 * Stage popup for a scenario stage. It shows the title and, when confirmed, loads the scenario
 * scene directly without sending a game-start request.
 */
using Pelvazo.Common.Ui;
using Pelvazo.Scenario.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui {

	public class ScenarioInfoDialog : StageInfoDialog {

		public Text descr;

		public static ScenarioInfoDialog Create(StageInfo info)
		{
			var obj = Resources.Load<ScenarioInfoDialog>( "ScenarioInfoDialog" );
			obj = Instantiate( obj );
			obj.stageInfo = info;
			return obj;
		}

		protected override void Start()
		{
			descr.text = stageInfo.title;
			base.Start();
		}

		public override void OnPositive()
		{
			base.OnPositive();
			ScenarioScene.LoadScene( stageInfo, false, false );
		}
	}

}
