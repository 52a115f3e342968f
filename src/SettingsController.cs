/*
 * Opens the settings UI inside SettingsContainer when Show is called.
 */
using Lean.Gui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    public Transform SettingsContainer;

    public void Show()
    {
        Tools.ShowSettings(SettingsContainer);
    }
}
