// Stand-in for the engine: coroutine handles and the things a coroutine may yield.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float p_seconds)
		{
			_seconds = p_seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// The coroutine that yields it waits until isDone.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		// The running enumerator is on top; a yielded IEnumerator runs nested above its caller.
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal int _frame;
		internal double _until;
		internal bool _done;
	}
}
