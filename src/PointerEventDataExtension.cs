/*
 * Builds a new pointer event by copying a fixed set of fields from an existing one.
 */
using UnityEngine.EventSystems;

public static class PointerEventDataExtension
{
	public static PointerEventData copy(this PointerEventData original)
	{
		// The copy is bound to the current EventSystem, not the original's. Fields not listed,
		// such as the used flag, start fresh, and hovered shares the original's list rather than
		// copying it.
		var copy = new PointerEventData(EventSystem.current)
		{
			selectedObject = original.selectedObject,
			hovered = original.hovered,
			button = original.button,
			clickCount = original.clickCount,
			clickTime = original.clickTime,
			delta = original.delta,
			dragging = original.dragging,
			eligibleForClick = original.eligibleForClick,
			pointerCurrentRaycast = original.pointerCurrentRaycast,
			pointerDrag = original.pointerDrag,
			pointerEnter = original.pointerEnter,
			pointerId = original.pointerId,
			pointerPress = original.pointerPress,
			pointerPressRaycast = original.pointerPressRaycast,
			position = original.position,
			pressPosition = original.pressPosition,
			rawPointerPress = original.rawPointerPress,
			scrollDelta = original.scrollDelta,
			useDragThreshold = original.useDragThreshold,
		};
		return copy;
	}
}
