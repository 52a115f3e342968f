using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One text property over either a legacy Text or a TextMeshPro label, so a prefab can use either.
/// </summary>
public class TextWrapper : MonoBehaviour
{
    [SerializeField] private Text Label;
    [SerializeField] private TMP_Text TmpLabel;

    public string text
    {
        get
        {
            FindLabel();
            return TmpLabel != null ? TmpLabel.text : Label.text;
        }
        set
        {
            FindLabel();
            if (TmpLabel != null)
                TmpLabel.text = value;
            else
                Label.text = value;
        }
    }

    /// <summary>
    /// Unset references fall back to a label on the same object.
    /// </summary>
    private void FindLabel()
    {
        if (TmpLabel == null && Label == null)
        {
            TmpLabel = GetComponent<TMP_Text>();
            Label = GetComponent<Text>();
        }
    }
}
