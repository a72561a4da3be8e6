using System.Collections;
using UnityEngine;

/// <summary>
/// Easing curves, and tweens run on the shared coroutine host; a tween ends on its exact end value.
/// </summary>
public class xCurve {
	public enum type_curve {
		sin_slow,
		smooth,
		smooth_fast,
		bounce,
		overleap,
		pullshot,
		round_fast,
	}

	// Quarter sine wave: 0 at 0, 1 at 1.
	static float qsin(float t) {
		return xMath.RangePerDef(1, t * Mathf.PI / 3);
	}

	/// <summary>
	/// t runs 0 to 1, but round_fast takes percent: 0 at 0, 1 at 100, back to 0 at 200.
	/// bounce and overleap overshoot 1 before settling; pullshot dips below 0 first.
	/// </summary>
	public static float get(type_curve type, float t) {
		float u = t - 1;
		switch (type) {
			case type_curve.sin_slow:	return 1 - qsin(1 - t);
			case type_curve.smooth:		return qsin(t) * qsin(t);
			case type_curve.bounce:		return 1 + u * u * u * Mathf.Cos(3 * Mathf.PI * t);
			case type_curve.overleap:	return 1 + u * u * (2.7f * u + 1.7f);
			case type_curve.pullshot:	return t * t * (2.7f * t - 1.7f);
			case type_curve.round_fast:	return qsin(t / 100);
		}
		return qsin(t);
	}

	public static void addMoveX(GameObject obj, type_curve type, float time, float delta) {
		float a = obj.transform.localPosition.x;
		xCoroutine._start(run(obj, type, time, a, a + delta, v => xMaster.setPosX(obj, v)));
	}
	public static void addMoveY(GameObject obj, type_curve type, float time, float delta) {
		float a = obj.transform.localPosition.y;
		xCoroutine._start(run(obj, type, time, a, a + delta, v => xMaster.setPosY(obj, v)));
	}
	public static void addScaleY(GameObject obj, type_curve type, float time, float delta) {
		setScaleY(obj, type, time, obj.transform.localScale.y + delta);
	}
	public static void setScaleY(GameObject obj, type_curve type, float time, float value) {
		xCoroutine._start(run(obj, type, time, obj.transform.localScale.y, value, v => {
			Vector3 s = obj.transform.localScale;
			s.y = v;
			obj.transform.localScale = s;
		}));
	}

	// Stops when the object is destroyed.
	static IEnumerator run(GameObject obj, type_curve type, float time, float from, float to, System.Action<float> set) {
		for (float t = 0; t < time; t += Time.deltaTime) {
			if (obj == null) yield break;
			set(from + (to - from) * get(type, t / time));
			yield return null;
		}
		if (obj != null) set(to);
	}
}
