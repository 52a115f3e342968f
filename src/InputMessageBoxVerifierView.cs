/*
 * Modal text prompt whose submitted value waits for an outside answer. SetContext fills the title
 * and default text and wires the buttons. Submit hides both buttons, shows the loading image,
 * locks the field and raises OnSubmit with the text. The listener then calls Verified to destroy
 * the box, or Denied to restore the controls for another try. Cancel raises OnCancel and destroys
 * the box.
 */
using Single;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect.UnityEvents;

public class InputMessageBoxVerifierView : SingletonBase<InputMessageBoxVerifierView>
{
    [SerializeField] private Text Title;
    [SerializeField] private InputField InputField;
    public Button SubmitButton;
    public Button CancelButton;
    [SerializeField] private Image LoadingImage;

    [SerializeField] private StringUnityEvent OnSubmit = new StringUnityEvent();
    [SerializeField] private UnityEvent OnCancel = new UnityEvent();

    public InputMessageBoxVerifierView SetContext(InputData data)
    {
        Title.text = data.Title;
        InputField.text = data.DefaultInputValue;
        // Select followed by ActivateInputField puts the caret in the field so typing can start at
        // once.
        InputField.Select();
        InputField.ActivateInputField();

        SubmitButton.onClick.AddListener(() =>
        {
            SubmitButton.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(false);
            LoadingImage.gameObject.SetActive(true);
            InputField.interactable = false;
            OnSubmit.Invoke(InputField.text);
        });

        CancelButton.onClick.AddListener(() =>
        {
            OnCancel?.Invoke();
            Destroy(gameObject);
        });

        return this;
    }

    public void Verified()
    {
        Destroy(gameObject);
    }

    public void Denied()
    {
        SubmitButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(true);
        LoadingImage.gameObject.SetActive(false);
        InputField.interactable = true;
    }

    public string GetInputText()
    {
        return InputField.text;
    }
}

[System.Serializable]
public class InputData
{
    public string Title;
    public string DefaultInputValue;
}
