// Stand-in for the engine: the root of engine objects, with fake null, deferred Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontSave = 52
	}

	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;

		static readonly object Skip = new object();

		public HideFlags hideFlags { get; set; }

		// A component's name is its game object's name.
		public string name
		{
			get { return this is Component c ? c.gameObject._name : _name; }
			set
			{
				if (this is Component c)
					c.gameObject._name = value;
				else
					_name = value;
			}
		}

		static bool IsNull(Object p_object)
		{
			return ReferenceEquals(p_object, null) || p_object._destroyed;
		}

		public static bool operator ==(Object p_a, Object p_b)
		{
			return IsNull(p_a) ? IsNull(p_b) : ReferenceEquals(p_a, p_b);
		}

		public static bool operator !=(Object p_a, Object p_b)
		{
			return !(p_a == p_b);
		}

		public static implicit operator bool(Object p_object)
		{
			return !IsNull(p_object);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object p_object)
		{
			StandInHost.Destroy(p_object);
		}

		public static void DestroyImmediate(Object p_object)
		{
			StandInHost.DestroyNow(p_object);
		}

		/// <summary>
		/// Any game object gets the keep flag here, whether child or root; Unity applies
		/// DontDestroyOnLoad only to root objects and logs a warning for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object p_target)
		{
			(p_target is Component c ? c.gameObject : (GameObject)p_target)._keep = true;
		}

		public static Object[] FindObjectsOfType(Type p_type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in StandInHost.SceneObjects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (p_type.IsInstanceOfType(go))
					found.Add(go);
				found.AddRange(go._components.FindAll(p_type.IsInstanceOfType));
			}
			// The array has the asked element type, so callers may cast it to GameObject[].
			Object[] result = (Object[])Array.CreateInstance(p_type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T Instantiate<T>(T p_original) where T : Object
		{
			return (T)Clone(p_original, null, false, null, default);
		}

		public static T Instantiate<T>(T p_original, Transform p_parent) where T : Object
		{
			return (T)Clone(p_original, p_parent, false, null, default);
		}

		public static T Instantiate<T>(T p_original, Transform p_parent, bool p_instantiateInWorldSpace) where T : Object
		{
			return (T)Clone(p_original, p_parent, p_instantiateInWorldSpace, null, default);
		}

		public static T Instantiate<T>(T p_original, Vector3 p_position, Quaternion p_rotation) where T : Object
		{
			return (T)Clone(p_original, null, false, p_position, p_rotation);
		}

		public static T Instantiate<T>(T p_original, Vector3 p_position, Quaternion p_rotation, Transform p_parent) where T : Object
		{
			return (T)Clone(p_original, p_parent, false, p_position, p_rotation);
		}

		// Clones the whole hierarchy; references into it are remapped to the clones, then the clone wakes.
		static Object Clone(Object p_original, Transform p_parent, bool p_worldStays, Vector3? p_position, Quaternion p_rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = p_original is Component component ? component.gameObject : p_original as GameObject;
			if (source is null)
			{
				Object copy = (Object)Activator.CreateInstance(p_original.GetType(), true);
				map[p_original] = copy;
				CopyFields(p_original, copy, map);
				copy._name = p_original._name + "(Clone)";
				return copy;
			}
			List<Component[]> pairs = new List<Component[]>();
			GameObject root = CloneTree(source, map, pairs);
			foreach (Component[] pair in pairs)
				CopyFields(pair[0], pair[1], map);
			root._name += "(Clone)";
			Transform from = source.transform, to = root.transform;
			if (p_parent is null || p_worldStays)
			{
				to._localPosition = from.position;
				to._localRotation = from.rotation;
			}
			if (!(p_parent is null))
				to.SetParent(p_parent, p_worldStays);
			if (p_position.HasValue)
			{
				to.position = p_position.Value;
				to.rotation = p_rotation;
			}
			if (root.Live)
				StandInHost.Wake(root);
			return (Object)map[p_original];
		}

		static GameObject CloneTree(GameObject p_source, Dictionary<object, object> p_map, List<Component[]> p_pairs)
		{
			GameObject clone = new GameObject(p_source._name);
			clone._activeSelf = p_source._activeSelf;
			clone.layer = p_source.layer;
			clone.tag = p_source.tag;
			p_map[p_source] = clone;
			Transform from = p_source.transform;
			Transform to = from is RectTransform ? (Transform)clone.AddComponent(typeof(RectTransform)) : clone.transform;
			to._localPosition = from._localPosition;
			to._localRotation = from._localRotation;
			to._localScale = from._localScale;
			foreach (Component c in p_source._components)
			{
				Component copy = c == from ? to : (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = clone;
				if (copy != to)
					clone._components.Add(copy);
				if (c is Behaviour b)
					((Behaviour)copy)._enabled = b._enabled;
				p_map[c] = copy;
				p_pairs.Add(new[] { c, copy });
			}
			foreach (Transform child in from._children)
			{
				Transform t = CloneTree(child.gameObject, p_map, p_pairs).transform;
				t._parent = to;
				to._children.Add(t);
			}
			return clone;
		}

		// Script types copy what the engine serializes (public or [SerializeField]); engine types copy all their state.
		static void CopyFields(object p_from, object p_to, Dictionary<object, object> p_map)
		{
			for (Type t = p_from.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField))))
						continue;
					object value = CopyValue(f.GetValue(p_from), p_map, engine);
					if (value != Skip)
						f.SetValue(p_to, value);
				}
			}
		}

		static object CopyValue(object p_value, Dictionary<object, object> p_map, bool p_engine)
		{
			if (p_value == null || p_value is string || p_value.GetType().IsValueType)
				return p_value;
			if (p_map.TryGetValue(p_value, out object mapped))
				return mapped;
			if (p_value is Object)
				return p_value;
			if (p_value is Delegate d)
				return p_engine ? Retarget(d, p_map) : Skip;
			Type type = p_value.GetType();
			object copy;
			if (p_value is Array array)
				copy = Array.CreateInstance(type.GetElementType(), array.Length);
			else if (p_value is IList || p_engine && p_value is IDictionary)
				copy = Activator.CreateInstance(type);
			else if (type.Assembly == typeof(Object).Assembly)
				copy = RuntimeHelpers.GetUninitializedObject(type);
			else if (!p_engine && type.IsSerializable && !(p_value is IDictionary))
				copy = Activator.CreateInstance(type, true);
			else
				return p_engine ? p_value : Skip;
			// An object reached twice is cloned once, so the copy stays shared. Unity's
			// serializer, without SerializeReference, writes a plain Serializable class inline at
			// each field, so Instantiate gives each field its own copy.
			p_map[p_value] = copy;
			if (copy is Array items)
			{
				for (int i = 0; i < items.Length; i++)
					items.SetValue(Unskip(CopyValue(((Array)p_value).GetValue(i), p_map, p_engine)), i);
			}
			else if (copy is IList list)
			{
				foreach (object item in (IList)p_value)
					list.Add(Unskip(CopyValue(item, p_map, p_engine)));
			}
			else if (copy is IDictionary dictionary)
			{
				foreach (DictionaryEntry e in (IDictionary)p_value)
					dictionary[e.Key] = CopyValue(e.Value, p_map, true);
			}
			else
				CopyFields(p_value, copy, p_map);
			return copy;
		}

		static object Unskip(object p_value)
		{
			return p_value == Skip ? null : p_value;
		}

		// Listeners on objects of the cloned hierarchy call the clones, as persistent listeners do.
		static Delegate Retarget(Delegate p_delegate, Dictionary<object, object> p_map)
		{
			Delegate result = null;
			foreach (Delegate d in p_delegate.GetInvocationList())
				result = Delegate.Combine(result, d.Target != null && p_map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
			return result;
		}
	}
}
