/*
 * Shows a text-entry prompt: Hazirla fills in the title, the default text and the callbacks, then
 * focuses the input field. Confirming tidies the spaces, stores the text in the static
 * kayitliMetin, destroys the window and calls the confirm callback. That callback takes no
 * argument, so it reads the result from kayitliMetin. Cancelling, by Escape or iptalEt, destroys
 * the window and calls the optional cancel callback.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// bu GameObject dışarıdan hazirla metoduyla hazırlanır. Hazirla metodu başlık ve varsayılan değeri ve girildiğinde ne olacağını söyler.
public class MultilineGirisPenceresi : MonoBehaviour
{
    private UnityAction metinGirildiginde;
    private UnityAction iptalEdildiginde;
    private string varsayilan;
    private bool zorunlu;
    /// <summary>
    /// Shared by all instances and overwritten on each confirmation, so it only ever holds the
    /// latest confirmed text.
    /// </summary>
    public static string kayitliMetin;
    [SerializeField]
    public TMP_Text baslikText;
    [SerializeField]
    public TMP_InputField metinText;
    [SerializeField]
    public Button onayButonu;
    [SerializeField]
    public Button iptalButonu;

    public void Hazirla(string baslik, string varsayilan, UnityAction metinGirildiginde, bool zorunlu = false, UnityAction iptalEdildiginde = null)
    {
        // A required prompt removes its cancel button, and Escape is ignored in Update.
        this.zorunlu = zorunlu;
        if (zorunlu)
        {
            Destroy(iptalButonu.gameObject);
        }
        this.baslikText.text = baslik;
        this.metinText.text = varsayilan;
        this.metinGirildiginde = metinGirildiginde;
        this.iptalEdildiginde = iptalEdildiginde;
        // Select followed by ActivateInputField puts the caret in the field, so the user can type
        // without clicking first.
        this.metinText.Select();
        this.metinText.ActivateInputField();
    }

    private void Update()
    {
        if (!zorunlu && Input.GetKeyDown(KeyCode.Escape)) iptalEt();
    }

    public void iptalEt()
    {
        // Destroy only takes effect at the end of the frame, so the callback below still runs
        // while the object is alive.
        Destroy(gameObject);
        if (iptalEdildiginde != null)
        {
            iptalEdildiginde();
        }
    }

    private void metniDuzelt()
    {
        if (metinText.text.Length > 0)
        {
            RegexOptions options = 0;
            // Replaces each run of two or more spaces with one space and then trims spaces at both
            // ends, e.g. "  a   b " becomes "a b"; tabs and line breaks are left unchanged.
            Regex regex = new Regex("[ ]{2,}", options);
            metinText.text = regex.Replace(metinText.text, " ").Trim(' ');
        }
    }

    public void onayla()
    {
        metniDuzelt();

        kayitliMetin = metinText.text;

        Destroy(gameObject);

        // Unlike the cancel callback, this one is called without a null check, so Hazirla must be
        // given a non-null one.
        metinGirildiginde();
    }
}
