// Stand-in for the Unity engine: the yield instructions a coroutine can wait on, and the
// Coroutine handle the engine keeps for each running coroutine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool _isDone;

		public bool isDone { get { return _isDone; } }
		public float progress { get { return _isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Child, Poll }

		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _methodName;        // set when started by name
		internal bool _done;
		internal Wait _wait;
		internal int _frame;                 // frame in which it last yielded
		internal double _resumeAt;           // for WaitForSeconds, in game time
		internal Coroutine _child;           // for a nested coroutine
		internal System.Func<bool> _poll;    // for WWW and AsyncOperation
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();

		internal Coroutine() { }
	}
}
