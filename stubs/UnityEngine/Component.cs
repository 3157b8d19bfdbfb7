// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the object a component sits on,
// component look-ups, messages, enabled, coroutines and Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		/// <summary>
		/// An undefined tag just compares false here, while Unity reports an error for a tag that
		/// is not defined in its tag manager.
		/// </summary>
		public bool CompareTag(string tag) { return m_gameObject.tag == tag; }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, null, options); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null && m_gameObject.inScene && m_gameObject.activeInHierarchy && this is MonoBehaviour && ((MonoBehaviour)this).awoken)
					Lifecycle.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Lifecycle.Method(GetType(), methodName, 0).Invoke(this, null)); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(c => c.owner == this && c.routine == routine); }
		public void StopAllCoroutines() { Coroutines.Stop(c => c.owner == this); }

		/// <summary>
		/// Invoke runs as a coroutine in this stub, so StopCoroutine and StopAllCoroutines cancel
		/// it, unlike Unity, where only CancelInvoke stops a pending Invoke.
		/// </summary>
		public void Invoke(string methodName, float time) { StartCoroutine(Delayed(methodName, time)); }
		IEnumerator Delayed(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Lifecycle.Call(this, methodName);
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
