/*
 * Modal text editor where the user types text and picks text and background colors, then passes
 * the result to the callback set through Create. OnEnable resets the pickers to black text on
 * white, wires them to recolor the input preview, and hides the confirm button until text is
 * entered. Confirming or closing destroys the editor object.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BasicTextEditor : RayBlocker
{
    [SerializeField] InspectBigColorPicker InspectBigColorPicker;
    [SerializeField] InspectBigColorPicker BackgroundColorPicker;
    [SerializeField] TMP_InputField TextField;
    [SerializeField] TextMeshProUGUI TextFieldText;
    [SerializeField] Image InputBackground;
    public Button ConfirmButton;

    event Action<BasicTextEditorData> _listener;

	protected override void OnEnable()
	{
		base.OnEnable();
		ConfirmButton.gameObject.SetActive(false);
		InspectBigColorPicker.onValueChanged.Invoke(Color.black);
		BackgroundColorPicker.onValueChanged.Invoke(Color.white);
		BackgroundColorPicker.CurrentColor = Color.white;
		InspectBigColorPicker.CurrentColor = Color.black;
		TextField.onValueChanged.AddListener(OnValueChanged_EventHandler);
		InspectBigColorPicker.onValueChanged.AddListener((Color c) =>
		{
			TextFieldText.color = c;
			TextField.placeholder.color = c;
		});
		BackgroundColorPicker.onValueChanged.AddListener((Color c) => { InputBackground.color = c; });
	}

	void OnValueChanged_EventHandler(string arg0)
	{
		// Null or empty text keeps the confirm button hidden, so confirmation is only offered once
		// some text exists.
		ConfirmButton.gameObject.SetActive(!string.IsNullOrEmpty(arg0));
	}


	public void OnConfirmed_EventHandler()
	{
		_listener?.Invoke(GetData());
		OnClose_EventHandler();
	}

    BasicTextEditorData GetData()
    {
        return new BasicTextEditorData()
        {
            Text = TextField.text, BackgroundColor = BackgroundColorPicker.CurrentColor, TextColor = InspectBigColorPicker.CurrentColor,
        };
    }

    public void OnClose_EventHandler()
	{
		Destroy(gameObject);
	}

    /// <summary>
    /// Replaces any earlier callback rather than adding to it.
    /// </summary>
    public void Create(Action<BasicTextEditorData> OnConfirmed)
    {
        _listener = OnConfirmed;
    }
}
