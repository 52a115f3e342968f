/*
 * Exposes Close so the settings view can be closed through Tools.CloseSettings.
 */
using UnityEngine;

public class PresenterRuntimeSettings : MonoBehaviour
{
    public void Close()
    {
        Tools.CloseSettings();
    }
}
