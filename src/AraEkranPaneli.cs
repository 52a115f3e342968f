/*
 * Runs a small text-editing panel. Hazirla sets the starting text and two callbacks, and the
 * slider drives the font size between 20 and 100. Confirming copies the text and size into static
 * fields and then calls the confirm callback, so that callback can read them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AraEkranPaneli : MonoBehaviour
{
    public InputField inputField;
    public Text metin;
    public Slider slider;

    private int minimum = 20;
    private int maximum = 100;

    private UnityAction metinGirildiginde;
    private UnityAction iptalEdildiginde;
    public static string kayitliMetin;
    public static int kayitliBoyut;

    public void Hazirla(string varsayilan, UnityAction metinGirildiginde, UnityAction iptalEdildiginde)
    {
        this.metinGirildiginde = metinGirildiginde;
        this.iptalEdildiginde = iptalEdildiginde;

        metin.text = varsayilan;
    }

    void Start()
    {
        // Maps font size back to the slider's 0..1 range; e.g. size 60 gives 0.5, matching the
        // slider's 20..100 range.
        slider.value = Mathf.InverseLerp(minimum, maximum, metin.fontSize);    
    }

    public void sliderValueChanged()
    {
        // The slider's 0..1 value maps linearly onto 20..100 and is rounded. For example, 0.25
        // gives 20 + 0.25 * 80 = 40.
        metin.fontSize = Mathf.RoundToInt(Mathf.Lerp(minimum, maximum, slider.value));
    }

    public void tiklandi_onayla()
    {
        // Both statics are written before the callback runs, so the callback sees the confirmed
        // text and size in kayitliMetin and kayitliBoyut.
        kayitliBoyut = metin.fontSize;
        kayitliMetin = metin.text;

        metinGirildiginde?.Invoke();
    }

    public void tiklandi_iptal() { iptalEdildiginde?.Invoke(); }
}
