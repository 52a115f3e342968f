/*
 * Shows a single-use text entry dialog. Hazirla fills in the title, default text and character
 * limit, focuses the input field and wires up Enter, the submit button and the cancel button.
 * Submitting destroys the dialog and passes the entered text to the stored callback. Cancelling,
 * or pressing Escape when the dialog is not mandatory, only destroys it.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;


public class AciklamaGirisPenceresi : RayBlocker
{
    public TMP_Text baslikText;
    public TMP_InputField metinText;

    private UnityEngine.Events.UnityAction<string> metinGirildiginde;

    public Button SubmitButton, CancelButton;

    private bool ciftSatir = false;
    private bool zorunlu;

    /// <summary>
    /// Call once, right after the dialog is created, because every call adds its listeners again.
    /// With zorunlu set, the cancel button is destroyed and Update ignores Escape, so submitting is
    /// the only way to close the dialog.
    /// </summary>
    public void Hazirla(string baslik, string varsayilan, UnityEngine.Events.UnityAction<string> metinGirildiginde, bool zorunlu = false, int karakterSiniri = 235, bool ciftSatir = false)
    {
        this.metinText.characterLimit = karakterSiniri;
        this.ciftSatir = ciftSatir;
        this.zorunlu = zorunlu;
        if (zorunlu)
        {
            Destroy(CancelButton.gameObject);
        }
        this.baslikText.text = baslik;
        this.metinText.text = varsayilan;
        this.metinGirildiginde = metinGirildiginde;

        metinText.Select();
        metinText.ActivateInputField();
        // Enter in the field and the submit button both go through OnSubmit, so either one closes
        // the dialog and fires the callback.
        metinText.onSubmit.AddListener(OnSubmit);
        SubmitButton.onClick.AddListener(() => OnSubmit(metinText.text));
        CancelButton.onClick.AddListener(OnCancel);
    }

    public void OnCancel()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        // Escape closes the dialog unless zorunlu removed the cancel button.
        if (!zorunlu && Input.GetKeyDown(KeyCode.Escape))
        {
            OnCancel();
        }
    }

    private void metniDuzelt()
    {
        if (metinText.text.Length > 0)
        {
            RegexOptions options = RegexOptions.None;
            Regex regex = new Regex("[ ]{2,}", options);
            metinText.text = regex.Replace(metinText.text, " ").Trim(new char[] { ' ' }).Replace("\r", string.Empty);

            if (ciftSatir)
            {
                metinText.text = metinText.text.Replace("\n\n", "\n").Replace("\n", "\n\n");
            }
        }
    }

    public void OnSubmit(string text)
    {
        // Unity's Destroy only takes effect at the end of the frame, so the callback on the next
        // line still runs before the dialog disappears.
        Destroy(gameObject);
        metinGirildiginde(text);
    }
}
