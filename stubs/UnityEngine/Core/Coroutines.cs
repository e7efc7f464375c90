// Stand-in for Unity's coroutine and yield types: Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitUntil/WaitWhile, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction {}

	// A running routine; PlayerLoop resumes it. Nested IEnumerators run on its stack.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		internal bool _stopped;
		internal int _wait;
		internal int _frame;
		internal float _until;
		internal AsyncOperation _operation;
		internal Coroutine _inner;
		internal List<Coroutine> _waiters;

		internal Coroutine() {}
	}

	// Game time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() {}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;

		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }

		public override bool keepWaiting { get { return !_predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;

		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }

		public override bool keepWaiting { get { return _predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int _readyFrame = int.MaxValue;
		internal bool _done;

		internal AsyncOperation() {}

		// Done in the next frame.
		internal static AsyncOperation nextFrame() { return new AsyncOperation { _readyFrame = Time.frameCount + 1 }; }

		public bool isDone { get { return _done || Time.frameCount >= _readyFrame; } }

		/// <summary>
		/// Progress here is only ever 0 or 1; Unity also reports values in between while the
		/// operation is still running.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;

		internal ResourceRequest() {}

		public Object asset { get { return _asset; } }
	}
}
