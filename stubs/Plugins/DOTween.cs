// Stand-in for DOTween (DG.Tweening): tweens and sequences that really advance on the frame loop
// (UnityEngine.EngineLoop.Tick, Time.deltaTime * DOTween.timeScale), with eases, delays, loops (Restart/Yoyo,
// -1 = forever), Append/Join/AppendInterval, OnStart/OnUpdate/OnComplete/OnKill and Kill. As DOTween's safe mode
// does, a tween whose target was destroyed is killed quietly, and errors in setters and callbacks are printed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// Only these eases exist in this stub. DOTween's Ease also has Unset, the Quart, Expo, Circ,
	/// Elastic and Bounce families, Flash and others.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutQuint, InBack, OutBack }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	/// <summary>
	/// DOTween also offers CatmullRom and CubicBezier paths. Here every path is a chain of straight
	/// segments.
	/// </summary>
	public enum PathType { Linear }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public static class DOTween
	{
		public static float timeScale = 1;
		public static Ease defaultEaseType = Ease.OutQuad;
		static readonly List<Tween> playing = new List<Tween>();

		static DOTween()
		{
			EngineLoop.Tick += Update;
			EngineLoop.Resetting += () => { playing.Clear(); timeScale = 1; defaultEaseType = Ease.OutQuad; };
		}

		/// <summary>
		/// Does nothing in this stub and returns nothing, so the recycling, safe-mode and log
		/// arguments are ignored. DOTween's Init sets these options up and returns an object for
		/// chaining further settings.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

		internal static void Add(Tween t) { playing.Add(t); }

		static void Update()
		{
			float dt = Time.deltaTime * timeScale;
			foreach (var t in playing.ToArray())
				if (t.active && !t.sequenced && t.playing) t.Advance(dt);
			playing.RemoveAll(t => !t.active || t.sequenced);
		}

		public static int KillAll(bool complete = false)
		{
			int n = 0;
			foreach (var t in playing.ToArray())
				if (t.active && !t.sequenced) { t.KillTween(complete); n++; }
			return n;
		}

		public static Sequence Sequence() { return new Sequence(); }

		/// <summary>Tweens a virtual float from startValue to endValue, handing each value to the setter.</summary>
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(null, duration, rel => p => setter(startValue + (endValue - startValue) * p));
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(null, duration, rel =>
			{
				float s = getter(), e = rel ? s + endValue : endValue;
				return p => setter(s + (e - s) * p);
			});
		}

		internal static float Evaluate(Ease ease, float p)
		{
			const float pi = (float)Math.PI, back = 1.70158f;
			float q = p - 1;
			switch (ease)
			{
				case Ease.InSine: return 1 - (float)Math.Cos(p * pi / 2);
				case Ease.OutSine: return (float)Math.Sin(p * pi / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(pi * p) - 1);
				case Ease.InQuad: return p * p;
				case Ease.OutQuad: return 1 - q * q;
				case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * q * q;
				case Ease.InCubic: return p * p * p;
				case Ease.OutCubic: return q * q * q + 1;
				case Ease.InOutCubic: return p < 0.5f ? 4 * p * p * p : 1 + 4 * q * q * q;
				case Ease.OutQuint: return q * q * q * q * q + 1;
				case Ease.InBack: return p * p * ((back + 1) * p - back);
				case Ease.OutBack: return q * q * ((back + 1) * q + back) + 1;
				default: return p;
			}
		}

		internal static void Call(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Console.WriteLine("[DOTween] error in a tween callback: " + e); }
		}
	}

	public abstract class Tween
	{
		internal float delay, duration, elapsed, sequencedPosition;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = DOTween.defaultEaseType;
		internal bool relative, active = true, playing = true, sequenced, started, completed;
		internal TweenCallback onStart, onUpdate, onComplete, onKill;
		internal readonly UnityEngine.Object target;

		internal Tween(UnityEngine.Object target, float duration)
		{
			this.target = target;
			this.duration = duration;
			DOTween.Add(this);
		}

		/// <summary>Duration of all loops; forever for -1.</summary>
		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		internal abstract void Startup();
		internal abstract void Apply(float easedPosition);

		internal void Advance(float dt)
		{
			elapsed += dt;
			Render(elapsed);
			if (completed) Die();
		}

		/// <summary>Shows the tween at time t of its own timeline (delay first), raising the callbacks it passes.</summary>
		internal void Render(float t)
		{
			if (!active || completed || t < delay) return;
			if ((object)target != null && target == null) { Die(); return; }
			double run = Math.Min(t - delay, FullDuration);
			if (!started)
			{
				started = true;
				if (!Safely(Startup)) return;
				DOTween.Call(onStart);
				if (!active) return;
			}
			bool done = run >= FullDuration;
			double loop = duration > 0 ? Math.Floor(run / duration) : 0, p;
			if (done) { loop = Math.Max(loops, 1) - 1; p = 1; }
			else p = duration > 0 ? run / duration - loop : 1;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
			if (!Safely(() => Apply(DOTween.Evaluate(ease, (float)p)))) return;
			DOTween.Call(onUpdate);
			if (done && active && !completed) { completed = true; DOTween.Call(onComplete); }
		}

		bool Safely(Action a)
		{
			try { a(); return true; }
			catch (Exception e) { Console.WriteLine("[DOTween] tween killed after an error: " + e.Message); Die(); return false; }
		}

		internal virtual void Die()
		{
			if (!active) return;
			active = false;
			DOTween.Call(onKill);
		}

		internal void KillTween(bool complete)
		{
			if (!active) return;
			if (complete && loops >= 0) Render(delay + FullDuration);
			Die();
		}
	}

	public abstract class Tweener : Tween
	{
		readonly Func<bool, Action<float>> setup;
		Action<float> apply;

		/// <summary>setup runs when the tween starts (after its delay): it reads the start value and returns the setter for a position 0..1.</summary>
		internal Tweener(UnityEngine.Object target, float duration, Func<bool, Action<float>> setup) : base(target, duration) { this.setup = setup; }

		internal override void Startup() { apply = setup(relative); }
		internal override void Apply(float p) { apply(p); }
	}

	public sealed class Sequence : Tween
	{
		readonly List<Tween> tweens = new List<Tween>();
		internal float lastInsert;

		internal Sequence() : base(null, 0) { ease = Ease.Linear; }

		/// <summary>Nested tweens lose their own timing: the delay moves their place, endless loops play once.</summary>
		internal Sequence Insert(float position, Tween t)
		{
			position += t.delay;
			t.delay = 0;
			if (t.loops < 0) t.loops = 1;
			t.sequenced = true;
			t.sequencedPosition = lastInsert = position;
			tweens.Add(t);
			duration = Math.Max(duration, position + t.FullDuration);
			return this;
		}

		internal override void Startup() { }

		/// <summary>At its end a sequence completes every tween in it, as DOTween does (summed float places fall short).</summary>
		internal override void Apply(float p)
		{
			float at = p >= 1 ? float.PositiveInfinity : p * duration;
			foreach (var t in tweens.ToArray())
				if (at >= t.sequencedPosition) t.Render(at - t.sequencedPosition);
		}

		internal override void Die()
		{
			if (!active) return;
			base.Die();
			foreach (var t in tweens) t.active = false;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops < 0 ? -1 : Math.Max(1, loops); t.loopType = loopType; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
		public static Sequence Append(this Sequence s, Tween t) { return s.Insert(s.duration, t); }
		public static Sequence Join(this Sequence s, Tween t) { return s.Insert(s.lastInsert, t); }
		public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
	}

	public static class TweenExtensions
	{
		/// <summary>complete: jumps to the end first, raising what is left of the callbacks (not for endless loops).</summary>
		public static void Kill(this Tween t, bool complete = false) { if (t != null) t.KillTween(complete); }
		public static bool IsActive(this Tween t) { return t != null && t.active; }
		public static float Duration(this Tween t, bool includeLoops = true) { return includeLoops ? t.FullDuration : t.duration; }
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
	}

	public static class ShortcutExtensions
	{
		static readonly System.Random shakes = new System.Random(1);

		static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(t, duration, rel =>
			{
				Vector3 s = get(), e = rel ? s + end : end;
				return p => set(s + (e - s) * p);
			});
		}

		static TweenerCore<Vector3, Vector3, VectorOptions> Axis(Transform t, Func<Vector3, float> get, Func<Vector3, float, Vector3> with, float end, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(t, duration, rel =>
			{
				float s = get(t.localPosition), e = rel ? s + end : end;
				return p => t.localPosition = with(t.localPosition, s + (e - s) * p);
			});
		}

		/// <summary>
		/// The snapping flag is ignored here and in the two axis shortcuts below, so positions keep
		/// fractions. DOTween rounds them to whole numbers when snapping is true.
		/// </summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, v => v.x, (v, x) => new Vector3(x, v.y, v.z), endValue, duration); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, v => v.y, (v, y) => new Vector3(v.x, y, v.z), endValue, duration); }

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) { return DOScale(target, new Vector3(endValue, endValue, endValue), duration); }

		static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform t, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode)
		{
			return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(t, duration, rel =>
			{
				// SetRelative has no effect on rotations here because rel is never read, while
				// DOTween adds endValue to the start rotation. Every mode but LocalAxisAdd lerps
				// the Euler angles, so a turn from 350 to 10 degrees runs 340 degrees backwards.
				// DOTween's Fast takes the shorter 20-degree way, and its WorldAxisAdd turns about
				// world axes.
				Quaternion s = get();
				Vector3 se = s.eulerAngles;
				if (mode == RotateMode.LocalAxisAdd) return p => set(s * Quaternion.Euler(end * p));
				return p => set(Quaternion.Euler(se + (end - se) * p));
			});
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
		}

		/// <summary>A linear path from where the target is through the waypoints, at an even speed.</summary>
		static TweenerCore<Vector3, Path, PathOptions> Path(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3[] path, float duration)
		{
			return new TweenerCore<Vector3, Path, PathOptions>(t, duration, rel =>
			{
				var pts = new List<Vector3> { get() };
				pts.AddRange(path);
				var at = new float[pts.Count];
				for (int i = 1; i < pts.Count; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
				return p =>
				{
					float d = p * at[at.Length - 1];
					int i = 1;
					while (i < at.Length - 1 && at[i] < d) i++;
					float seg = at[i] - at[i - 1];
					set(seg > 0 ? pts[i - 1] + (pts[i] - pts[i - 1]) * ((d - at[i - 1]) / seg) : pts[i]);
				};
			});
		}

		public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return Path(target, () => target.position, v => target.position = v, path, duration);
		}

		public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return Path(target, () => target.localPosition, v => target.localPosition = v, path, duration);
		}

		/// <summary>Swings the scale by punch and back, vibrato times a second, dying out; elasticity scales the back swing.</summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, rel =>
			{
				Vector3 s = target.localScale;
				return p =>
				{
					float w = (float)Math.Sin(p * Math.PI * n) * (1 - p);
					target.localScale = s + punch * (w < 0 ? w * elasticity : w);
				};
			});
		}

		/// <summary>Moves the local position through random offsets of the given strength (fading out) and back to where it was.</summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			// The randomness and snapping arguments are ignored. Each offset takes an angle drawn
			// over the whole circle from a generator seeded with 1, so a run repeats the same
			// shake. In DOTween, randomness limits how far each step turns from the last, and the
			// values come from Unity's random generator.
			int n = Math.Max(2, (int)(vibrato * duration));
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, rel =>
			{
				Vector3 s = target.localPosition;
				var offsets = new Vector3[n + 1];
				for (int i = 1; i < n; i++)
				{
					double a = shakes.NextDouble() * 2 * Math.PI;
					float m = fadeOut ? strength * (n - i) / n : strength;
					offsets[i] = new Vector3((float)Math.Cos(a) * m, (float)Math.Sin(a) * m, 0);
				}
				return p =>
				{
					float x = Math.Max(0, p) * n;
					int i = Math.Min((int)x, n - 1);
					target.localPosition = s + offsets[i] + (offsets[i + 1] - offsets[i]) * (x - i);
				};
			});
		}
	}
}

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal TweenerCore(UnityEngine.Object target, float duration, Func<bool, Action<float>> setup) : base(target, duration, setup) { }
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }
	public struct VectorOptions { }
	public struct QuaternionOptions { }
	public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
	public class Path { }
}
