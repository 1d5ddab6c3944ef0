// Stand-in for UnityEngine.UI.ScrollRect: carries the value-changed event; nothing scrolls headless.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		// Drag callbacks a subclass overrides (MyScrollRect); no pointer drags headless.
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
