/*
 * Builds the list of local push notifications from the JSON text asset "local_push" under
 * Resources, creating one push object per entry whose "push_type" is known. It also keeps a static
 * handle to the active asset instance, which is set when the asset is enabled and cleared when it
 * is destroyed, so lpInstance is null outside that window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocalPushDataAsset : DefaultDataAsset<Object>
{
	public TextAsset json;

	static LocalPushDataAsset _lpInstance = null;
	public static LocalPushDataAsset lpInstance
	{
		get { return _lpInstance;}
	}

	/// <summary>
	/// LocalPusAssetを挿したPrefabをロードしたら自動で呼ばれるので不要ですが、
	/// アセットのリロードタイミングでコレを自動で呼んでいます。
	/// リロード自体の仕様がよくわかってないとそういうのが起こる。
	/// </summary>
	protected override void OnEnable() {
		_lpInstance = this;
	}

	protected override void OnDestroy() {
		_lpInstance = null;
	}

	public static List<LocalPushInfo> GetPushes()
	{
		string jsonText = Resources.Load<TextAsset>("local_push").text;
		var pushes = new List<LocalPushInfo>();
		var data = MiniJSON.Json.Deserialize(jsonText) as IDictionary;
		var dictList = data.GetDictionaryList ("pushes");
		foreach (IDictionary d in dictList)
		{
			// An entry whose push_type maps to no class gets null here and is left out of the
			// result.
			var lPush = CreatePushInfo ( d.GetString( "push_type" ) );
			if (lPush != null)
			{
				lPush.id = d.GetInt ("id"); 
				lPush.typeDetail = d.GetString ("type_detail"); 
				lPush.days = d.GetInt ("days"); 
				lPush.time = d.GetString ("time"); 
				lPush.aheadScheadule = d.GetInt ("ahead_schedule"); 
				lPush.title = d.GetString ("title"); 
				lPush.message = d.GetString ("message"); 
				pushes.Add ( lPush );
			}
		}
		return pushes;
	}

	private static LocalPushInfo CreatePushInfo (string push_type) {
		if (push_type.Equals ("lastplay"))
		{
			return new LocalPushInfo();
		}
		if (push_type.Equals ("hp"))
		{
			return new LocalPushInfoHP();
		}
		if (push_type.Equals ("unlimited_hp"))
		{
			return new LocalPushInfoUnlimitedHp();
		}
		return null;
	}


}
