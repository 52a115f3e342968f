/*
 * Lets the user change a numeric input by dragging horizontally over it. Begin drag reads the
 * field's value and the pointer's x position. Each drag event then sets the text to that value
 * plus a tenth of the horizontal distance, as an integer for integer fields and with one decimal
 * otherwise. During the drag, camera dragging and the last inspector window's LeanDrag are
 * disabled, and a custom cursor stays until the pointer is both up and outside.
 */
using System.Globalization;
using Lean.Gui;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class NumberTextDragHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDragHandler,
    IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
{
    private float currentValue;
    /// <summary>
    /// drag means the pointer is down on this field, and entered means it is over it. Together they
    /// decide when the cursor resets.
    /// </summary>
    private bool drag;
    private bool entered;
    private float initialInputValue;
    private float initialMouseX;
    public TMP_InputField InputField;
    public Texture2D OnCursor;
    /// <summary>
    /// LeanDrag of the inspector window found in Start; it may stay null.
    /// </summary>
    private LeanDrag windowDragHandler;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!CanWork()) return;
        // Invariant culture matches how the field text is written; a typed comma is read as the
        // decimal separator, as NumberInputView reads it. Text that is not a number counts as 0.
        if (!float.TryParse(InputField.text.Replace(",", "."), NumberStyles.AllowLeadingSign | NumberStyles.Float,
            CultureInfo.InvariantCulture, out initialInputValue))
            initialInputValue = 0f;
        currentValue = initialInputValue;
        initialMouseX = eventData.position.x;

        // Re-enabled in OnEndDrag, which skips the interactable check so the camera is always
        // restored.
        EditorCamera.CameraDraggable = false;
    }

    private bool CanWork()
    {
        return InputField.interactable;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!CanWork()) return;
        // Ten pixels per unit: starting at 5, moving the pointer 30 px right gives 8, and 25 px
        // left gives 2.5.
        currentValue = initialInputValue + (eventData.position.x - initialMouseX) / 10f;
        // The int cast truncates toward zero, so 2.9 shows as 2 and -0.7 as 0.
        if (InputField.contentType == TMP_InputField.ContentType.IntegerNumber)
            InputField.text = ((int) currentValue).ToString(CultureInfo.InvariantCulture);
        else
        {
            // One optional decimal: 2.5 shows as "2.5" and 8.0 as "8".
            var currentValueString = currentValue.ToString("0.#", CultureInfo.InvariantCulture);
            InputField.text = currentValueString;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EditorCamera.CameraDraggable = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!CanWork()) return;
        drag = true;
        if (windowDragHandler != null)
        {
            // Keeps the window from moving while the value is being dragged.
            windowDragHandler.enabled = false;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!CanWork()) return;
        entered = true;
        SetCursor(OnCursor);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!CanWork()) return;
        entered = false;
        // During a drag, the cursor stays until OnPointerUp.
        if (!drag) SetCursor(null);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!CanWork()) return;
        if (windowDragHandler != null)
        {
            windowDragHandler.enabled = true;
        }
        drag = false;
        if (!entered) SetCursor(null);
    }

    private void Start()
    {
        // Takes the LeanDrag from the inspector's last window, if there is one.
        var lastWindow = RuntimeInspectEditor.Instance.GetLastWindow();
        if (lastWindow != null)
        {
            windowDragHandler = lastWindow.GetComponent<LeanDrag>();
        }
    }

    private void OnDestroy()
    {
        SetCursor(null);
    }

    private void SetCursor(Texture2D onCursor)
    {
        if (onCursor != null)
        {
            // Places the cursor hotspot at the texture's center.
            Cursor.SetCursor(onCursor, new Vector2(onCursor.width * 0.5f, onCursor.height * 0.5f), CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
}
