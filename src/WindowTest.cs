/*
 * Every frame, writes InspectWindow's total window count into the text label.
 */
using TMPro;
using UnityEngine;

public class WindowTest : MonoBehaviour
{
    public TMP_Text Text;

    private void Update()
    {
        Text.text = $"Window Count : {InspectWindow.TotalWindowCount}";
    }
}
