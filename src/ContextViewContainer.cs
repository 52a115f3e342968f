/*
 * Root of an open context menu. AddRange creates a ContextView per entry and counts and sums the
 * heights of rows that survive. Show then positions the content, or closes the menu when no row
 * survived. MouseStay tracks hovering for ContextContainer's outside-click check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContextViewContainer:MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ContextView ViewPrefab;
    public Transform Content;
    private int count;
    private float height;
    [NonSerialized] public bool MouseStay;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseStay = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseStay = false;
    }

    public void AddRange(List<ContextData> contextContainerContextDatas)
    {
        // Entries flagged Development appear only in the editor and in debug builds.
        bool isDebug = Application.isEditor || Debug.isDebugBuild;

        if (!isDebug)
        {
            contextContainerContextDatas = contextContainerContextDatas.FindAll(it => !it.Development);
        }

        foreach (var contextContainerContextData in contextContainerContextDatas)
        {
            var instance = Instantiate(ViewPrefab, Content, true);
            instance.Set(contextContainerContextData);
            
            // Example: three rows of height 40 with one destroyed give count 2 and height 80,
            // which Show passes to the alignment handler.
            if (!instance.Destroyed)
            {
                count++;
                instance.OnClick.AddListener((() =>
                {
                    // Clicking any row hides the content at once; the menu object stays until
                    // ContextMenu.Hide.
                    Content.gameObject.SetActive(false);
                }));
                instance.gameObject.SetActive(true);
                height += instance.Height;
            }
        }
    }

    public void Show(Vector2 position)
    {
        // With every row filtered or destroyed, the whole menu, including this object, is
        // destroyed instead of shown.
        if (count == 0)
        {
            ContextMenu.Instance.Hide();
            return;
        }

        // Alignment uses the summed row height before the content is activated and moved to the
        // pointer.
        Content.GetComponent<ContextPositionAlignmentHandler>().SetPosition(height);
        
        Content.gameObject.SetActive(true);
        transform.position = position;
    }
}
