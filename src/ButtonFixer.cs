/*
 * Gives a UI element a pressed look by moving all its descendant RectTransforms down by 8 units
 * while a pointer holds it. Start registers pointer down, up, exit and enter handlers on the
 * required EventTrigger and records each child's normal and pressed positions. The handlers share
 * the pressing and inside flags. Children spring back when the pointer leaves during a press and
 * drop again if it returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class ButtonFixer : MonoBehaviour
{
    private const float offset = 8f;
    private List<RectTransform> transforms;
    private List<Vector2> pressedPositions = new List<Vector2>();
    private List<Vector2> normalPositions = new List<Vector2>();
    private Vector2 defaultAnchor;
    private bool pressing;
    private bool inside;
    void Start()
    {
        // GetComponentsInChildren also returns this object's own RectTransform, so it is removed
        // and only descendants get moved.
        transforms = new List<RectTransform>(transform.GetComponentsInChildren<RectTransform>());
        transforms.Remove(this.GetComponent<RectTransform>());
        if (transforms.Count > 0)
        {
            EventTrigger trigger = this.GetComponent<EventTrigger>();

            EventTrigger.Entry entryEnter = new EventTrigger.Entry();
            entryEnter.eventID = EventTriggerType.PointerDown;
            entryEnter.callback.AddListener((eventData) => pressed());
            trigger.triggers.Add(entryEnter);

            entryEnter = new EventTrigger.Entry();
            entryEnter.eventID = EventTriggerType.PointerUp;
            entryEnter.callback.AddListener((eventData) => released());
            trigger.triggers.Add(entryEnter);

            entryEnter = new EventTrigger.Entry();
            entryEnter.eventID = EventTriggerType.PointerExit;
            entryEnter.callback.AddListener((eventData) => exit());
            trigger.triggers.Add(entryEnter);

            entryEnter = new EventTrigger.Entry();
            entryEnter.eventID = EventTriggerType.PointerEnter;
            entryEnter.callback.AddListener((eventData) => enter());
            trigger.triggers.Add(entryEnter);
        }
        else
        {
            // With no descendant RectTransforms the whole GameObject is destroyed, not just this
            // component. Destroy is deferred, so the loop below still runs, over an empty list.
            Destroy(this.gameObject);
        }

        // Positions are recorded once here. Pressing and releasing later always writes back these
        // Start-time values and overwrites any later moves of the children.
        for (int i = 0; i < transforms.Count; i++)
        {
            normalPositions.Add(transforms[i].anchoredPosition);
            // The pressed position is shifted downward on y. For example, (10, 5) becomes (10,
            // -3).
            pressedPositions.Add(transforms[i].anchoredPosition + new Vector2(0f, -offset));
        }
    }

    private void pressed()
    {
        pressing = true;
        for (int i = 0; i < transforms.Count; i++)
        {
            transforms[i].anchoredPosition = pressedPositions[i];
        }
    }

    private void released()
    {
        // Children are restored only if the pointer is still over the element. If it already left,
        // exit has restored them.
        if (inside)
        {
            for (int i = 0; i < transforms.Count; i++)
            {
                transforms[i].anchoredPosition = normalPositions[i];
            }
        }
        pressing = false;
    }

    private void exit()
    {
        inside = false;
        if (pressing)
        {
            for (int i = 0; i < transforms.Count; i++)
            {
                transforms[i].anchoredPosition = normalPositions[i];
            }
        }
    }

    private void enter()
    {
        inside = true;
        if (pressing)
        {
            for (int i = 0; i < transforms.Count; i++)
            {
                transforms[i].anchoredPosition = pressedPositions[i];
            }
        }
    }
}
