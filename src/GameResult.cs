/// <summary>The result of a stage sent by GameResultRequest.</summary>
public class GameResult
{
	public int stageId;
	public bool stageCleard;
	public bool stageRetry;
	public bool missionCleard;
	public int starCount;
	public int score;

	public GameResult() { }

	/// <summary>A cleared stage (a story stage has nothing else to report).</summary>
	public GameResult(int stageId)
	{
		this.stageId = stageId;
		this.stageCleard = true;
	}
}

public class GameOpenBox
{
	public string itemType;
	public int itemCount;
}
