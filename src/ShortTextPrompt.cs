/*
 * Modal prompt for a short text, with a default value, a character limit, a minimum length and a
 * list of forbidden values. Enter confirms, and Escape cancels unless the prompt is mandatory.
 * Confirming trims the text and checks it; on success it destroys the prompt and passes the text
 * to the callback. A failed check opens a warning, locks the input and ignores keys until the
 * warning closes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShortTextPrompt : RayBlocker
{
    private UnityAction<string> metinGirildiginde;
    private UnityAction iptalEdildiginde;
    private string varsayilan;
    private bool zorunlu;

    public Text baslikText;
    public InputField metinText;
    public Button onayButonu;
    public Button iptalButonu;
    public List<string> yasakliListe;
    private string cakismaMesaji;

    int minimum_karakter;

    public void Hazirla(string baslik, string varsayilan, string cakismaMesaji, List<string> yasakliListe, UnityAction<string> metinGirildiginde, UnityAction iptalEdildiginde, bool zorunlu, int karakterSiniri, int minimum_karakter)
    {
        // A mandatory prompt loses its cancel button, and Escape is ignored in Update.
        this.zorunlu = zorunlu;
        if (zorunlu)
        {
            Destroy(iptalButonu.gameObject);
        }
        this.minimum_karakter = minimum_karakter;
        metinText.characterLimit = karakterSiniri;
        this.varsayilan = varsayilan;
        baslikText.text = baslik;
        metinText.text = varsayilan;
        this.cakismaMesaji = cakismaMesaji;
        // Forbidden values are lowercased, and the text is lowercased before lookup, so "Home"
        // matches "home". A null list leaves the Inspector's list unchanged.
        if (yasakliListe != null)
        {
            this.yasakliListe = yasakliListe.ConvertAll(it => it.ToLower());
        }

        this.metinGirildiginde = metinGirildiginde;
        this.iptalEdildiginde = iptalEdildiginde;
        metinText.Select();
        metinText.ActivateInputField();
    }

    UyariPenceresi uyariPenceresi;
    void Update()
    {
        // While a warning is open, keys are ignored so Enter cannot submit again.
        if (uyariPenceresi == null)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                onayla();
                return;
            }
            if (!zorunlu && Input.GetKeyDown(KeyCode.Escape))
            {
                iptalEt();
                return;
            }
        }
    }

    public void iptalEt()
    {
        Destroy(gameObject);
        iptalEdildiginde?.Invoke();
    }

    void metniDuzelt()
    {
        if (metinText.text.Length > 0)
        {
            metinText.text = metinText.text.Trim();
        }
    }

    public void uyariPenceresiKapatildiginda()
    {
        uyariPenceresi = null;
        metinText.interactable = true;
        metinText.Select();
        StartCoroutine(lateSelect());
    }

    /// <summary>
    /// After one fixed step the caret is placed at the end of the text, with nothing selected.
    /// </summary>
    IEnumerator lateSelect()
    {
        yield return new WaitForFixedUpdate();
        metinText.selectionAnchorPosition = metinText.text.Length;
        metinText.selectionFocusPosition = metinText.text.Length;
    }

    public bool degerUygunmu()
    {
        if (yasakliListe.Contains(metinText.text.ToLower()))
        {
            uyariPenceresi = Tools.WarningMessage(cakismaMesaji, uyariPenceresiKapatildiginda);
            metinText.interactable = false;
            return false;
        }
        else
        {
            // Length is checked after trimming, so with a minimum of 3, "  ab " becomes "ab" and
            // fails.
            if (metinText.text.Length < minimum_karakter)
            {
                uyariPenceresi = Tools.WarningMessage(string.Format(STR.Required_AtLeastXCharacters, minimum_karakter), uyariPenceresiKapatildiginda);
                metinText.interactable = false;
                return false;
            }
            return true;
        }
    }

    public void onayla()
    {
        metniDuzelt();
        if (degerUygunmu())
        {
            // Destroy takes effect at the end of the frame, so the callback can still read the
            // field's text.
            Destroy(this.gameObject);
            metinGirildiginde?.Invoke(metinText.text);
        }
    }
}
