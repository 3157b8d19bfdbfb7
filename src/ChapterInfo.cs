/// <summary>
/// Plain state of one chapter: its order, its text and three status flags.
/// </summary>
public class ChapterInfo
{
	public int id;
	public int order;
	public string title;
	public string chapterEndText;
	public bool cleared;
	public bool open;
	public bool locked;
}
