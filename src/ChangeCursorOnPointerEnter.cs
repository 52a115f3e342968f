/*
 * Swaps in a custom cursor texture while the pointer is over this element, and restores the system
 * cursor on exit or when the component is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChangeCursorOnPointerEnter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Button button;
    public Texture2D Cursor;
    
    private void Start()
    {
        button = GetComponent<Button>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // If a Button on this object is not interactable, both enter and exit leave the cursor
        // unchanged; without a Button the cursor always changes.
        if (button != null && !button.interactable)
        {
            return;
        }
        // A zero hotspot puts the click point at the texture's top-left corner.
        UnityEngine.Cursor.SetCursor(Cursor, Vector3.zero, CursorMode.Auto);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (button != null && !button.interactable)
        {
            return;
        }
        UnityEngine.Cursor.SetCursor(null, Vector3.zero, CursorMode.Auto);
    }

    private void OnDisable()
    {
        // Passing null works because OnPointerExit never reads its event data.
        OnPointerExit(null);
    }
}
