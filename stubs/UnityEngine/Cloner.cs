// Stand-in only (engine internals): Instantiate. A GameObject tree is cloned with its components; a game
// component gets its serialized fields copied (Unity's rule, Placeholders.SerializedFields), an engine
// component all its fields; references to objects inside the tree (also in arrays and List<T>) point at
// the clones; [Serializable] values are deep-copied; a UnityEvent is a fresh one (runtime listeners are not
// copied); other references keep the new object's own value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (srcGo == null)
			{
				var copy = original.RawClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo.transform, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly, 0);
			if (parent != null) root.transform.SetParent(parent, worldPositionStays);
			if (!root.inScene && (parent == null || parent.gameObject.inScene)) Lifecycle.Enter(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(Transform src, Dictionary<object, object> map)
		{
			var s = src.gameObject;
			var go = new GameObject(s.name, false) { active = s.active, layer = s.layer, tag = s.tag };
			go.transform.CopyFrom(src);
			map[s] = go;
			map[src] = go.transform;
			foreach (var c in s.components)
				if (!(c is Transform))
				{
					var clone = go.AddRaw(c.GetType());
					if (c is Behaviour) ((Behaviour)clone).enabled = ((Behaviour)c).enabled;
					map[c] = clone;
				}
			foreach (var child in src.children)
			{
				var t = CloneTree(child, map).transform;
				t.m_parent = go.transform;
				go.transform.children.Add(t);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields, int depth)
		{
			IEnumerable<FieldInfo> fields = Placeholders.SerializedFields(src.GetType());
			if (allFields)
				fields = Hierarchy(src.GetType()).SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false));
			foreach (var f in fields)
			{
				object v;
				if (Copy(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
			}
		}

		static IEnumerable<Type> Hierarchy(Type type)
		{
			for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType) yield return t;
		}

		/// <summary>The value for the clone; false: keep the clone's own (not something Unity would serialize).</summary>
		static bool Copy(object v, Type type, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object) { object m; if (map.TryGetValue(v, out m)) result = m; return true; }
			if (v is Events.UnityEventBase) { result = Placeholders.New(v.GetType()); return true; }
			if (v is Delegate || depth > 7) return false;
			var t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (var i = 0; i < a.Length; i++) { object e; if (Copy(a.GetValue(i), t.GetElementType(), map, depth + 1, out e)) n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { object e; Copy(x, t.GetGenericArguments()[0], map, depth + 1, out e); n.Add(e); }
				result = n;
				return true;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return false;
			result = Placeholders.New(t);
			CopyFields(v, result, map, false, depth + 1);
			return true;
		}
	}
}
