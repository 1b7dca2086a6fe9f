// Stand-in for the engine: a game object holds its components, its active state and its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		// _asset marks a prefab root; _keep a root kept by DontDestroyOnLoad.
		internal bool _asset, _keep;

		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, while the engine rejects a tag that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string p_name)
		{
			_name = p_name;
			_components.Add(new Transform { _gameObject = this });
			StandInHost._objects.Add(this);
		}

		public Transform transform => (Transform)_components[0];
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);

		internal bool IsAsset
		{
			get
			{
				Transform t = transform;
				while (!(t._parent is null))
					t = t._parent;
				return t._gameObject._asset;
			}
		}

		// Active in a scene, so its behaviours get their messages.
		internal bool Live => activeInHierarchy && !IsAsset;

		public void SetActive(bool p_value)
		{
			bool was = Live;
			_activeSelf = p_value;
			if (!was && Live)
				StandInHost.Wake(this);
			else if (was && !Live)
				StandInHost.Sleep(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type p_type)
		{
			foreach (RequireComponent required in p_type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			if (p_type == typeof(RectTransform))
				return ToRectTransform();
			Component component = (Component)Activator.CreateInstance(p_type, true);
			component._gameObject = this;
			_components.Add(component);
			if (component is MonoBehaviour m && Live)
				StandInHost.WakeOne(m);
			return component;
		}

		// A RectTransform takes the place of the Transform, as in the engine.
		Component ToRectTransform()
		{
			Transform old = transform;
			if (old is RectTransform)
				return old;
			RectTransform rect = new RectTransform { _gameObject = this, _parent = old._parent, _children = old._children, _localPosition = old._localPosition, _localRotation = old._localRotation, _localScale = old._localScale };
			if (!(old._parent is null))
				old._parent._children[old._parent._children.IndexOf(old)] = rect;
			foreach (Transform child in rect._children)
				child._parent = rect;
			_components[0] = rect;
			old._destroyed = true;
			return rect;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
				if (c is T found)
					return found;
			return default;
		}

		internal Component GetComponent(Type p_type)
		{
			return _components.Find(p_type.IsInstanceOfType);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; !(t is null); t = t._parent)
				foreach (Component c in t._gameObject._components)
					if (c is T found)
						return found;
			return default;
		}

		// The object itself is always searched; inactive children are left out, as with the engine's default.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> p_found)
		{
			foreach (Component c in _components)
				if (c is T item)
					p_found.Add(item);
			foreach (Transform child in transform._children)
				if (child._gameObject._activeSelf)
					child._gameObject.Collect(p_found);
		}

		/// <summary>
		/// Matches the whole name only, while the engine's Find also takes a path with slashes and
		/// searches down it.
		/// </summary>
		public static GameObject Find(string p_name)
		{
			foreach (GameObject go in StandInHost._objects)
				if (!go._destroyed && go._name == p_name && go.Live)
					return go;
			return null;
		}

		internal void SendMessageInternal(string p_method, object p_argument)
		{
			foreach (Component c in _components.ToArray())
				if (c is MonoBehaviour)
					StandInHost.Call(c, p_method, p_argument);
		}
	}
}
