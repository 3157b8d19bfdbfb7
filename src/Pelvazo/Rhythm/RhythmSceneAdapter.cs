using SolnoTec;
using SolnoTec.UI;
using Pelvazo.Map.Ui;
using Pelvazo.Rhythm;

/// <summary>
/// Joins the rhythm game to the rest of the game: StartRhythm opens RhythmView on a stage (the
/// start is already paid by RhythmInfoDialog), and SendResult reports the song to the server and
/// goes back to the map of the stage's chapter.
/// </summary>
public class RhythmSceneAdapter : SingletonMonoBehaviour<RhythmSceneAdapter>
{
	public StageInfo StageInfo { get; private set; }

	public void StartRhythm(StageInfo stage)
	{
		StageInfo = stage;
		var args = new RhythmOpenArgs(stage.chapterId, stage.id, 0, stage.highScore, stage.FirstTutorial);
		SingletonComponent<SceneNavigator>.Instance.Open("RhythmView", args, true, true);
	}

	public void SendResult(GameResult result)
	{
		result.stageId = StageInfo.id;
		var request = new GameResultRequest(result);
		request.OnResult = (res) => {
			// A rank-up's coin reward and tutorials come only in this reply; the map shows them.
			AppManager.Instance.GetUserInfo().GetRankUpInfo().SetResult(res.GetDictionary(GameResultRequest.RUNK_UP));
			MapScene.LoadScene(StageInfo.chapterId, -1, result.stageCleard ? StageInfo.id : -1, null, true);
		};
		request.Send();
	}
}
