/*
 * Holds a help text in mesaj and swaps in the english text at Start unless the init config reports
 * Turkish; SetCustom sets both fields so the swap keeps the custom text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class YardimMesaji : MonoBehaviour
{
    public string mesaj = string.Empty;
    public string english = string.Empty;

    void Start()
    {
        if (!Tools.GetInitConfig().IsTurkish)
            mesaj = english;
    }

    public void SetCustom(string customHelpText)
    {
        english = mesaj = customHelpText;
    }
}
