// Stand-in for the engine's coroutines and yield instructions, run by Host.Step after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed partial class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		object waitFor;
		float waitUntil;
		int startedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
			startedFrame = Host.Frame;
			running.Add(this);
		}

		internal void Stop() {
			done = true;
			running.Remove(this);
			owner.coroutines.Remove(this);
		}

		internal void MoveNext() {
			bool more;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) { Stop(); return; }
			waitFor = routine.Current;
			if (waitFor is WaitForSeconds w) waitUntil = Time.time + w.seconds;
			else if (waitFor is IEnumerator e && !(waitFor is CustomYieldInstruction)) waitFor = owner.StartCoroutine(e);
		}

		bool Ready() {
			switch (waitFor) {
				case null: return true;
				case WaitForSeconds _: return Time.time + 1e-5f >= waitUntil;
				case Coroutine c: return c.done;
				case CustomYieldInstruction y: y.WaitForCompletion(); return !y.keepWaiting;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		internal static void RunFrame() {
			foreach (Coroutine c in running.ToArray()) {
				if (c.done || c.startedFrame == Host.Frame) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				if (c.Ready()) c.MoveNext();
			}
		}
		internal static void Reset() => running.Clear();
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		// A wait on real work (a request) blocks the frame until it finishes, so runs do not depend on the machine's speed.
		internal virtual void WaitForCompletion() { }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// progress here is only 0 or 1, while Unity reports fractions as the operation runs.
		/// </summary>
		public float progress => isDone ? 1 : 0;
	}
}
