/*
 * Types for drag reordering. DragHandler forwards its element's drag events to an
 * InspectVerticalDragContainer, DragChangeData carries a moved item's old and new index, and
 * InspectDragLine is the marker element shown during a drag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class DragChangeEvent : UnityEngine.Events.UnityEvent<DragChangeData>
{
}

public class DragHandler : InspectElement, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private InspectVerticalDragContainer container;

    public void OnBeginDrag(PointerEventData eventData)
    {
        container.OnDragBegin(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        container.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        container.OnDragEnd(this);
    }

    /// <summary>
    /// Must be called before a drag starts, because every drag callback goes through this
    /// container.
    /// </summary>
    public void SetDragContainer(InspectVerticalDragContainer inspectVerticalDragContainer)
    {
        this.container = inspectVerticalDragContainer;
    }
}

public class InspectDragLine : InspectElement
{
}

public class DragChangeData
{
    public int NewIndex;
    public int OldIndex;
    public Transform Target;
}
