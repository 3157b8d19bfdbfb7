// Stand-in only (engine internals): the scene's objects, the messages Unity sends (Awake, OnEnable, Start,
// Update, OnGUI, OnDestroy ...), SendMessage by name, end-of-frame Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		internal static string sceneName = "";

		internal static GameObject[] Objects() { return objects.Where(o => !o.destroyed).ToArray(); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Objects().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
		}

		/// <summary>A method of that name taking argc arguments, of any visibility, in the type or its bases.</summary>
		internal static MethodInfo Method(Type type, string name, int argc)
		{
			var key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
			return methods[key] = m;
		}

		/// <summary>Calls the message on the behaviour; an IEnumerator result runs as its coroutine; exceptions are logged.</summary>
		internal static bool Call(Object c, string name, params object[] args)
		{
			var m = Method(c.GetType(), name, args.Length);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(c, args) as IEnumerator;
				if (r != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		/// <summary>SendMessage: every behaviour on the object that has the method (with the value, or without arguments).</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			var any = false;
			foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
				any |= (value != null && Call(b, name, value)) || Call(b, name);
			return any;
		}

		/// <summary>Sent by the player: OnApplicationPause, OnApplicationQuit to every active behaviour.</summary>
		internal static void SendToAll(string name, object[] args)
		{
			foreach (var b in Behaviours()) if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, name, args);
		}

		/// <summary>The object (and its children) joins the scene: Awake for the active ones.</summary>
		internal static void Enter(GameObject go)
		{
			var tree = go.transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => !g.inScene).ToList();
			foreach (var g in tree) { g.inScene = true; objects.Add(g); }
			foreach (var g in tree) AwakeAll(g);
		}

		static void AwakeAll(GameObject g)
		{
			foreach (var c in g.components.ToArray()) if (g.activeInHierarchy && !c.destroyed) Awake(c);
		}

		internal static void Awake(Component c)
		{
			var m = c as MonoBehaviour;
			if (m == null || m.awoken) return;
			m.awoken = true;
			Call(m, "Awake");
			if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
		}

		static bool ActiveBelow(GameObject g, GameObject top)
		{
			for (var t = g.transform; t != top.transform; t = t.parent) if (!t.gameObject.activeSelf) return false;
			return true;
		}

		/// <summary>The object became active (Awake / OnEnable below it) or inactive (its coroutines stop, OnDisable).</summary>
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (var t in go.transform.SelfAndDescendants().ToList())
			{
				var g = t.gameObject;
				if (!ActiveBelow(g, go)) continue;
				foreach (var m in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (nowActive && !m.awoken) Awake(m);
					else if (nowActive) { if (m.enabled) Call(m, "OnEnable"); }
					else { Coroutines.Stop(c => c.owner == m); if (m.awoken && m.enabled) Call(m, "OnDisable"); }
				}
			}
		}

		internal static void ParentChanged(Transform t, bool wasActive)
		{
			var go = t.gameObject;
			if (!go.inScene && t.parent != null && t.parent.gameObject.inScene) Enter(go);
			else if (go.inScene && wasActive != go.activeInHierarchy) ActiveChanged(go, !wasActive);
			if (go.inScene)
				foreach (var d in t.SelfAndDescendants().ToList())
					foreach (var m in d.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (m.awoken) Call(m, "OnTransformParentChanged");
		}

		/// <summary>Start before the first Update (also for behaviours made by another's Start), then Update.</summary>
		internal static void Update()
		{
			for (var round = 0; round < 10; round++)
			{
				var pending = Behaviours().Where(m => m.awoken && !m.started).ToList();
				var any = false;
				foreach (var m in pending)
					if (!m.destroyed && !m.started && m.isActiveAndEnabled) { m.started = true; any = true; Call(m, "Start"); }
				if (!any) break;
			}
			Each("Update");
		}

		internal static void Each(string message)
		{
			foreach (var m in Behaviours()) if (m.started && !m.destroyed && m.isActiveAndEnabled) Call(m, message);
		}

		internal static void Destroy(Object o) { toDestroy.Add(o); }

		/// <summary>End of frame: the objects given to Destroy go, with OnDestroy; after this they compare equal to null.</summary>
		internal static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				var list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var go = o as GameObject;
			if (go != null)
			{
				var tree = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
				foreach (var g in tree) foreach (var c in g.components.ToArray()) End(c);
				foreach (var g in tree) { g.destroyed = true; g.transform.destroyed = true; objects.Remove(g); }
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
			else if (o is Component) { End((Component)o); ((Component)o).gameObject.components.Remove((Component)o); }
			else o.destroyed = true;
		}

		static void End(Component c)
		{
			if (c.destroyed || c is Transform) return;
			var m = c as MonoBehaviour;
			if (m != null && m.awoken)
			{
				if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
				Call(m, "OnDestroy");
			}
			c.destroyed = true;
			if (m != null) Coroutines.Stop(x => x.owner == m);
		}

		internal static void LoadScene(string name) { pendingScene = name; }

		/// <summary>At the start of a frame: the old scene's objects end (not DontDestroyOnLoad ones), the new scene's root is made.</summary>
		internal static void LoadPending()
		{
			if (pendingScene == null) return;
			var name = pendingScene;
			pendingScene = null;
			foreach (var go in Objects()) if (go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
			DestroyPending();
			sceneName = name;
			var type = SceneType(name);
			if (type == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no component for it."); return; }
			Console.WriteLine("[Scene] " + name + " loaded at frame " + EngineLoop.frameCount);
			Enter(Placeholders.SceneRoot(name, type));
		}

		/// <summary>The component class that carries [Scene(name = ...)] with this name, else the class named so.</summary>
		static Type SceneType(string name)
		{
			var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
			{
				try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
			}).Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToList();
			return types.FirstOrDefault(t => t.GetCustomAttributes(false).Any(a => a.GetType().Name == "SceneAttribute" && name.Equals(AttributeName(a))))
				?? types.FirstOrDefault(t => t.Name == name);
		}

		static object AttributeName(object a)
		{
			var f = a.GetType().GetField("name");
			if (f != null) return f.GetValue(a);
			var p = a.GetType().GetProperty("name");
			return p != null ? p.GetValue(a) : null;
		}

		/// <summary>Ends every object (DontDestroyOnLoad ones too) and forgets the scene.</summary>
		internal static void Reset()
		{
			foreach (var go in Objects()) if (go.transform.parent == null) toDestroy.Add(go);
			DestroyPending();
			objects.Clear();
			pendingScene = null;
			sceneName = "";
		}
	}
}
