// Stand-in for UniRx: Observable.Timer (game time), NextFrame, Do, Subscribe and AddTo(GameObject), all on the
// frame loop (UnityEngine.EngineLoop.Tick), on the game's thread. AddTo disposes when the object is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public struct Unit { }

	public enum FrameCountType { Update, FixedUpdate, EndOfFrame }

	public static class Observable
	{
		/// <summary>One value (0) once dueTime of game time has passed, then completion.</summary>
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return new FrameObservable<long>(() => { float at = Time.time + (float)dueTime.TotalSeconds; return () => Time.time >= at; }, 0L);
		}

		/// <summary>One value on the next frame, then completion.</summary>
		public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
		{
			return new FrameObservable<Unit>(() => { int frame = Time.frameCount; return () => Time.frameCount > frame; }, new Unit());
		}

		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return new DoObservable<T>(source, onNext); }

		sealed class FrameObservable<T> : IObservable<T>
		{
			readonly Func<Func<bool>> due;
			readonly T value;

			public FrameObservable(Func<Func<bool>> due, T value) { this.due = due; this.value = value; }

			public IDisposable Subscribe(IObserver<T> observer) { return new Pending(due(), () => { observer.OnNext(value); observer.OnCompleted(); }); }
		}

		sealed class DoObservable<T> : IObservable<T>
		{
			readonly IObservable<T> source;
			readonly Action<T> onNext;

			public DoObservable(IObservable<T> source, Action<T> onNext) { this.source = source; this.onNext = onNext; }

			public IDisposable Subscribe(IObserver<T> observer) { return source.Subscribe(new Observer<T>(x => { onNext(x); observer.OnNext(x); }, observer.OnCompleted)); }
		}

		/// <summary>A subscription waiting on the frame loop until it is due or disposed.</summary>
		sealed class Pending : IDisposable
		{
			static readonly List<Pending> waiting = new List<Pending>();

			static Pending()
			{
				EngineLoop.Tick += () => { foreach (var p in waiting.ToArray()) p.Check(); };
				EngineLoop.Resetting += waiting.Clear;
			}

			readonly Func<bool> due;
			readonly Action fire;

			public Pending(Func<bool> due, Action fire) { this.due = due; this.fire = fire; waiting.Add(this); }

			void Check()
			{
				if (!waiting.Contains(this) || !due()) return;
				Dispose();
				fire();
			}

			public void Dispose() { waiting.Remove(this); }
		}
	}

	sealed class Observer<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action onCompleted;

		public Observer(Action<T> onNext, Action onCompleted) { this.onNext = onNext; this.onCompleted = onCompleted; }

		public void OnNext(T value) { onNext(value); }
		public void OnError(Exception error) { throw error; }
		public void OnCompleted() { if (onCompleted != null) onCompleted(); }
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return source.Subscribe(new Observer<T>(onNext, null)); }
	}

	public static class DisposableExtensions
	{
		/// <summary>Disposes the subscription when the object is destroyed (at once if it already is).</summary>
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null) { disposable.Dispose(); return disposable; }
			var trigger = gameObject.GetComponent<Triggers.ObservableDestroyTrigger>();
			if (trigger == null) trigger = gameObject.AddComponent<Triggers.ObservableDestroyTrigger>();
			trigger.disposables.Add(disposable);
			return disposable;
		}
	}
}

namespace UniRx.Triggers
{
	/// <summary>Added by AddTo: disposes what was added to it when its object is destroyed.</summary>
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		internal readonly List<IDisposable> disposables = new List<IDisposable>();

		void OnDestroy() { foreach (var d in disposables.ToArray()) d.Dispose(); }
	}
}
