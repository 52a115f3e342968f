/*
 * List row for one layer service: Initialize shows the name and summary on two lines and keeps the
 * trimmed URL. Toggling reports that URL to the owning list as selected or closed and shows or
 * hides the checkmark. Initialize must run before any toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class KatmanListeKutusu : MonoBehaviour
{
    public Text metin;
    KatmanListesi katman_listesi;
    string servis_url;
    public Toggle toggle_butonu;
    public GameObject checkmark;

    public KatmanListeKutusu Initialize(KatmanListesi katman_listesi, string servis_adi, string ozet_bilgi, string servis_url)
    {
        this.katman_listesi = katman_listesi;
        this.servis_url = servis_url.Trim();

        metin.text = servis_adi + System.Environment.NewLine + ozet_bilgi;

        return this;
    }

    public void tiklandi_toggle()
    {
        if (toggle_butonu.isOn)
        {
            checkmark.SetActive(true);
            katman_listesi.yeni_katman_secildi(servis_url);
        }
        else
        {
            checkmark.SetActive(false);
            katman_listesi.katman_kapatildi(servis_url);
        }
    }
}
