/*
 * Extends ScrollRect so each drag phase first runs the normal scrolling and then calls at most one
 * listener for that phase; the listeners are set through the setters below.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 드래그 시작/중/끝을 알려 주는 ScrollRect (PrepareToWorkManager 의 회사 목록).
/// 원래 스크롤 동작은 그대로 하고, 등록된 함수를 부른다.
/// </summary>
public class MyScrollRect : ScrollRect
{
	public delegate void DragListener();

	private DragListener onBeginDrag;
	private DragListener onDrag;
	private DragListener onEndDrag;

	#region 리스너 등록
	/// <summary>
	/// Each setter replaces the earlier listener for its phase; passing null turns that call off,
	/// which the null checks in the drag overrides allow.
	/// </summary>
	public void setOnBeginDragListener(DragListener onBeginDrag) { this.onBeginDrag = onBeginDrag; }
	public void setOnDragListener(DragListener onDrag) { this.onDrag = onDrag; }
	public void setOnEndDragListener(DragListener onEndDrag) { this.onEndDrag = onEndDrag; }
	#endregion

	#region 드래그
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		if (onBeginDrag != null) onBeginDrag();
	}

	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
		if (onDrag != null) onDrag();
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		if (onEndDrag != null) onEndDrag();
	}
	#endregion
}
