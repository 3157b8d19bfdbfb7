// Stand-in for UnityEngine.Object: name, Unity's fake null for destroyed objects, Instantiate, Destroy,
// DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool destroyed;

		public string name
		{
			get { var c = this as Component; return c != null && (object)c.gameObject != null ? c.gameObject.name : m_name; }
			set { var c = this as Component; if (c != null && (object)c.gameObject != null) c.gameObject.name = value; else m_name = value ?? ""; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		/// <summary>
		/// Hashes the reference, unlike Unity, which hashes the instance ID; the value still stays
		/// fixed for the object's lifetime.
		/// </summary>
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal Object RawClone() { var o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var o = (T)Cloner.Instantiate(original, null, false);
			var t = o is GameObject ? ((GameObject)(Object)o).transform : o is Component ? ((Component)(Object)o).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}

		public static void Destroy(Object obj) { if (!IsNull(obj)) Lifecycle.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		/// <summary>The scene's active objects (or their components, enabled ones) of the type, in creation order.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return Lifecycle.Objects().Where(go => go.activeInHierarchy)
				.SelectMany(go => new Object[] { go }.Concat(go.components.Where(c => !(c is Behaviour) || ((Behaviour)c).enabled))).Where(type.IsInstanceOfType).ToArray();
		}
	}
}
