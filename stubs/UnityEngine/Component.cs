// Stand-in for the engine: components, behaviours, script behaviours and scriptable objects.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject.transform;

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return _gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (this is MonoBehaviour m && m._awoken && _gameObject.Live)
				{
					if (value)
						StandInHost.Enable(m);
					else
						StandInHost.Disable(m);
				}
			}
		}

		public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// Awake has run; OnEnable has run with no OnDisable since; Start has run.
		internal bool _awoken, _onEnabled, _started;

		public void Invoke(string p_methodName, float p_time)
		{
			StandInHost._invokes.Add((this, p_methodName, Time._time + p_time));
		}

		public void CancelInvoke(string p_methodName)
		{
			StandInHost._invokes.RemoveAll(i => i.target == this && i.method == p_methodName);
		}

		// Runs to the first yield at once, as the engine does.
		public Coroutine StartCoroutine(IEnumerator p_routine)
		{
			if (!_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine routine = new Coroutine { _owner = this };
			routine._stack.Push(p_routine);
			StandInHost._coroutines.Add(routine);
			StandInHost.Advance(routine);
			return routine;
		}

		public static void print(object p_message)
		{
			Debug.Log(p_message);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type p_type)
		{
			// Only the constructor runs here, while the engine's CreateInstance also calls the
			// object's Awake and OnEnable.
			return (ScriptableObject)Activator.CreateInstance(p_type, true);
		}
	}
}
