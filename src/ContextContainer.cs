/*
 * Marks a UI area that opens the shared context menu on right-click. Pointer enter and exit track
 * hovering, and Update shows this object's entries at the mouse when every validator passes. A
 * left click outside the open menu, or losing application focus, hides the menu. Every instance
 * runs these checks each frame, so several may call Hide in one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using NaughtyAttributes;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContextContainer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Default item colors; they match ContextData's field defaults.
    /// </summary>
    public static Color GeneralColor = new Color(0.75f, 0.75f, 0.75f);
    public static Color GeneralDisabledColor = new Color(1f, 1f, 1f, 0.125f);

    [ReorderableList] public List<ContextData> ContextDatas = new List<ContextData>();
    public List<ContextItemValidator> Validator = new List<ContextItemValidator>();
    /// <summary>
    /// When set at runtime, the menu is created under this transform instead of the menu's own
    /// canvas.
    /// </summary>
    [System.NonSerialized]
    public Transform CustomContent = null;
    /// <summary>
    /// Each validator's result is inverted separately, so with this set the menu opens only when
    /// every validator fails.
    /// </summary>
    public bool ReverseValidator;
    private bool entered;

    public void OnPointerEnter(PointerEventData eventData)
    {
        entered = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        entered = false;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            if (entered)
            {
                // An empty Validator list lets the menu open unconditionally.
                foreach (var contextItemValidator in Validator)
                {
                    var aggregatedResult = contextItemValidator.IsValid();

                    if (ReverseValidator)
                    {
                        aggregatedResult = !aggregatedResult;
                    }

                    if (aggregatedResult == false)
                    {
                        // This return ends Update for the frame, so the left-click check below is
                        // skipped when both buttons go down together.
                        return;
                    }
                }
                
                ContextMenu.Instance.Show(this, Input.mousePosition);
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            if (ContextMenu.ActiveContextContainer != null)
            {
                // MouseStay is true while the pointer is over the open menu, so clicks on its own
                // items do not close it here.
                if (!ContextMenu.ActiveContextContainer.MouseStay)
                {
                    ContextMenu.Instance.Hide();
                }
            }
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            ContextMenu.Instance.Hide();
        }
    }
}
