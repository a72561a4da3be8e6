/*
 * Runs callbacks after a delay by starting coroutines on one shared xTimer component, created on
 * first use under an "xSystem" object that is found or made for it. Separately, it records
 * real-time stamps in a static list and reports the seconds elapsed since a chosen stamp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class xTimer : MonoBehaviour
{
	public delegate void FunctionPointer ();


	public xTimer subTimer( float delay, FunctionPointer pFunction )
	{
		return setTimer( delay, pFunction );
	}

	private static xTimer me = null;

	public static xTimer setTimer( float delay, FunctionPointer pFunction )
	{
		// The shared instance is created once and later calls reuse it, so every pending timer
		// runs on the same component.
		if(null == me) {
			GameObject obj = new GameObject("xTimer");
			me = obj.AddComponent<xTimer>();

			GameObject parent = GameObject.Find("xSystem");
			if(null == parent) {
				parent = new GameObject("xSystem");
			}

			me.transform.parent = parent.transform;
		}

		me.StartCoroutine( _setTimer( delay, pFunction ) );

		return me;
	}

	static IEnumerator _setTimer ( float delay, FunctionPointer pFunction )
	{
		// A null callback ends the coroutine at once, without waiting.
		if(null != pFunction) {
			yield return new WaitForSeconds(delay);
			pFunction();
		}
	}



	//////////////////
	// RealTime ; GUI 등 앤티에일리언싱 타임체크시 사용..

	public static List<float> timeStamp = new List<float>();

	public static int Stamp()
	{
		timeStamp.Add(Time.realtimeSinceStartup);

		// Returns the new stamp's index, so the first stamp returns 0.
		return timeStamp.Count - 1;
	}
	
	public static float Check(int id = -1)
	{
		if(-1 == id) {
			// With the default id, it measures from the newest stamp: a stamp at 2.0s checked at
			// 2.5s gives 0.5.
			return Time.realtimeSinceStartup - timeStamp[timeStamp.Count-1];
		} else {
			// An index past the recorded stamps yields 0 rather than an elapsed time.
			if(timeStamp.Count > id) {
				return Time.realtimeSinceStartup - timeStamp[id];
			} else {
				return 0f;
			}
		}
	}

	public static void CheckLog(int id = -1)
	{
		if(-1 == id) {
			Debug.Log("xTimer.Check : " + Check());
		} else {
			if(timeStamp.Count > id) {
				Debug.Log("xTimer.Check(" + id + ") : " + Check(id));
			}
		}
	}
}
