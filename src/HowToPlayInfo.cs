/// <summary>
/// One how-to-play entry; entries are equal by category, so Distinct gives one row per category.
/// </summary>
public class HowToPlayInfo
{
	public string category;
	public string categoryLabel;
	public string tutorialName;
	public bool isClear;
	public TutorialInfo tutorialInfo;

	public override bool Equals(object obj)
	{
		HowToPlayInfo other = obj as HowToPlayInfo;
		return other != null && other.category == category;
	}

	public override int GetHashCode()
	{
		return category == null ? 0 : category.GetHashCode();
	}
}
