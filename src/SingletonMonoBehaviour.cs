using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// One live instance of T, kept across scene loads. Instance returns the existing T, else creates one:
/// from the Resources prefab named by SetSingletonAutoCreate (or after the type), when there is one,
/// else as a new GameObject of that name carrying T. The new instance gets AwakeSingleton once.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;
	static string autoCreateName;

	public static T Instance
	{
		get
		{
			// The static ctor of T is where the auto-create name is registered (AudioManager, UiPanelView).
			RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
			if (instance == null) instance = FindObjectOfType<T>();
			if (instance == null)
			{
				string name = autoCreateName ?? typeof(T).Name;
				T prefab = Resources.Load<T>(name);
				T obj = prefab != null ? Instantiate<T>(prefab) : new GameObject(name).AddComponent<T>();
				obj.gameObject.name = name;
				DontDestroyOnLoad(obj.gameObject);
				instance = obj;
			}
			return instance;
		}
	}

	public static T DoesInstanceExist()
	{
		if (instance == null) instance = FindObjectOfType<T>();
		return instance;
	}

	public static void SetSingletonAutoCreate(string gameObjectName)
	{
		autoCreateName = gameObjectName;
	}

	protected virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this as T;
		SendMessage("AwakeSingleton", SendMessageOptions.DontRequireReceiver);
	}

	protected virtual void OnDestroy()
	{
		if (instance == this) instance = null;
	}
}
