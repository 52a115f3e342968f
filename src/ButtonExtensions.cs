/*
 * Registers the action as a click listener on the Button's onClick event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public static class ButtonExtensions
{
    public static void OnClick(this Button button, UnityAction action)
    {
        button.onClick.AddListener(action);
    }
}
