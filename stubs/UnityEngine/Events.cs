// Stand-in for the engine: an event with listeners; Instantiate points listeners on the cloned hierarchy at the clones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> _calls = new List<UnityAction>();

		public void AddListener(UnityAction p_call)
		{
			_calls.Add(p_call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in _calls.ToArray())
				call();
		}
	}
}
