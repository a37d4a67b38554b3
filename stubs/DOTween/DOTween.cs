// Replacement for DOTween (DG.Tweening): the tweens the game starts (move, local move, local rotate, colour, fade) advance on the host's frames (UnityEngine.Host.Tweens) with the ease and loops they name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public enum LoopType { Restart, Yoyo, Incremental }

	// DOTween's order; Unset plays as the default ease, OutQuad.
	public enum Ease
	{
		/// <summary>
		/// DOTween's own Ease enum goes on past InOutBounce with the Flash eases and two internal
		/// values; those are absent here, so a name like Ease.Flash will not compile against this
		/// stub.
		/// </summary>
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce
	}

	public static class DOTween
	{
		public static bool useSafeMode = true;
		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
		static readonly List<Tweener> running = new List<Tweener>();
		static int lastFrame;

		/// <summary>
		/// recycleAllByDefault is accepted but ignored here, while DOTween uses it to make tweens
		/// recyclable by default. Init also returns nothing here, where DOTween's returns an object
		/// for chaining further settings.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
			if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
			Hook();
		}

		internal static Tweener Start(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
		{
			// The host was reset (its frame count went back): tweens from before are gone with their objects.
			if (Time.frameCount < lastFrame) running.Clear();
			lastFrame = Time.frameCount;
			Hook();
			Tweener t = new Tweener(target, duration, startup, apply);
			running.Add(t);
			return t;
		}

		// Exactly one subscription, even after the host has cleared its events.
		static void Hook()
		{
			Host.Tweens -= Advance;
			Host.Tweens += Advance;
		}

		static void Advance(float dt)
		{
			lastFrame = Time.frameCount;
			foreach (Tweener t in running.ToArray()) {
				bool alive;
				try { alive = t.Step(dt); }
				catch (Exception e) {
					// Safe mode: a tween whose target went away is killed instead of breaking the frame.
					if (!useSafeMode) throw;
					if (logBehaviour != LogBehaviour.ErrorsOnly)
						Debug.LogWarning("DOTween: tween killed: " + e.Message);
					alive = false;
				}
				if (!alive) running.Remove(t);
			}
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const double c1 = 1.70158, c2 = c1 * 1.525, c3 = c1 + 1, c4 = 2 * Math.PI / 3, c5 = 2 * Math.PI / 4.5;
			double x = t;
			switch (ease) {
			case Ease.Linear: return t;
			case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
			case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
			case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
			case Ease.InQuad: case Ease.InCubic: case Ease.InQuart: case Ease.InQuint:
				return (float)Math.Pow(x, Power(ease));
			case Ease.OutCubic: case Ease.OutQuart: case Ease.OutQuint:
				return (float)(1 - Math.Pow(1 - x, Power(ease)));
			case Ease.InOutQuad: case Ease.InOutCubic: case Ease.InOutQuart: case Ease.InOutQuint:
				return (float)(x < 0.5 ? Math.Pow(2, Power(ease) - 1) * Math.Pow(x, Power(ease)) : 1 - Math.Pow(-2 * x + 2, Power(ease)) / 2);
			case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * x - 10);
			case Ease.OutExpo: return t >= 1 ? 1 : (float)(1 - Math.Pow(2, -10 * x));
			case Ease.InOutExpo:
				if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
				return (float)(x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2);
			case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
			case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
			case Ease.InOutCirc:
				return (float)(x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2);
			case Ease.InElastic:
				if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
				return (float)(-Math.Pow(2, 10 * x - 10) * Math.Sin((x * 10 - 10.75) * c4));
			case Ease.OutElastic:
				if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
				return (float)(Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * c4) + 1);
			case Ease.InOutElastic:
				if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
				return (float)(x < 0.5
					? -(Math.Pow(2, 20 * x - 10) * Math.Sin((20 * x - 11.125) * c5)) / 2
					: Math.Pow(2, -20 * x + 10) * Math.Sin((20 * x - 11.125) * c5) / 2 + 1);
			case Ease.InBack: return (float)(c3 * x * x * x - c1 * x * x);
			case Ease.OutBack: return (float)(1 + c3 * Math.Pow(x - 1, 3) + c1 * Math.Pow(x - 1, 2));
			case Ease.InOutBack:
				return (float)(x < 0.5
					? Math.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2) / 2
					: (Math.Pow(2 * x - 2, 2) * ((c2 + 1) * (x * 2 - 2) + c2) + 2) / 2);
			case Ease.InBounce: return 1 - Bounce(1 - t);
			case Ease.OutBounce: return Bounce(t);
			case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
			default: return 1 - (1 - t) * (1 - t); // Unset, OutQuad
			}
		}

		static int Power(Ease e)
		{
			if (e <= Ease.InOutQuad) return 2;
			if (e <= Ease.InOutCubic) return 3;
			return e <= Ease.InOutQuart ? 4 : 5;
		}

		static float Bounce(float x)
		{
			const float n1 = 7.5625f, d1 = 2.75f;
			if (x < 1 / d1) return n1 * x * x;
			if (x < 2 / d1) { x -= 1.5f / d1; return n1 * x * x + 0.75f; }
			if (x < 2.5f / d1) { x -= 2.25f / d1; return n1 * x * x + 0.9375f; }
			x -= 2.625f / d1;
			return n1 * x * x + 0.984375f;
		}
	}

	// One running tween: takes its start value on its first frame, then sets start + change * p, where p
	// is the eased position in the current loop (plus the loops done, for Incremental).
	public class Tweener
	{
		readonly UnityEngine.Object target;
		readonly float duration;
		readonly Action startup;
		readonly Action<float> apply;
		Ease ease = Ease.OutQuad;
		int loops = 1;
		LoopType loopType = LoopType.Restart;
		float elapsed;
		bool started;

		internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			this.apply = apply;
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		// loops -1 repeats forever.
		public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
		{
			this.loops = loops == 0 ? 1 : loops;
			this.loopType = loopType;
			return this;
		}

		internal bool Step(float dt)
		{
			// A destroyed or null target ends the tween quietly, whatever useSafeMode says. In
			// DOTween, with safe mode off, a tween whose target was destroyed lets the error
			// through.
			if (target == null)
				return false;
			if (!started) {
				started = true;
				startup();
			}
			elapsed += dt;
			bool done = duration <= 0f || (loops > 0 && elapsed >= duration * loops);
			int loop = done ? Math.Max(loops, 1) - 1 : (int)(elapsed / duration);
			float t = done ? 1f : (elapsed - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				t = 1f - t;
			apply(DOTween.Evaluate(ease, t) + (loopType == LoopType.Incremental ? loop : 0));
			return !done;
		}
	}

	public static class ShortcutExtensions
	{
		static float Lerp(float a, float b, float p, bool snapping)
		{
			float v = a + (b - a) * p;
			return snapping ? (float)Math.Round(v) : v;
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 s = Vector3.zero;
			return DOTween.Start(target, duration, () => s = target.position, p =>
				target.position = new Vector3(Lerp(s.x, endValue.x, p, snapping), Lerp(s.y, endValue.y, p, snapping), Lerp(s.z, endValue.z, p, snapping)));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return LocalMove(target, 0, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return LocalMove(target, 1, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return LocalMove(target, 2, endValue, duration, snapping);
		}

		static Tweener LocalMove(Transform target, int axis, float endValue, float duration, bool snapping)
		{
			float s = 0f;
			return DOTween.Start(target, duration, () => s = Get(target.localPosition, axis), p => {
				Vector3 v = target.localPosition;
				float x = Lerp(s, endValue, p, snapping);
				target.localPosition = new Vector3(axis == 0 ? x : v.x, axis == 1 ? x : v.y, axis == 2 ? x : v.z);
			});
		}

		static float Get(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		// RotateMode.Fast: each axis turns the short way (at most 180 degrees), as DOTween does.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 s = Vector3.zero, c = Vector3.zero;
			return DOTween.Start(target, duration, () => {
				s = target.localEulerAngles;
				c = new Vector3(Shortest(s.x, endValue.x), Shortest(s.y, endValue.y), Shortest(s.z, endValue.z));
			}, p => target.localRotation = Quaternion.Euler(s.x + c.x * p, s.y + c.y * p, s.z + c.z * p));
		}

		static float Shortest(float from, float to)
		{
			if (to > 360f) to %= 360f;
			float d = to - from, a = Math.Abs(d);
			return a > 180f ? (d > 0 ? -(360f - a) : 360f - a) : d;
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			Color s = Color.white;
			return DOTween.Start(target, duration, () => s = target.color, p =>
				target.color = new Color(Lerp(s.r, endValue.r, p, false), Lerp(s.g, endValue.g, p, false), Lerp(s.b, endValue.b, p, false), Lerp(s.a, endValue.a, p, false)));
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			float s = 0f;
			return DOTween.Start(target, duration, () => s = target.color.a, p => {
				Color c = target.color;
				c.a = Lerp(s, endValue, p, false);
				target.color = c;
			});
		}
	}
}
