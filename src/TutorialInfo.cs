public class TutorialInfo
{
	public int tutorialId;
	public string tutorialKey;
	/// <summary>True when the tutorial is shown at the end instead of the start.</summary>
	public bool isPost;
}
