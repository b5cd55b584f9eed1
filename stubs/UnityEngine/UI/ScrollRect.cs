// Stands in for UnityEngine.UI.ScrollRect: content, viewport and directions; the normalized positions are computed from the
// content's and viewport's rects and move the content; drags and scroll wheels move it by their delta.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content, m_Viewport;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		RectTransform View { get { return viewport != null ? viewport : (RectTransform)transform; } }

		Rect ContentBounds
		{
			get
			{
				var r = content.rect;
				var min = View.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMin, r.yMin)));
				var max = View.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMax, r.yMax)));
				return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
			}
		}

		float GetNormalized(int axis)
		{
			if (content == null) return 0f;
			Rect c = ContentBounds, v = View.rect;
			float cMin = axis == 0 ? c.xMin : c.yMin, cSize = axis == 0 ? c.width : c.height;
			float vMin = axis == 0 ? v.xMin : v.yMin, vSize = axis == 0 ? v.width : v.height;
			if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
			return (vMin - cMin) / (cSize - vSize);
		}

		void SetNormalized(float value, int axis)
		{
			if (content == null) return;
			Rect c = ContentBounds, v = View.rect;
			float cMin = axis == 0 ? c.xMin : c.yMin, cSize = axis == 0 ? c.width : c.height;
			float vMin = axis == 0 ? v.xMin : v.yMin, vSize = axis == 0 ? v.width : v.height;
			float offset = vMin - value * (cSize - vSize) - cMin;
			if (Mathf.Abs(offset) < 0.01f) return;
			var p = content.localPosition;
			p[axis] += offset;
			content.localPosition = p;
			velocity = Vector2.zero;
			// This stub raises onValueChanged at once, while Unity raises it in LateUpdate after
			// the bounds have changed.
			onValueChanged.Invoke(normalizedPosition);
		}

		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}

		void Move(Vector2 delta)
		{
			if (content == null || !IsActive()) return;
			// Drags and scrolls move the content here with no clamping or elastic pull-back,
			// whatever movementType says, unlike Unity.
			content.anchoredPosition += new Vector2(horizontal ? delta.x : 0f, vertical ? delta.y : 0f);
			onValueChanged.Invoke(normalizedPosition);
		}
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { Move(eventData.delta); }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		/// <summary>
		/// This stub applies no scrollSensitivity to the wheel delta, unlike Unity, which
		/// multiplies the delta by it.
		/// </summary>
		public virtual void OnScroll(PointerEventData data) { Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y)); }
	}
}
