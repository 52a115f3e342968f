/*
 * Turns a right mouse press, or a single-finger hold of 0.15 seconds, into On_Right_Click. A left
 * mouse click or single-touch click becomes On_Left_Click. A hold runs as a coroutine that pointer
 * up or pointer exit cancels before it fires.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Sağ click simülasyonu
/// </summary>
public class RightClickArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
{
    public UnityEvent On_Right_Click;
    public UnityEvent On_Left_Click;

    Coroutine down_coroutine = null;
    bool down_coroutine_active = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        // In Unity's pointer ids, -1 is the left mouse button, -2 the right one and 0 the first
        // touch. Only listeners set in the Inspector are counted, so a listener added only from
        // code does not fire.
        if (eventData.pointerId == -1 || (eventData.pointerId == 0 && Input.touchCount == 1))
        {
            if (On_Left_Click.GetPersistentEventCount() > 0)
            {
                On_Left_Click.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerId == -2)
        {
            if (On_Right_Click.GetPersistentEventCount() > 0)
            {
                On_Right_Click.Invoke();
                return;
            }
        }
        else if (eventData.pointerId == 0 && Input.touchCount == 1 || eventData.pointerId == -2)
        {
            ClearHold();
            StartHold();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ClearHold();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ClearHold();
    }

    private void StartHold()
    {
        down_coroutine_active = true;
        down_coroutine = StartCoroutine(DownCoroutine());
    }

    private void ClearHold()
    {
        down_coroutine_active = false;
        if (down_coroutine != null)
        {
            StopCoroutine(down_coroutine);
        }
    }

    IEnumerator DownCoroutine()
    {
        // The wait uses real time, so the hold still fires when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.15f);
        if (down_coroutine_active && On_Right_Click.GetPersistentEventCount() > 0)
        {
            On_Right_Click.Invoke();
        }
        yield break;
    }
}
