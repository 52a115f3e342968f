// Stand-in for the Unity-Logs-Viewer's Reporter (global namespace): the in-game log window, which ReporterGUI
// draws from OnGUI through OnGUIDraw. The stand-in draws nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void OnGUIDraw()
    {
    }
}
