// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction and AsyncOperation (engine stand-in; see README).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;

		public WaitForSeconds(float seconds) {
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() {
			return keepWaiting;
		}

		public virtual void Reset() {
		}
	}

	/// <summary>
	/// Only isDone is kept, and it is set once by Complete; Unity's AsyncOperation also reports
	/// progress and has allowSceneActivation.
	/// </summary>
	public class AsyncOperation : YieldInstruction {
		bool m_isDone;

		public bool isDone { get { return m_isDone; } }

		internal void Complete() {
			m_isDone = true;
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal enum Wait {
			None,
			Frame,
			Seconds,
			EndOfFrame,
			Custom,
			Async,
			Coroutine
		}

		internal MonoBehaviour m_owner;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal bool m_running;
		internal Wait m_wait;
		internal int m_waitFrame;
		internal float m_waitUntil;
		internal object m_waitOn;
		internal List<Coroutine> m_waiters;

		internal Coroutine() {
		}
	}
}
