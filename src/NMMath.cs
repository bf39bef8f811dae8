/*
 * Interpolation helpers: plain and eased lerps, a step-limited move toward a target, a hump curve
 * and the easing curves of EaseMethods, each mapping t from 0..1 onto 0..1.
 */
using UnityEngine;

public class NMMath {

	/// <summary>
	/// Not clamped: t outside 0..1 extrapolates, so Lerp(0, 10, 1.5) gives 15.
	/// </summary>
	public static float Lerp(float a, float b, float t) {
		return a + (b - a) * t;
	}

	/// <summary>
	/// Passes t to the curve as it is; use Lerp_clamp_ease when t may leave 0..1.
	/// </summary>
	public static float Lerp_ease(float a, float b, float t, EaseMethods easeMethod) {
		return a + (b - a) * Ease(t, easeMethod);
	}

	/// <summary>
	/// Clamping first lets callers pass a progress that has run past 1, as Flash and Floater do.
	/// </summary>
	public static float Lerp_clamp_ease(float a, float b, float t, EaseMethods easeMethod) {
		return Lerp_ease(a, b, Mathf.Clamp01(t), easeMethod);
	}

	/// <summary>
	/// Steps toward target by at most maxStep without passing it: going from 0.2 toward 1 with step
	/// 0.5 gives 0.7, then 1.
	/// </summary>
	public static float Merge(float value, float target, float maxStep) {
		if (value < target) {
			return Mathf.Min(value + maxStep, target);
		}
		return Mathf.Max(value - maxStep, target);
	}

	/// <summary>
	/// A hump: 0 at t = 0 and t = 1, peaking at 1 when t = 0.5.
	/// </summary>
	public static float C_curve(float t) {
		return Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
	}

	public static float EaseOutCubic(float t) {
		return Ease(t, EaseMethods.easeMethodOutCubic);
	}

	public static float EaseOutSine(float t) {
		return Ease(t, EaseMethods.easeMethodOutSine);
	}

	public static float EaseInSine(float t) {
		return Ease(t, EaseMethods.easeMethodInSine);
	}

	private static float Ease(float t, EaseMethods easeMethod) {
		// Overshoot amount of the Back curves; the in-out variant scales it by 1.525.
		const float back = 1.70158f;
		const float backInOut = back * 1.525f;
		const float elastic = 2.0943951f;
		float u;

		switch (easeMethod) {
			// Fixed never moves, so a lerp using it stays at a.
			case EaseMethods.easeMethodFixed:
				return 0.0f;
			case EaseMethods.easeMethodLinear:
				return t;

			case EaseMethods.easeMethodInQuad:
				return t * t;
			case EaseMethods.easeMethodOutQuad:
				return t * (2.0f - t);
			// Each InOut curve runs the In curve over the first half and mirrors it over the
			// second with u = 2 - 2t; InOutQuad at t = 0.75 has u = 0.5 and gives 1 - 0.125 =
			// 0.875.
			case EaseMethods.easeMethodInOutQuad:
				if (t < 0.5f) {
					return 2.0f * t * t;
				}
				u = -2.0f * t + 2.0f;
				return 1.0f - u * u * 0.5f;

			case EaseMethods.easeMethodInCubic:
				return t * t * t;
			case EaseMethods.easeMethodOutCubic:
				u = t - 1.0f;
				return u * u * u + 1.0f;
			case EaseMethods.easeMethodInOutCubic:
				if (t < 0.5f) {
					return 4.0f * t * t * t;
				}
				u = -2.0f * t + 2.0f;
				return 1.0f - u * u * u * 0.5f;

			case EaseMethods.easeMethodInQuart:
				return t * t * t * t;
			case EaseMethods.easeMethodOutQuart:
				u = t - 1.0f;
				return 1.0f - u * u * u * u;
			case EaseMethods.easeMethodInOutQuart:
				if (t < 0.5f) {
					return 8.0f * t * t * t * t;
				}
				u = -2.0f * t + 2.0f;
				return 1.0f - u * u * u * u * 0.5f;

			case EaseMethods.easeMethodInQuint:
				return t * t * t * t * t;
			case EaseMethods.easeMethodOutQuint:
				u = t - 1.0f;
				return 1.0f + u * u * u * u * u;
			case EaseMethods.easeMethodInOutQuint:
				if (t < 0.5f) {
					return 16.0f * t * t * t * t * t;
				}
				u = -2.0f * t + 2.0f;
				return 1.0f - u * u * u * u * u * 0.5f;

			case EaseMethods.easeMethodInSine:
				return 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EaseMethods.easeMethodOutSine:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseMethods.easeMethodInOutSine:
				return -(Mathf.Cos(Mathf.PI * t) - 1.0f) * 0.5f;

			case EaseMethods.easeMethodInExpo:
				// The Expo curves special-case their ends because 2^-10 is not zero, so the
				// formula alone would not reach exactly 0 or 1.
				return t == 0.0f ? 0.0f : Mathf.Pow(2.0f, 10.0f * t - 10.0f);
			case EaseMethods.easeMethodOutExpo:
				return t == 1.0f ? 1.0f : 1.0f - Mathf.Pow(2.0f, -10.0f * t);
			case EaseMethods.easeMethodInOutExpo:
				if (t == 0.0f || t == 1.0f) {
					return t;
				}
				if (t < 0.5f) {
					return Mathf.Pow(2.0f, 20.0f * t - 10.0f) * 0.5f;
				}
				return (2.0f - Mathf.Pow(2.0f, -20.0f * t + 10.0f)) * 0.5f;

			case EaseMethods.easeMethodInCirc:
				return 1.0f - Mathf.Sqrt(1.0f - t * t);
			case EaseMethods.easeMethodOutCirc:
				u = t - 1.0f;
				return Mathf.Sqrt(1.0f - u * u);
			case EaseMethods.easeMethodInOutCirc:
				if (t < 0.5f) {
					return (1.0f - Mathf.Sqrt(1.0f - 4.0f * t * t)) * 0.5f;
				}
				u = -2.0f * t + 2.0f;
				return (Mathf.Sqrt(1.0f - u * u) + 1.0f) * 0.5f;

			case EaseMethods.easeMethodInElastic:
				if (t == 0.0f || t == 1.0f) {
					return t;
				}
				return -Mathf.Pow(2.0f, 10.0f * t - 10.0f) * Mathf.Sin((10.0f * t - 10.75f) * elastic);
			case EaseMethods.easeMethodOutElastic:
				if (t == 0.0f || t == 1.0f) {
					return t;
				}
				return Mathf.Pow(2.0f, -10.0f * t) * Mathf.Sin((10.0f * t - 0.75f) * elastic) + 1.0f;

			case EaseMethods.easeMethodInBack:
				return (back + 1.0f) * t * t * t - back * t * t;
			// OutBack passes 1 before settling: at t = 0.5, u = -0.5 gives 1 - 0.338 + 0.425 ≈
			// 1.088.
			case EaseMethods.easeMethodOutBack:
				u = t - 1.0f;
				return 1.0f + (back + 1.0f) * u * u * u + back * u * u;
			case EaseMethods.easeMethodInOutBack:
				if (t < 0.5f) {
					u = 2.0f * t;
					return u * u * ((backInOut + 1.0f) * u - backInOut) * 0.5f;
				}
				u = 2.0f * t - 2.0f;
				return (u * u * ((backInOut + 1.0f) * u + backInOut) + 2.0f) * 0.5f;

			case EaseMethods.easeMethodOutBounce:
				// Four parabolas of 7.5625 u², each lifted higher: the bounces dip to 0.75, 0.9375
				// and 0.984375, and at t = 1, u ≈ 0.0455 gives 0.015625 + 0.984375 = 1.
				if (t < 1.0f / 2.75f) {
					return 7.5625f * t * t;
				}
				if (t < 2.0f / 2.75f) {
					u = t - 1.5f / 2.75f;
					return 7.5625f * u * u + 0.75f;
				}
				if (t < 2.5f / 2.75f) {
					u = t - 2.25f / 2.75f;
					return 7.5625f * u * u + 0.9375f;
				}
				u = t - 2.625f / 2.75f;
				return 7.5625f * u * u + 0.984375f;
		}

		// Any method without a case falls back to linear.
		return t;
	}
}
