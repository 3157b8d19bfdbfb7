using System.Collections.Generic;

/// <summary>
/// One stage of a chapter map, as GetStageListRequest reads it.
/// </summary>
public class StageInfo
{
	/// <summary>
	/// Names match the server's stage_type. S story, P puzzle, R rhythm, A puzzle start from a story,
	/// C link to the next chapter, O link to the previous one; only types before Tutorial are listed.
	/// </summary>
	public enum StageType { S, P, R, A, C, O, Tutorial }

	public int id;
	public int chapterId;
	public int stageOrder;
	public int mapChar;
	public int stars;
	public int requireStars;
	public int requireCoins;
	public int consumCoins;
	public int consumCoinsAddPuzzleMove;
	public int highScore;
	public int freeMementoCount;
	public int keyNum;
	public int nextChapterId;
	public string title;
	public string clearMessage;
	public StageType type;
	public bool cleared;
	public bool open;
	public bool locked;
	public bool isMemento;
	public bool isLatest;
	public List<Mate> mateList;
	public List<TutorialInfo> tutorialInfoList;

	/// <summary>The first tutorial shown at the start of the stage, or null.</summary>
	public TutorialInfo FirstTutorial
	{
		get { return tutorialInfoList == null ? null : tutorialInfoList.Find(x => !x.isPost); }
	}
}
