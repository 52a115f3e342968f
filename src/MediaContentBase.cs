/*
 * Shows a description in a TextMeshPro label. Null or empty text instead deactivates TextHolder
 * and leaves the label unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class MediaContentBase : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI DescriptionText;

    public GameObject TextHolder;
    public void SetText(string text)
    {
        if (text.IsNullOrEmpty())
        {
            TextHolder.SetActive(false);
            return;
        }
        DescriptionText.text = text;
    }
}
