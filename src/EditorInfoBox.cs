using UnityEngine;

/// <summary>
/// A hint shown once, when the first scene of a presentation is created; closing it keeps it closed
/// for good.
/// </summary>
public class EditorInfoBox : MonoBehaviour
{
    private const string PREF_KEY_SHOWN = "EditorInfoBoxShown";

    public void InfoCheck()
    {
        bool shown = PlayerPrefs.GetInt(PREF_KEY_SHOWN, 0) == 1;
        gameObject.SetActive(!shown);
    }

    public void OnClicked_Close()
    {
        PlayerPrefs.SetInt(PREF_KEY_SHOWN, 1);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
    }
}
