using System;
using UnityEngine;

namespace Pelvazo.Common.Scene
{
	/// <summary>
	/// The root "Scene" of a game screen: one child per GameLayer, the UI layers under Interface,
	/// the camera, and the loading and error overlays. Views put what they load into a layer.
	/// </summary>
	public class GameContainer : MonoBehaviour
	{
		public Camera Camera { get; private set; }
		public GameLoading Loading { get; private set; }
		public GameError Error { get; private set; }

		void Awake()
		{
			// GameView finds its header buttons by the path "Scene/Interface/UI/...".
			name = "Scene";
			foreach (GameLayer layer in Enum.GetValues(typeof(GameLayer)))
				Child(transform, layer.ToString());
			foreach (UILayer layer in Enum.GetValues(typeof(UILayer)))
				Child(transform.Find("Interface"), layer.ToString());
			var camera = Child(transform, "Camera");
			Camera = camera.GetComponent<Camera>() ?? camera.AddComponent<Camera>();
			Loading = Child(GetLayer(UILayer.Fade).transform, "Loading").AddComponent<GameLoading>();
			Loading.Visible = false;
			Error = Child(GetLayer(UILayer.Fade).transform, "Error").AddComponent<GameError>();
			Error.gameObject.SetActive(false);
		}

		static GameObject Child(Transform parent, string name)
		{
			var found = parent.Find(name);
			if (found != null)
				return found.gameObject;
			var obj = new GameObject(name);
			obj.transform.SetParent(parent, false);
			return obj;
		}

		public GameObject GetLayer(GameLayer layer)
		{
			return transform.Find(layer.ToString()).gameObject;
		}

		public GameObject GetLayer(UILayer layer)
		{
			return transform.Find("Interface/" + layer).gameObject;
		}

		public void Add(GameLayer layer, GameObject obj, bool worldPositionStays = true)
		{
			obj.transform.SetParent(GetLayer(layer).transform, worldPositionStays);
		}

		public void Add(UILayer layer, GameObject obj, bool worldPositionStays = true)
		{
			obj.transform.SetParent(GetLayer(layer).transform, worldPositionStays);
		}
	}

	/// <summary>
	/// The loading overlay of a game screen.
	/// </summary>
	public class GameLoading : MonoBehaviour
	{
		public bool Visible
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
	}

	/// <summary>
	/// The error overlay of a game screen: shows the message and logs it.
	/// </summary>
	public class GameError : MonoBehaviour
	{
		public void DisplayError(string message)
		{
			Debug.LogError(message);
			gameObject.SetActive(true);
		}
	}
}
