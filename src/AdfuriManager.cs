using UnityEngine;

/// <summary>
/// Movie-reward ads. This build has no ad SDK: no movie is ever ready.
/// </summary>
public class AdfuriManager : SingletonMonoBehaviour<AdfuriManager>
{
	public static void startApp()
	{
		Debug.Log("AdfuriManager.startApp: no ad service");
	}

	public bool IsReadyMovie
	{
		get { return false; }
	}

	public void PlayAdMovie()
	{
	}
}
