// Stand-in for UnityEngine.RectTransform: anchors, pivot and size, with the rect they give inside the parent's rect.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 _sizeDelta = new Vector2(100f, 100f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() {}

		// Changing anchors or pivot keeps anchoredPosition, as Unity does.
		public Vector2 anchorMin
		{
			get { return _anchorMin; }
			set { var kept = anchoredPosition; _anchorMin = value; anchoredPosition = kept; }
		}

		public Vector2 anchorMax
		{
			get { return _anchorMax; }
			set { var kept = anchoredPosition; _anchorMax = value; anchoredPosition = kept; }
		}

		public Vector2 pivot
		{
			get { return _pivot; }
			set { var kept = anchoredPosition; _pivot = value; anchoredPosition = kept; }
		}

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			// Children store only their localPosition, so resizing this rect leaves children where
			// they are and shifts their anchoredPosition. In Unity, a resize keeps each child's
			// anchoredPosition and moves the child to follow its anchors.
			set { _sizeDelta = value; }
		}

		// The pivot's position relative to the anchor reference point in the parent's rect.
		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 reference = anchorReference;
				Vector3 local = localPosition;
				return new Vector2(local.x - reference.x, local.y - reference.y);
			}
			set
			{
				Vector2 reference = anchorReference;
				localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = size;
				return new Rect(-_pivot.x * s.x, -_pivot.y * s.y, s.x, s.y);
			}
		}

		public Vector2 offsetMin
		{
			get
			{
				Vector2 p = anchoredPosition;
				return new Vector2(p.x - _sizeDelta.x * _pivot.x, p.y - _sizeDelta.y * _pivot.y);
			}
			set
			{
				Vector2 current = offsetMin;
				Vector2 offset = new Vector2(value.x - current.x, value.y - current.y);
				Vector2 p = anchoredPosition;
				_sizeDelta = new Vector2(_sizeDelta.x - offset.x, _sizeDelta.y - offset.y);
				anchoredPosition = new Vector2(p.x + offset.x * (1f - _pivot.x), p.y + offset.y * (1f - _pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get
			{
				Vector2 p = anchoredPosition;
				return new Vector2(p.x + _sizeDelta.x * (1f - _pivot.x), p.y + _sizeDelta.y * (1f - _pivot.y));
			}
			set
			{
				Vector2 current = offsetMax;
				Vector2 offset = new Vector2(value.x - current.x, value.y - current.y);
				Vector2 p = anchoredPosition;
				_sizeDelta = new Vector2(_sizeDelta.x + offset.x, _sizeDelta.y + offset.y);
				anchoredPosition = new Vector2(p.x + offset.x * _pivot.x, p.y + offset.y * _pivot.y);
			}
		}

		private RectTransform parentRect { get { return _parent as RectTransform; } }

		private Vector2 size
		{
			get
			{
				var parent = parentRect;
				Vector2 parentSize = ReferenceEquals(parent, null) ? Vector2.zero : parent.size;
				return new Vector2(parentSize.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x, parentSize.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
			}
		}

		private Vector2 anchorReference
		{
			get
			{
				var parent = parentRect;
				if (ReferenceEquals(parent, null)) return Vector2.zero;
				Rect r = parent.rect;
				return new Vector2(
					r.xMin + r.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
					r.yMin + r.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
			}
		}

		internal override void copyFrom(Transform source)
		{
			base.copyFrom(source);
			var rect = source as RectTransform;
			if (ReferenceEquals(rect, null)) return;
			_anchorMin = rect._anchorMin;
			_anchorMax = rect._anchorMax;
			_sizeDelta = rect._sizeDelta;
			_pivot = rect._pivot;
		}
	}
}
