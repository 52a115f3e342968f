/*
 * Pairs a title with a TMP input field. Set fills in the title, placeholder and content type, and
 * OnInputChanged adds a value listener. The text can be read back, or replaced without notifying
 * those listeners.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

public class IN_TextWithInput : SettingInput
{
    [SerializeField]
    private TMP_InputField InputField;

    [SerializeField]
    private TextMeshProUGUI TitleText;
    [SerializeField]
    private TextMeshProUGUI PlaceHolder;
   

    public IN_TextWithInput Set(string text, string inputPlaceHolder, TMP_InputField.ContentType contentType)
    {
        TitleText.text = text;
        PlaceHolder.text = inputPlaceHolder;
        InputField.contentType = contentType;
        
        return this;
    }

    public IN_TextWithInput OnInputChanged(UnityAction<string> action)
    {
        InputField.onValueChanged.AddListener(action);

        return this;
    }

    public string GetInputText()
    {
        return InputField.text;
    }

    public void SetInputTextWithoutNotify(string input)
    {
        // Lets a stored value be loaded without triggering the handlers added by OnInputChanged.
        InputField.SetTextWithoutNotify(input);
    }
}
