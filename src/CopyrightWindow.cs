using TMPro;
using UnityEngine;

public class CopyrightWindow : MonoBehaviour
{
    public TMP_Text CopyrightText;

    private void Start()
    {
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
        EventManager.OnSceneMapTypeChanged += OnSceneChanged_EventHandler;

        OnMapTypeChanged_EventHandler();
    }

    private void OnMapTypeChanged_EventHandler()
    {
        // Update Copyright text
        var t = MapsConfig.GetSceneTileProvider();
        if(t != null)
        {
            CopyrightText.text = t.CopyrightNote;
        }
    }

    private void OnSceneChanged_EventHandler()
    {
        OnMapTypeChanged_EventHandler();
    }

    private void OnDestroy()
    {
        // Both events share one handler, so both must be removed here to stop calls into a
        // destroyed component.
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
        EventManager.OnSceneMapTypeChanged -= OnSceneChanged_EventHandler;
    }
}
