// Stand-in for the engine: the hierarchy and the pose, composed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public int childCount => _children.Count;

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get { return _parent is null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent is null ? _localRotation : Quaternion.Multiply(_parent.rotation, _localRotation); }
			set { _localRotation = _parent is null ? value : Quaternion.Multiply(Quaternion.Inverse(_parent.rotation), value); }
		}

		/// <summary>
		/// Read-only in this stub, whereas Unity's Transform.eulerAngles can also be set.
		/// </summary>
		public Vector3 eulerAngles => rotation.eulerAngles;

		internal Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		internal Vector3 TransformPoint(Vector3 p_point)
		{
			Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p_point);
			return _parent is null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p_position)
		{
			Vector3 local = Quaternion.Inverse(_localRotation) * ((_parent is null ? p_position : _parent.InverseTransformPoint(p_position)) - _localPosition);
			return new Vector3(local.x / _localScale.x, local.y / _localScale.y, local.z / _localScale.z);
		}

		public Transform GetChild(int p_index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, whereas
			// Unity throws its own out-of-bounds exception.
			return _children[p_index];
		}

		// Finds children by name or by a '/' path, inactive ones too.
		public Transform Find(string p_path)
		{
			Transform found = this;
			foreach (string name in p_path.Split('/'))
			{
				found = found._children.Find(c => c._gameObject._name == name);
				if (found is null)
					return null;
			}
			return found;
		}

		public void SetParent(Transform p_parent)
		{
			SetParent(p_parent, true);
		}

		public void SetParent(Transform p_parent, bool p_worldPositionStays)
		{
			bool was = _gameObject.Live;
			Vector3 position = this.position, scale = lossyScale;
			Quaternion rotation = this.rotation;
			_parent?._children.Remove(this);
			_parent = p_parent;
			_parent?._children.Add(this);
			if (p_worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				Vector3 parentScale = _parent is null ? Vector3.one : _parent.lossyScale;
				_localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
			}
			// Moving into or out of an inactive parent or a prefab wakes or sleeps it.
			if (!was && _gameObject.Live)
				StandInHost.Wake(_gameObject);
			else if (was && !_gameObject.Live)
				StandInHost.Sleep(_gameObject);
		}
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// Plain stored values in this stub: setting anchoredPosition does not move position,
		/// unlike Unity's RectTransform.
		/// </summary>
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; }

		// Centred on the pivot, the engine's default.
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}
