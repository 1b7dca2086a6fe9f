// Stand-in for the engine: the host's handle on it (frames, scenes, prefabs, keys) and the frame loop itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class StandInHost
	{
		const float FrameTime = 1f / 60;

		internal static List<GameObject> _objects = new List<GameObject>();
		internal static Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		internal static List<(MonoBehaviour target, string method, double time)> _invokes = new List<(MonoBehaviour target, string method, double time)>();
		internal static List<Coroutine> _coroutines = new List<Coroutine>();
		internal static HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		internal static string _pendingScene;
		static HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
		static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static List<Object> _toDestroy = new List<Object>();
		// Not null while a scene builder runs: the components whose Awake and OnEnable wait for its end.
		static List<MonoBehaviour> _deferred;
		static int _frame;
		static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		public static string PersistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "save");

		public static IEnumerable<GameObject> SceneObjects => _objects.Where(go => !go._destroyed && !go.IsAsset).ToArray();

		public static GameObject NewPrefab(string p_name)
		{
			GameObject prefab = new GameObject(p_name);
			prefab._asset = true;
			_prefabs[p_name] = prefab;
			return prefab;
		}

		public static void RegisterScene(string p_name, Action p_builder)
		{
			_scenes[p_name] = p_builder;
		}

		public static void LoadScene(string p_name)
		{
			SceneManagement.SceneManager.LoadScene(p_name);
		}

		public static void PressKey(KeyCode p_key)
		{
			_pressed.Add(p_key);
		}

		// As a device does when the player leaves the game or comes back to it.
		public static void Pause(bool p_paused)
		{
			Send("OnApplicationPause", p_paused);
		}

		public static void Run(float p_seconds)
		{
			// Seconds are rounded to whole frames, not run against a real clock: Run(1) is 60
			// steps, Run(0.01) rounds 0.6 up to one step, and Run(0.005) rounds 0.3 down to none.
			for (int i = (int)Math.Round(p_seconds / FrameTime); i > 0; i--)
				Step();
		}

		public static void Step()
		{
			_frame++;
			// Every frame is exactly 1/60 second of game time, scaled by timeScale, however long
			// the step really takes; in Unity the frame length follows the real clock.
			Time._time += FrameTime * Time.timeScale;
			_keys = _pressed;
			_pressed = new HashSet<KeyCode>();
			Send(null);
			while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-6)
			{
				Time._fixedTime += Time.fixedDeltaTime;
				Time._inFixed = true;
				Send("FixedUpdate");
				Physics2D.StepInternal(Time.fixedDeltaTime);
				Time._inFixed = false;
			}
			Send("Update");
			foreach (var invoke in _invokes.Where(i => i.time <= Time._time).ToArray())
			{
				_invokes.Remove(invoke);
				if (!invoke.target._destroyed)
					Call(invoke.target, invoke.method);
			}
			Resume(false);
			Send("LateUpdate");
			Resume(true);
			DestroyPending();
			if (_pendingScene != null)
				SwapScene();
			_objects.RemoveAll(go => go._destroyed);
		}

		public static void Reset()
		{
			// Prefab assets outlive the reset, as they outlive scenes.
			foreach (GameObject go in _objects.Where(o => !o.IsAsset))
			{
				go._destroyed = true;
				foreach (Component c in go._components)
					c._destroyed = true;
			}
			_objects.RemoveAll(go => go._destroyed);
			_toDestroy.Clear();
			_invokes.Clear();
			_coroutines.Clear();
			_keys.Clear();
			_pressed.Clear();
			_pendingScene = null;
			_deferred = null;
			_frame = 0;
			Time.Reset();
		}

		// Start (once) then the message, on every enabled behaviour of an active scene object.
		static void Send(string p_message, object p_argument = null)
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in _objects)
				foreach (Component c in go._components)
					if (c is MonoBehaviour m && m._onEnabled)
						live.Add(m);
			foreach (MonoBehaviour m in live)
			{
				if (!m._started && m._onEnabled)
				{
					m._started = true;
					Call(m, "Start");
				}
				if (p_message != null && m._onEnabled)
					Call(m, p_message, p_argument);
			}
		}

		static void SwapScene()
		{
			string scene = _pendingScene;
			_pendingScene = null;
			foreach (GameObject go in _objects.ToArray())
				if (!go._destroyed && go.transform._parent is null && !go._asset && !go._keep)
					DestroyNow(go);
			DestroyPending();
			if (_scenes.TryGetValue(scene, out Action builder))
				Build(builder);
			else
				Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
		}

		static void Build(Action p_builder)
		{
			_deferred = new List<MonoBehaviour>();
			p_builder();
			List<MonoBehaviour> woken = _deferred;
			_deferred = null;
			foreach (MonoBehaviour m in woken)
				WakeOne(m);
		}

		internal static void Wake(GameObject p_go)
		{
			foreach (Component c in p_go._components.ToArray())
				if (c is MonoBehaviour m)
					WakeOne(m);
			foreach (Transform child in p_go.transform._children.ToArray())
				if (child._gameObject._activeSelf)
					Wake(child._gameObject);
		}

		internal static void WakeOne(MonoBehaviour p_behaviour)
		{
			if (_deferred != null)
			{
				_deferred.Add(p_behaviour);
				return;
			}
			if (p_behaviour._destroyed || !p_behaviour._gameObject.Live)
				return;
			if (!p_behaviour._awoken)
			{
				p_behaviour._awoken = true;
				Call(p_behaviour, "Awake");
			}
			if (p_behaviour._enabled && !p_behaviour._destroyed && p_behaviour._gameObject.Live)
				Enable(p_behaviour);
		}

		internal static void Sleep(GameObject p_go)
		{
			foreach (Component c in p_go._components.ToArray())
			{
				if (c is MonoBehaviour m)
				{
					Disable(m);
					StopCoroutines(m);
				}
			}
			foreach (Transform child in p_go.transform._children.ToArray())
				if (child._gameObject._activeSelf)
					Sleep(child._gameObject);
		}

		internal static void Enable(MonoBehaviour p_behaviour)
		{
			if (!p_behaviour._onEnabled)
			{
				p_behaviour._onEnabled = true;
				Call(p_behaviour, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour p_behaviour)
		{
			if (p_behaviour._onEnabled)
			{
				p_behaviour._onEnabled = false;
				Call(p_behaviour, "OnDisable");
			}
		}

		static void StopCoroutines(MonoBehaviour p_behaviour)
		{
			foreach (Coroutine routine in _coroutines)
				if (ReferenceEquals(routine._owner, p_behaviour))
					routine._done = true;
		}

		internal static void Destroy(Object p_object)
		{
			if (!(p_object is null) && !_toDestroy.Contains(p_object))
				_toDestroy.Add(p_object);
		}

		static void DestroyPending()
		{
			while (_toDestroy.Count > 0)
			{
				Object[] list = _toDestroy.ToArray();
				_toDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object p_object)
		{
			if (p_object is null || p_object._destroyed)
				return;
			if (p_object is GameObject go)
			{
				if (go.Live)
					Sleep(go);
				Kill(go);
				go.transform._parent?._children.Remove(go.transform);
				go.transform._parent = null;
			}
			else if (p_object is Component c)
			{
				if (c is MonoBehaviour m)
				{
					Disable(m);
					StopCoroutines(m);
					if (m._awoken)
						Call(m, "OnDestroy");
				}
				c._gameObject._components.Remove(c);
				c._destroyed = true;
			}
			else
				p_object._destroyed = true;
		}

		static void Kill(GameObject p_go)
		{
			foreach (Component c in p_go._components.ToArray())
			{
				if (c is MonoBehaviour m && m._awoken)
					Call(m, "OnDestroy");
				c._destroyed = true;
			}
			foreach (Transform child in p_go.transform._children.ToArray())
				Kill(child._gameObject);
			p_go._destroyed = true;
		}

		// Messages are found by name, any access, on the runtime type and its bases; an exception is logged and the frame goes on.
		internal static void Call(object p_target, string p_method, object p_argument = null)
		{
			if (!_methods.TryGetValue((p_target.GetType(), p_method), out MethodInfo method))
			{
				for (Type t = p_target.GetType(); method == null && t != null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == p_method && x.GetParameters().Length < 2);
				_methods[(p_target.GetType(), p_method)] = method;
			}
			if (method == null)
				return;
			try
			{
				object result = method.Invoke(p_target, method.GetParameters().Length == 0 ? null : new[] { p_argument });
				// Any message that returns an enumerator starts a coroutine here; Unity allows
				// this only for some messages, such as Start, and reports an error for Update.
				if (result is IEnumerator routine)
					((MonoBehaviour)p_target).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		static void Resume(bool p_endOfFrame)
		{
			foreach (Coroutine routine in _coroutines.ToArray())
				if (!routine._done && Ready(routine, p_endOfFrame))
					Advance(routine);
			_coroutines.RemoveAll(r => r._done);
		}

		static bool Ready(Coroutine p_routine, bool p_endOfFrame)
		{
			object wait = p_routine._wait;
			if (wait is WaitForEndOfFrame)
				return p_endOfFrame;
			if (p_endOfFrame || p_routine._frame >= _frame)
				return false;
			if (wait is WaitForSeconds)
				return Time._time >= p_routine._until;
			if (wait is AsyncOperation operation)
				return operation.isDone;
			if (wait is Coroutine other)
				return other._done;
			return true;
		}

		// Runs the coroutine to its next yield.
		internal static void Advance(Coroutine p_routine)
		{
			while (!p_routine._done)
			{
				IEnumerator top = p_routine._stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					p_routine._done = true;
					return;
				}
				if (!more)
				{
					p_routine._stack.Pop();
					p_routine._done = p_routine._stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					p_routine._stack.Push(nested);
					continue;
				}
				p_routine._wait = top.Current;
				p_routine._frame = _frame;
				if (top.Current is WaitForSeconds seconds)
					p_routine._until = Time._time + seconds._seconds;
				return;
			}
		}
	}
}
