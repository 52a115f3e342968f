/*
 * Drives the drop zone shown while a presentation is dragged. Show and Hide fade the canvas group
 * and toggle its input, and hovering adds fade and scale feedback. Update asks
 * PresentListController to copy the dragged presentation when the left button is released over the
 * zone.
 */
using System.Collections;
using DG.Tweening;
using Single;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasGroupDragHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private CanvasGroup CanvasGroup;
    private bool show;
    private bool mouseEnter;

    public void Show()
    {
        show = true;
        CanvasGroup.DOFade(0.4f,0.3f);
        CanvasGroup.interactable = true;
        CanvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        show = false;
        CanvasGroup.DOFade(0f,0.4f);
        CanvasGroup.interactable = false;
        CanvasGroup.blocksRaycasts = false;
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if (show)
        {
            // Hover raises alpha from the shown 0.4 to 0.7 and shrinks the zone slightly; these
            // tweens run only while shown.
            CanvasGroup.DOFade(0.7f,0.3f);
            transform.DOScale(0.95f,0.2f);
        }
        
        mouseEnter = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (show)
        {
            CanvasGroup.DOFade(0.5f, 0.4f);
            transform.DOScale(1f, 0.2f);
        }

        // mouseEnter is cleared at the end of the frame rather than here, so it stays true for the
        // rest of this frame.
        StartCoroutine(OnPointerExitCorroutine());
    }

    public IEnumerator OnPointerExitCorroutine()
    {
        yield return new WaitForEndOfFrame();
        mouseEnter = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0) && mouseEnter)
        {
            // A release counts as a drop only while PresentationDragHandler has a dragged
            // presentation recorded.
            if (PresentationDragHandler.ActiveDraggedPresendationData != null)
            {
                SingletonBase<PresentListController>.Instance.OnCopyRemotePresent();
            }
        }
    }
}
