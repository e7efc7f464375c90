// Stand-in for UnityEngine.Transform: parent and children, local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		internal Transform() {}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return _children.Count; } }

		/// <summary>
		/// An index out of range throws List's ArgumentOutOfRangeException here, whereas Unity
		/// throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return _children[index]; }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public void SetSiblingIndex(int index)
		{
			if (ReferenceEquals(_parent, null)) return;
			var siblings = _parent._children;
			siblings.Remove(this);
			siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			// Unlike Unity, nothing here stops the new parent from being this transform or one of
			// its descendants, which would make the hierarchy a loop.
			if (ReferenceEquals(parent, _parent)) return;
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (!ReferenceEquals(_parent, null)) _parent._children.Remove(this);
			_parent = parent;
			if (!ReferenceEquals(parent, null)) parent._children.Add(this);
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				Vector3 parentScale = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(divide(scale.x, parentScale.x), divide(scale.y, parentScale.y), divide(scale.z, parentScale.z));
			}
			bool now = gameObject.activeInHierarchy;
			if (was != now) PlayerLoop.activationChanged(gameObject, now);
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 position
		{
			get { return ReferenceEquals(_parent, null) ? _localPosition : _parent.transformPoint(_localPosition); }
			set { _localPosition = ReferenceEquals(_parent, null) ? value : _parent.inverseTransformPoint(value); }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = ReferenceEquals(_parent, null) ? value : inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 lossyScale
		{
			get { return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		internal Vector3 transformPoint(Vector3 point)
		{
			Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
			return ReferenceEquals(_parent, null) ? inParent : _parent.transformPoint(inParent);
		}

		internal Vector3 inverseTransformPoint(Vector3 point)
		{
			if (!ReferenceEquals(_parent, null)) point = _parent.inverseTransformPoint(point);
			Vector3 v = inverse(_localRotation) * (point - _localPosition);
			return new Vector3(divide(v.x, _localScale.x), divide(v.y, _localScale.y), divide(v.z, _localScale.z));
		}

		// Instantiate copies the transform values.
		internal virtual void copyFrom(Transform source)
		{
			_localPosition = source._localPosition;
			_localRotation = source._localRotation;
			_localScale = source._localScale;
		}

		private static Quaternion inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		private static float divide(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
