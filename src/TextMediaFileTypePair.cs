/*
 * Serializable pairing of a label and a button with a media file type.
 */
using TMPro;
using UnityEngine.UI;

[System.Serializable]
public class TextMediaFileTypePair
{
    public TextMeshProUGUI Text;
    public Button Button;
    public MediaFileType FileType;
}
