/*
 * Forwards Unity's OnGUI calls to the Reporter component on the same GameObject, which does the
 * drawing.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    private Reporter reporter;

    void Awake()
    {
        this.reporter = this.gameObject.GetComponent<Reporter>();
    }
    void OnGUI()
    {
        this.reporter.OnGUIDraw();
    }
}
