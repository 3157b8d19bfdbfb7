// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds (game time), WaitForEndOfFrame,
// CustomYieldInstruction, AsyncOperation, and the scheduler that steps them on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float resumeAt;
		internal bool done;
		internal void Stop() { done = true; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Waits while keepWaiting (a yielded IEnumerator, as in Unity).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// isDone is always true and progress is always 1 in this stub, while Unity's operation
		/// reports its real state until it completes.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1; } }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.wait = y;
				co.frame = EngineLoop.frameCount;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.frame >= EngineLoop.frameCount) return false;
			if (co.wait is WaitForSeconds) return Time.time >= co.resumeAt - 1e-4f;
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			return true;
		}

		/// <summary>Steps every coroutine whose wait is over (endOfFrame: those waiting for the end of the frame).</summary>
		internal static void Run(bool endOfFrame)
		{
			foreach (var co in running.ToArray())
			{
				if (co.done) continue;
				if (co.owner == null) { co.done = true; continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void Stop(Predicate<Coroutine> which)
		{
			foreach (var co in running) if (which(co)) co.done = true;
		}

		internal static void Clear() { running.Clear(); }
	}
}
