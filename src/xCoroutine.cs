/*
 * Hosts coroutines on one lazily created xCoroutine component, placed under a GameObject named
 * xSystem that is found or created on first use. _start wraps a routine so optional start and end
 * callbacks run around it. _waitForSeconds calls a function after a delay.
 */
using System.Collections;
using UnityEngine;

public class xCoroutine : MonoBehaviour {
	private static xCoroutine me = null;

	public static void _start(IEnumerator _co) {
		_start(_co, null, null);
	}
	public static void _start(IEnumerator _co, co_start _co_start, co_end _co_end) {
		// Both entry points repeat this setup, so whichever runs first creates the host.
		if (me == null) {
			me = new GameObject("xCoroutine").AddComponent<xCoroutine>();
			GameObject xSystem = GameObject.Find("xSystem");
			if (xSystem == null) {
				xSystem = new GameObject("xSystem");
			}
			me.transform.parent = xSystem.transform;
		}
		me.StartCoroutine(CoLauncher(_co, _co_start, _co_end));
	}
	static IEnumerator CoLauncher(IEnumerator _co, co_start _co_start, co_end _co_end) {
		if (_co_start != null) {
			_co_start();
		}
		// Yielding the nested coroutine holds the end callback until _co finishes.
		yield return me.StartCoroutine(_co);
		if (_co_end != null) {
			_co_end();
		}
	}

	public static void _waitForSeconds(float delay, function_pointer pFunction) {
		if (me == null) {
			me = new GameObject("xCoroutine").AddComponent<xCoroutine>();
			GameObject xSystem = GameObject.Find("xSystem");
			if (xSystem == null) {
				xSystem = new GameObject("xSystem");
			}
			me.transform.parent = xSystem.transform;
		}
		me.StartCoroutine(waitForSeconds(delay, pFunction));
	}
	static IEnumerator waitForSeconds(float delay, function_pointer pFunction) {

		yield return new WaitForSeconds(delay);
		if (pFunction != null) {
			pFunction();
		}
	}

}
