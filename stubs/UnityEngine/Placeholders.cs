// Stand-in only (engine internals): what Unity's serializer and the missing scene/prefab data would give.
// THE rule, in one place: an asset with no file is a blank placeholder of the asked type named after the
// asset; a prefab is a detached GameObject carrying the asked component, cached per path, built from the
// description beside the content when there is one: <asset>.prefab.json = {"components":["PopupDefault",
// "UnityEngine.CanvasGroup"],"fields":{"stageId":3},"active":false,"children":{"Box":{"components":[...],
// "children":{...}}}} (type names full or short, searched in the loaded assemblies; "fields" set on the node's
// components by JsonUtility; "active": the object's own active state, true when absent; "links":{"content":
// "pages"} wires their field to the descendant of that name). A scene root is built
// the same way from src/Resources/Scenes/<scene>.prefab.json when there is one, and carries the scene's
// component. A placeholder and a scene root get their null serialized fields (public or [SerializeField],
// also in base classes) filled: a GameObject/Component field gets the nearest
// descendant named after the field (breadth-first, any case; a blank new child when none) with that
// component added if absent; a field whose name ends in "prefab" takes that descendant out of the tree, kept
// detached as a prefab asset (a blank detached object when none); a GameObject/Component array or list
// takes the children of the descendant named after it, in order (component added if absent); an array or
// list of [Serializable] items that "fields" set gets item i's null fields filled by these rules from the
// i-th child of the descendant named after it (e.g. a prefab field from that child's child "Prefab"); down
// to Depth levels; strings "", other arrays and lists empty, [Serializable] classes new instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Placeholders
	{
		internal const int Depth = 3;
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static void Clear() { assets.Clear(); }

		/// <summary>Unity's serialized fields of the type and its bases below the engine's Object/Component classes.</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) yield return f;
		}

		internal static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>The placeholder for an asset path (kept per path): a prefab GameObject, its component, or a blank T.</summary>
		internal static Object Asset(string path, Type type, string prefabJson = null)
		{
			Object o;
			var isPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			var key = isPrefab ? path : path + ":" + type.FullName;
			if (!assets.TryGetValue(key, out o) || o == null)
			{
				var name = path.Substring(path.LastIndexOf('/') + 1);
				if (isPrefab)
				{
					o = new GameObject(name, false);
					if (prefabJson != null) using (var doc = JsonDocument.Parse(prefabJson)) Build((GameObject)o, doc.RootElement);
				}
				else if (typeof(ScriptableObject).IsAssignableFrom(type)) { o = ScriptableObject.CreateInstance(type); o.name = name; Fill(o, null, Depth); }
				else if (type.IsAbstract) return null;
				else { o = (Object)New(type); o.name = name; }
				assets[key] = o;
			}
			var go = o as GameObject;
			if (go == null) return o;
			if (type != typeof(GameObject) && go.GetComponent(type) == null && !type.IsAbstract) { go.AddRaw(type); go.filled = false; }
			if (!go.filled) foreach (var t in go.transform.SelfAndDescendants().ToList()) FillAll(t.gameObject, Depth);
			go.filled = true;
			return type == typeof(GameObject) ? go : go.GetComponent(type);
		}

		/// <summary>The scene's root object with the scene's component, built from its description when there is one, each node filled.</summary>
		internal static GameObject SceneRoot(string name, Type type)
		{
			var root = new GameObject(name, false);
			var file = Resources.SrcDir == null ? null : Path.Combine(Resources.SrcDir, "Resources", "Scenes", name + ".prefab.json");
			if (File.Exists(file)) using (var doc = JsonDocument.Parse(File.ReadAllText(file))) Build(root, doc.RootElement);
			if (root.GetComponent(type) == null) root.AddRaw(type);
			foreach (var t in root.transform.SelfAndDescendants().ToList()) FillAll(t.gameObject, Depth);
			return root;
		}

		/// <summary>The nearest descendant (breadth-first) with that name, any case.</summary>
		static Transform Descendant(Transform root, string name)
		{
			var queue = new Queue<Transform>(root.children);
			while (queue.Count > 0)
			{
				var t = queue.Dequeue();
				if (string.Equals(t.name, name, StringComparison.OrdinalIgnoreCase)) return t;
				foreach (var c in t.children) queue.Enqueue(c);
			}
			return null;
		}

		static void Build(GameObject go, JsonElement spec)
		{
			JsonElement e;
			if (spec.TryGetProperty("components", out e))
				foreach (var n in e.EnumerateArray()) { var t = ComponentType(n.GetString()); if (t != null && go.GetComponent(t) == null) go.AddRaw(t); }
			if (spec.TryGetProperty("fields", out e))
				foreach (var c in go.components.ToArray()) if (!(c is Transform)) JsonUtility.FromJsonOverwrite(e.GetRawText(), c);
			if (spec.TryGetProperty("active", out e)) go.active = e.GetBoolean();
			if (spec.TryGetProperty("children", out e))
				foreach (var child in e.EnumerateObject())
				{
					var c = new GameObject(child.Name, false);
					c.transform.m_parent = go.transform;
					go.transform.children.Add(c.transform);
					Build(c, child.Value);
				}
			if (spec.TryGetProperty("links", out e))  // a field wired to a named descendant
				foreach (var link in e.EnumerateObject())
					foreach (var c in go.components.ToArray())
					{
						var f = SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == link.Name);
						var t = Descendant(go.transform, link.Value.GetString());
						if (f != null && t != null) f.SetValue(c, Bind(t.gameObject, f.FieldType, 0));
					}
		}

		static Type ComponentType(string name)
		{
			var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract).ToList();
			var type = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
			if (type == null) Debug.LogError("prefab description: no component " + name);
			return type;
		}

		/// <summary>The object, or its component of that type (added if absent, the object then filled a level down).</summary>
		static Object Bind(GameObject go, Type type, int depth)
		{
			if (type == typeof(GameObject)) return go;
			var c = go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddRaw(type));
			FillAll(go, depth - 1);
			return c;
		}

		internal static void FillAll(GameObject go, int depth) { foreach (var c in go.components.ToArray()) Fill(c, go, depth); }

		/// <summary>Item i of a list of [Serializable] values gets its null fields filled from the i-th child of the node.</summary>
		static void FillItems(IList items, Transform node, int depth)
		{
			for (var i = 0; node != null && i < items.Count && i < node.children.Count; i++)
			{
				var item = items[i];
				if (item == null || item is Object || item.GetType().Assembly == typeof(object).Assembly || !item.GetType().IsDefined(typeof(SerializableAttribute), false)) continue;
				Fill(item, node.children[i].gameObject, depth - 1);
				items[i] = item;
			}
		}

		/// <summary>Fills the null serialized fields of a component (of a placeholder or a scene root) as a scene would have wired them.</summary>
		internal static void Fill(object target, GameObject owner, int depth)
		{
			foreach (var f in SerializedFields(target.GetType()))
			{
				var ft = f.FieldType;
				var value = f.GetValue(target);
				if (value is IList && depth > 0 && owner != null) FillItems((IList)value, Descendant(owner.transform, f.Name), depth);
				if (value != null) continue;
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					var node = depth > 0 && owner != null && (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) ? Descendant(owner.transform, f.Name) : null;
					var items = node == null ? new List<Object>() : node.children.Select(c => Bind(c.gameObject, et, depth)).ToList();
					var a = Array.CreateInstance(et, items.Count);
					for (var i = 0; i < a.Length; i++) a.SetValue(items[i], i);
					f.SetValue(target, ft.IsArray ? a : Activator.CreateInstance(ft, a));
				}
				else if (depth <= 0 || ft.IsAbstract || ft.ContainsGenericParameters) continue;
				else if ((ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && owner != null)
				{
					var detached = f.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase);
					var found = Descendant(owner.transform, f.Name);
					var child = found != null ? found.gameObject : new GameObject(f.Name, false);
					if (detached && found != null)
					{
						found.parent.children.Remove(found);
						found.m_parent = null;
					}
					else if (found == null && !detached)
					{
						child.transform.m_parent = owner.transform;
						owner.transform.children.Add(child.transform);
					}
					f.SetValue(target, Bind(child, ft, depth));
				}
				else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly)
				{
					var o = New(ft);
					Fill(o, owner, depth - 1);
					f.SetValue(target, o);
				}
			}
		}
	}
}
