/*
 * Plain data holders with no behaviour for the achievement reply: Achievement groups five lists,
 * and each entry type carries an id, display text and a have flag.
 */
using System.Collections.Generic;

/// <summary>The collections of GetAchievementRequest.</summary>
public class Achievement
{
	public List<Mate> mateList;
	public List<Memo> memoList;
	public List<Music> musicList;
	public List<Papemero> papemeroList;
	public List<TutorialInfo> tutorialInfoList;
}

public class Mate
{
	public int id;
	public int move;
	public string name;
	public string descr;
	public string skillDescr;
	public bool have;
}

public class Memo
{
	public int id;
	public int no;
	public string name;
	public string descr;
	public bool have;
}

/// <summary>chapter and stage pick the rhythm bundle and asset of the song.</summary>
public class Music
{
	public int id;
	public int chapter;
	public int stage;
	public string name;
	public string descr;
	public bool have;
}

/// <summary>
/// Besides name and description, a Papemero entry holds a question with its answer and part and
/// home text.
/// </summary>
public class Papemero
{
	public int id;
	public int no;
	public string name;
	public string part;
	public string question;
	public string answer;
	public string home;
	public string descr;
	public bool have;
}
