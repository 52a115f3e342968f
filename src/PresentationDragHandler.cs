/*
 * Lets a presentation box be dragged out of its list onto the drop zone. Begin drag leaves a
 * half-transparent clone in the original slot and records the dragged data in static fields. It
 * also shows the drop zone and moves the box to the top of the home canvas at half width. End drag
 * returns the box to the clone's place and removes the clone. CanvasGroupDragHelper reads
 * ActiveDraggedPresendationData when the button is released over the zone.
 */
using System;
using DG.Tweening;
using Single;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PresentationDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public static PresentData ActiveDraggedPresendationData;
    public static GameObject ActiveDraggedPresendationGameObjectTemplate;
    [NonSerialized]
    public RectTransform PresentationRectTransform;
    public CanvasGroup Group;
    
    //refs
    private float width;
    private float height;
    private GameObject tempPlaceHolder;
    private Camera cam;

    void Start()
    {
        cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        PresentationRectTransform = GetComponent<RectTransform>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The box follows the pointer's screen position.
        PresentationRectTransform.transform.position = eventData.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ActiveDraggedPresendationGameObjectTemplate = gameObject;
        // The clone holds the box's place in the list and marks where it will return.
        tempPlaceHolder = Instantiate(gameObject, transform.parent);
        tempPlaceHolder.GetComponent<CanvasGroup>().alpha = 0.5f;
        tempPlaceHolder.transform.SetSiblingIndex(transform.GetSiblingIndex());
        
        PresentationDragDropHandler.Instance.Show();
        ActiveDraggedPresendationData = transform.GetComponent<PresentBox>().PresentData;
        // With raycasts off, the dragged box no longer covers the drop zone, so the zone still
        // gets pointer enter and exit.
        Group.interactable = false;
        Group.blocksRaycasts = false;
        width = this.PresentationRectTransform.rect.width;
        // Height comes from the LayoutElement's preferred height, not from the rect.
        height = PresentationRectTransform.GetComponent<LayoutElement>().preferredHeight;
        // Reparenting to HomeCanvas and moving to last sibling draws the box above the rest of
        // that canvas.
        PresentationRectTransform.transform.SetParent(GameObject.FindWithTag("HomeCanvas").transform);
        PresentationRectTransform.transform.SetAsLastSibling();

        PresentationRectTransform.sizeDelta = new Vector2(width, height);
        // Example: a 400 by 80 box shrinks to 200 by 80 over 0.2 seconds.
        PresentationRectTransform.DOSizeDelta(new Vector2(width/2, height), 0.2f);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Destroy(tempPlaceHolder);
        PresentationDragDropHandler.Instance.Hide();
        // The clone can still be read here because Destroy takes effect at the end of the frame.
        PresentationRectTransform.transform.SetParent(tempPlaceHolder.transform.parent);
        PresentationRectTransform.transform.SetSiblingIndex(tempPlaceHolder.transform.GetSiblingIndex());
        Group.interactable = true;
        Group.blocksRaycasts = true;
    }
}
