/*
 * Base for scenes that take a parameter dictionary. LoadScene broadcasts the parameters under the
 * scene name and asks LoadingView to load that scene. The loaded scene's Start listens on the same
 * name, and the first message triggers StartScene, which by default hides the loading view. The
 * scene name comes from the SceneAttribute on the derived type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// 画面用基底クラス
	/// </summary>
	[Scene(name="")]
	public abstract class UiScene<T> : MonoBehaviour where T : UiScene <T>
	{
		/// <summary>
		/// シーンをロードする
		/// </summary>
		public static void LoadScene(IDictionary param=null, LoadingView.Option option=null)
		{
			Messenger<IDictionary>.BroadcastWithCache(GetSceneName(), param);
			if(option == null)
			{
				option = new LoadingView.Option();
				option.type = LoadingView.Option.LoadingType.SCENE;
			}
			// autoHide is forced off, so the loading screen stays up until StartScene hides it.
			option.autoHide = false;
			LoadingView.Instance.LoadScene(GetSceneName(), option);
		}

		public static void LoadScene(LoadingView.Option option, IDictionary param=null)
		{
			Messenger<IDictionary>.BroadcastWithCache(GetSceneName(), param);
			// This overload passes the option through unchanged, so its autoHide and type are
			// whatever the caller set.
			LoadingView.Instance.LoadScene(GetSceneName(), option);
		}

		/// <summary>
		/// 派生シーン名を取得する
		/// </summary>
		public static string GetSceneName()
		{
			Type t = typeof(T);
			System.Object[] attrs = t.GetCustomAttributes(typeof(SceneAttribute), true);
			if(attrs!=null && attrs.Length > 0)
			{
				// Only the first attribute found is used; with inherit set to true, a subclass
				// without its own attribute gets the base class's empty name.
				return ((SceneAttribute)attrs[0]).name;
			}
			return string.Empty;
		}

		/// <summary>
		/// シーンのスタート処理の呼出
		/// </summary>
		protected virtual void Start()
		{
			Messenger<IDictionary>.AddListener(GetSceneName(), onSceneParam);
		}

		private void onSceneParam(IDictionary param)
		{
			StartScene(param);
			// Removing the listener after the first message means StartScene runs once for each
			// Start.
			Messenger<IDictionary>.RemoveListener(GetSceneName(), onSceneParam);
		}

		/// <summary>
		/// シーンのスタート処理の呼出
		/// </summary>
		protected virtual void StartScene(IDictionary param)
		{
			LoadingView.Instance.Hide();
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class SceneAttribute : Attribute
	{
		public SceneAttribute()
		{
			name = null;
		}
		
		public string name
		{
			get;
			set;
		}
	}
}
