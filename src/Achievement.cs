/*
 * Request types that fetch achievement collections from the server and turn each JSON list into
 * typed objects. GetAchievementRequest fetches everything at once and fills one Achievement
 * through five private list parsers. Each of the other four classes fetches a single list from its
 * own endpoint and repeats the matching parser inline. All of them inherit sending and response
 * checking from DefaultRequest, which passes only the inner data dictionary to parseContents after
 * a 200 result code. An item's have flag is true only when get_flag is exactly 1.
 */
using System.Collections;
using System.Collections.Generic;

public class GetAchievementRequest : DefaultRequest<Achievement>
{
    public GetAchievementRequest() : base()
    { }

    /// <summary>
    /// The request is POSTed to this path; the POST method and the JSON body come from
    /// DefaultRequest.
    /// </summary>
    public override string path { get { return "/apiAchievement/getAll"; } }

    /// <summary>
    /// DefaultRequest.parse calls this with the data dictionary. Each list parser reads its own key
    /// from that same dictionary, so the five calls are independent and their order does not
    /// matter.
    /// </summary>
    protected override Achievement parseContents(object content)
    {
        // The as-cast gives null instead of throwing when content is not a string-keyed
        // dictionary.
        Dictionary<string, object> dic = content as Dictionary<string, object>;

        Achievement achievement = new Achievement();

        achievement.mateList = parseMateList(dic);
        achievement.memoList = parseMemoList(dic);
        achievement.musicList = parseMusicList(dic);
        achievement.papemeroList = parsePapemeroList(dic);
        achievement.tutorialInfoList = parseTutorialInfoList(dic);

        return achievement;
    }

    /// <summary>
    /// Builds one Mate per entry of mate_list, in server order; an empty list gives an empty
    /// result.
    /// </summary>
    List<Mate> parseMateList(IDictionary dic)
    {
        List<IDictionary> srcList = dic.GetDictionaryList("mate_list");

        List<Mate> mates = new List<Mate>();

        foreach (IDictionary src in srcList)
        {
            Mate m = new Mate();
            m.id = src.GetInt("mate_id");
            m.name = src.GetString("mate_name");
            m.descr = src.GetString("descr");
            // A get_flag of 1 gives true; 0 or any other number gives false.
            m.have = src.GetInt("get_flag") == 1;

            mates.Add(m);
        }

        return mates;
    }

    /// <summary>
    /// Memo entries carry both an id and a separate display number, memo_number; the title is
    /// stored in name.
    /// </summary>
    List<Memo> parseMemoList(IDictionary dic)
    {
        List<IDictionary> srcList = dic.GetDictionaryList("memo_list");

        List<Memo> memos = new List<Memo>();

        foreach (IDictionary src in srcList)
        {
            Memo m = new Memo();
            m.id = src.GetInt("memo_id");
            m.no = src.GetInt("memo_number");
            m.name = src.GetString("memo_title");
            m.descr = src.GetString("descr");
            m.have = src.GetInt("get_flag") == 1;

            memos.Add(m);
        }

        return memos;
    }

    /// <summary>
    /// Besides the shared fields, music entries carry chapter_id and music_cap, which are mapped to
    /// chapter and stage.
    /// </summary>
    List<Music> parseMusicList(IDictionary dic)
    {
        List<IDictionary> srcList = dic.GetDictionaryList("music_list");

        List<Music> musics = new List<Music>();

        foreach (IDictionary src in srcList)
        {
            Music m = new Music();
            m.id = src.GetInt("music_id");
            m.name = src.GetString("music_title");
            m.descr = src.GetString("descr");
            m.have = src.GetInt("get_flag") == 1;
            m.chapter = src.GetInt("chapter_id");
            m.stage = src.GetInt("music_cap");

            musics.Add(m);
        }

        return musics;
    }

    /// <summary>
    /// Papemero entries are the widest record: name, part, question, answer and home are all copied
    /// as strings, alongside id and number.
    /// </summary>
    List<Papemero> parsePapemeroList(IDictionary dic)
    {
        List<IDictionary> srcList = dic.GetDictionaryList("pape_list");

        List<Papemero> papemeros = new List<Papemero>();

        foreach (IDictionary src in srcList)
        {
            Papemero m = new Papemero();
            m.id = src.GetInt("pape_id");
            m.no = src.GetInt("pape_number");
            m.name = src.GetString("pape_name");
            m.part = src.GetString("pape_part");
            m.question = src.GetString("pape_question");
            m.answer = src.GetString("pape_answer");
            m.home = src.GetString("pape_home");
            m.descr = src.GetString("descr");
            m.have = src.GetInt("get_flag") == 1;

            papemeros.Add(m);
        }

        return papemeros;
    }

    /// <summary>
    /// Tutorial state is read from the has_tutorial key, and isPost is true only when is_post is 1.
    /// </summary>
    List<TutorialInfo> parseTutorialInfoList(IDictionary dic)
    {
        List<IDictionary> srcList = dic.GetDictionaryList("has_tutorial");

        List<TutorialInfo> tutorialInfoList = new List<TutorialInfo>();

        foreach (IDictionary src in srcList)
        {
            TutorialInfo t = new TutorialInfo();
            t.tutorialId = src.GetInt("tutorial_id");
            t.tutorialKey = src.GetString("tutorial_key");
            t.isPost = src.GetInt("is_post") == 1;

            tutorialInfoList.Add(t);
        }

        return tutorialInfoList;
    }
}

/// <summary>
/// Fetches only the mate list; the parsing matches parseMateList field for field.
/// </summary>
public class GetMateListRequest : DefaultRequest<List<Mate>>
{
    public GetMateListRequest() : base()
    { }

    public override string path { get { return "/apiAchievement/getMateList"; } }

    protected override List<Mate> parseContents(object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;

        List<IDictionary> srcList = dic.GetDictionaryList("mate_list");

        List<Mate> mates = new List<Mate>();

        foreach (IDictionary src in srcList)
        {
            Mate m = new Mate();
            m.id = src.GetInt("mate_id");
            m.name = src.GetString("mate_name");
            m.descr = src.GetString("descr");
            m.have = src.GetInt("get_flag")==1;

            mates.Add(m);
        }

        return mates;
    }
}

/// <summary>
/// Fetches only the memo list, mapped exactly as parseMemoList maps it.
/// </summary>
public class GetMemoListRequest : DefaultRequest<List<Memo>>
{
    public GetMemoListRequest() : base()
    { }

    public override string path { get { return "/apiAchievement/getMemoList"; } }

    protected override List<Memo> parseContents(object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;

        List<IDictionary> srcList = dic.GetDictionaryList("memo_list");

        List<Memo> memos = new List<Memo>();

        foreach (IDictionary src in srcList)
        {
            Memo t = new Memo();
            t.id = src.GetInt("memo_id");
            t.no = src.GetInt("memo_number");
            t.name = src.GetString("memo_title");
            t.descr = src.GetString("descr");
            t.have = src.GetInt("get_flag") == 1;

            memos.Add(t);
        }

        return memos;
    }
}

/// <summary>
/// Fetches only the music list from its own endpoint.
/// </summary>
public class GetMusicListRequest : DefaultRequest<List<Music>>
{
    public GetMusicListRequest() : base()
    { }

    public override string path { get { return "/apiAchievement/getMusicList"; } }

    /// <summary>
    /// Only id, name, descr and have are filled here, so chapter and stage keep their default
    /// values, unlike in the combined request.
    /// </summary>
    protected override List<Music> parseContents(object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;

        List<IDictionary> srcList = dic.GetDictionaryList("music_list");

        List<Music> musicList = new List<Music>();

        foreach (IDictionary src in srcList)
        {
            Music t = new Music();
            t.id = src.GetInt("music_id");
            t.name = src.GetString("music_title");
            t.descr = src.GetString("descr");
            t.have = src.GetInt("get_flag") == 1;

            musicList.Add(t);
        }

        return musicList;
    }
}

/// <summary>
/// Fetches only the papemero list, reading pape_list with the same nine fields as
/// parsePapemeroList.
/// </summary>
public class GetPapeListRequest : DefaultRequest<List<Papemero>>
{
    public GetPapeListRequest() : base()
    { }

    public override string path { get { return "/apiAchievement/getPapeList"; } }

    protected override List<Papemero> parseContents(object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;

        List<IDictionary> srcList = dic.GetDictionaryList("pape_list");

        List<Papemero> papeList = new List<Papemero>();

        foreach (IDictionary src in srcList)
        {
            Papemero t = new Papemero();
            t.id = src.GetInt("pape_id");
            t.no = src.GetInt("pape_number");
            t.name = src.GetString("pape_name");
            t.part = src.GetString("pape_part");
            t.question = src.GetString("pape_question");
            t.answer = src.GetString("pape_answer");
            t.home = src.GetString("pape_home");
            t.descr = src.GetString("descr");
            t.have = src.GetInt("get_flag") == 1;

            papeList.Add(t);
        }

        return papeList;
    }
}
