// Stand-in for the engine: animators and animations keep the state scripts set and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private string _state;
		private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private HashSet<string> _triggers = new HashSet<string>();

		public void CrossFade(string p_stateName, float p_transitionDuration)
		{
			_state = p_stateName;
		}

		public void SetBool(string p_name, bool p_value)
		{
			_bools[p_name] = p_value;
		}

		public void SetTrigger(string p_name)
		{
			_triggers.Add(p_name);
		}

		// A trigger reads as set: no state machine runs here to consume it.
		public bool GetBool(string p_name)
		{
			return _triggers.Contains(p_name) || _bools.GetValueOrDefault(p_name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int p_layerIndex)
		{
			return new AnimatorStateInfo(_state);
		}
	}

	public struct AnimatorStateInfo
	{
		private string _name;

		internal AnimatorStateInfo(string p_name)
		{
			_name = p_name;
		}

		public bool IsName(string p_name)
		{
			return _name == p_name;
		}
	}

	public sealed class Animation : Behaviour
	{
		private AnimationState _state = new AnimationState();

		public AnimationClip clip { get; set; }
		public bool isPlaying { get; private set; }

		// Only the default clip is played here, so every name shares its state.
		public AnimationState this[string p_name]
		{
			get { return _state; }
		}

		public bool Play()
		{
			isPlaying = true;
			return true;
		}

		public void Rewind()
		{
			_state.normalizedTime = 0;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AnimationState
	{
		public float normalizedTime { get; set; }
	}

	public class AnimationClip : Object
	{
	}
}
