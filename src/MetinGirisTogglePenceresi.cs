/*
 * Shows a text-entry dialog with a title, a default text and a toggle. After trimming, the text
 * must be at least 3 characters long; if it is, the callback receives the text and the toggle
 * state. Cancelling destroys the dialog and then runs the optional cancel callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MetinGirisTogglePenceresi : RayBlocker
{
    private UnityAction<string, bool> metinGirildiginde;
    private UnityAction iptalEdildiginde;
    private string varsayilan;
    private bool zorunlu;

    public TMP_Text baslikText;
    public TMP_InputField metinText;
    public TMP_Text toggleText;
    public Button onayButonu;
    public Button iptalButonu;
    public Toggle toggle;

    public void Hazirla(string baslik, string varsayilan, string toggleMetni, UnityAction<string, bool> metinGirildiginde, UnityAction iptalEdildiginde = null, bool zorunlu = false)
    {
        // A mandatory dialog loses its cancel button, and Escape is ignored in Update.
        this.zorunlu = zorunlu;
        if (zorunlu)
        {
            Destroy(iptalButonu.gameObject);
        }

        baslikText.text = baslik;
        metinText.text = varsayilan;
        toggleText.text = toggleMetni;

        this.metinGirildiginde = metinGirildiginde;
        this.iptalEdildiginde = iptalEdildiginde;

        // Focuses the input field so the user can type straight away.
        metinText.Select();
        metinText.ActivateInputField();
    }

    private void Update()
    {
        if (!zorunlu && Input.GetKeyDown(KeyCode.Escape))
        {
            iptalEt();
        }
    }

    public void iptalEt()
    {
        // Unity's Destroy takes effect only after the current frame, so invoking the callback
        // afterwards still works.
        Destroy(gameObject);
        if (iptalEdildiginde != null)
        {
            iptalEdildiginde.Invoke();
        }
    }

    private void metniDuzelt()
    {
        if (metinText.text.Length > 0)
        {
            metinText.text = metinText.text.Trim();
        }
    }

    public void onayla()
    {
        metniDuzelt();

        // The check runs on the trimmed text. For example, "  ab  " becomes "ab", whose length of
        // 2 brings up the warning and keeps the dialog open.
        if (metinText.text.Length >= 3)
        {
            onaylandi();
        }
        else
        {
            Tools.WarningMessage(STR.AtLeast3CharactersRequired, null);
        }
    }

    private void onaylandi()
    {
        Destroy(gameObject);
        // The text is read after Destroy is requested; the field is still intact until the end of
        // the frame.
        metinGirildiginde.Invoke(metinText.text, toggle.isOn);
    }
}
