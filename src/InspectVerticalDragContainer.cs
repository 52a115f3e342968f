/*
 * Scroll view whose added children can be dragged to a new position. Add attaches a DragHandler to
 * each child. OnDragBegin records the start index and inserts a drag line, OnDrag moves the line
 * under the pointer, and OnDragEnd moves the item to the line's slot. OnDragEnd raises
 * OnDragOrderChanged only when the index changed. While a drag is active, Update scrolls the view
 * when the pointer is near its top or bottom edge.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InspectVerticalDragContainer : InspectScrollView
{
    public DragChangeEvent OnDragOrderChanged = new DragChangeEvent();
    private RectTransform ContainerRectTransform;
    private bool drag;
    private DragHandler[] dragHandlers;
    private InspectDragLine dragLine;
    private int oldSiblingIndex;

    public override T Add<T>()
    {
        var instVisual = base.Add<T>();
        var dragHandle = instVisual.gameObject.AddComponent<DragHandler>();
        dragHandle.SetDragContainer(this);
        return instVisual;
    }

    public void OnDragBegin(DragHandler handler)
    {
        drag = true;
        oldSiblingIndex = handler.transform.GetSiblingIndex();
        Cursor.SetCursor(RuntimeAssets.Instance.DragCursor, Vector2.zero, CursorMode.Auto);
        // The line starts directly below the dragged item and keeps its world position when it is
        // parented.
        dragLine = UnityEngine.Object.Instantiate(RuntimeInspectEditor.Instance.GetInspectElement<InspectDragLine>(), Container, true);
        dragLine.transform.SetSiblingIndex(handler.transform.GetSiblingIndex() + 1);
        if (ContainerRectTransform == null)
        {
            ContainerRectTransform = Container.GetComponent<RectTransform>();
        }

        // The handler list is captured once per drag and then indexed by FindSiblingIndex.
        dragHandlers = Container.transform.GetComponentsInChildren<DragHandler>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragLine.transform.SetSiblingIndex(FindSiblingIndex(eventData));
    }

    /// <summary>
    /// Replaces the base Update without calling it, so Tab focus cycling does not run in this
    /// container.
    /// </summary>
    public override void Update()
    {
        CalculateScrollRectNormalizedPositions();
    }

    private int FindSiblingIndex(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ContainerRectTransform, eventData.position, null, out var pos);
        // Defaults to the end of the list when no handler lies below the pointer.
        var siblingIndex = ChildCount;
        for (var index = 0; index < ChildCount; index++)
        {
            DragHandler element = dragHandlers[index];
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ContainerRectTransform, element.transform.position, null, out var handlerPos);
            // Local y grows upward, so handlers at or above the pointer are skipped, and the first
            // handler below it gives the slot.
            if (handlerPos.y >= pos.y)
            {
                continue;
            }

            siblingIndex = index;
            if (dragLine.transform.GetSiblingIndex() + 1 >= siblingIndex)
            {
                break;
            }

            // One is subtracted when the line sits more than one slot before that handler: with
            // the line at 1 and the first handler below the pointer at 4, the result is 3.
            siblingIndex--;
            break;
        }

        return siblingIndex;
    }

    private void CalculateScrollRectNormalizedPositions()
    {
        if (!drag)
        {
            return;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(ScrollRect.viewport, Input.mousePosition, null, out var localPoint);
        float y = Rect.PointToNormalized(ScrollRect.viewport.rect, localPoint).y;

        // Normalized y is 0 at the bottom of the viewport and 1 at the top. In the lowest 30% the
        // position is increased and in the highest 30% it is decreased; y = 0.1 and y = 0.9 both
        // give a factor of 3.6. Scaling by Time.deltaTime keeps the speed independent of frame
        // rate.
        if (y < 0.3f)
        {
            var value = Math.Abs(y - 1) * 4f;
            ScrollRect.verticalNormalizedPosition += value * ScrollRect.preferredHeight * Time.deltaTime;
        }

        if (y > 0.7f)
        {
            var value = y * 4f;
            ScrollRect.verticalNormalizedPosition -= value * ScrollRect.preferredHeight * Time.deltaTime;
        }
    }

    public void OnDragEnd(DragHandler handler)
    {
        // The item takes the line's slot. The line is then removed and the item's index is read
        // again, because removing the line can shift it.
        handler.transform.SetSiblingIndex(dragLine.transform.GetSiblingIndex());
        DestroyDragLine();
        SetSiblingIndex(handler, handler.transform.GetSiblingIndex());
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        drag = false;
    }

    private void SetSiblingIndex(DragHandler handler, int newSiblingIndex)
    {
        // Dropping an item back where it started raises no event.
        if (oldSiblingIndex != newSiblingIndex)
        {
            OnDragOrderChanged?.Invoke(new DragChangeData()
            {
                Target = handler.transform,
                NewIndex = newSiblingIndex,
                OldIndex = oldSiblingIndex
            });
        }
    }

    private void DestroyDragLine()
    {
        // Unparented first because Destroy only takes effect at the end of the frame; this takes
        // the line out of the sibling order at once.
        dragLine.transform.SetParent(null);
        UnityEngine.Object.Destroy(dragLine.gameObject);
    }
}
