/*
 * Layer picker: on Start it downloads a service catalogue as XML, waiting for the download to
 * finish, and creates one row per tucbsServis element. Selected URLs are kept in a static list
 * shared by all instances. Rows call yeni_katman_secildi and katman_kapatildi as their toggles
 * change. The disable-all button turns every row's toggle off. Update maps mouse-wheel movement
 * onto the scrollbar.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class KatmanListesi : MonoBehaviour
{
    /// <summary>
    /// Static, so selections outlive this object; each URL is held at most once because of the
    /// Contains check before adding.
    /// </summary>
    public static List<string> aktif_katmanlar = new List<string>();

    public Transform liste_transform;
    public KatmanListeKutusu prefab_liste_kutusu;
    public Scrollbar kaydirma_cubugu;
    private XmlDocument xmlDoc;

    List<KatmanListeKutusu> katman_liste_kutulari = new List<KatmanListeKutusu>();

    void Start()
    {
        load_xml();
    }

    void Update()
    {
        update_KaydirmaCubugu();
    }

    public void load_xml()
    {
        string url = "https://tucbs-public-api.csb.gov.tr/cografiveriservishavuzu";

        string xmlData;
        using (var webClient = new System.Net.WebClient())
        {
            xmlData = webClient.DownloadString(url);
        }

        xmlDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlData);

        foreach (XmlNode xmlNode in xmlDoc.GetElementsByTagName("tucbsServis"))
        {
            // The element indexer returns null for a missing child, so a service lacking any of
            // these three elements makes InnerText throw.
            var servis_adi = xmlNode["servisAdi"].InnerText;
            var ozet_bilgi = xmlNode["ozetBilgi"].InnerText;
            var servis_url = xmlNode["servisUrl"].InnerText;
            KatmanListeKutusu liste_kutusu = Instantiate(prefab_liste_kutusu, liste_transform).Initialize(this, servis_adi, ozet_bilgi, servis_url);

            katman_liste_kutulari.Add(liste_kutusu);
        }
    }
    public void tiklandi_tamam()
    {
        this.gameObject.SetActive(false);
    }

    public void tiklandi_tumunu_devre_disi_birak()
    {
        foreach (var item in katman_liste_kutulari)
        {
            item.toggle_butonu.isOn = false;
        }
    }

    public void yeni_katman_secildi(string yeni_katman)
    {
        if (!aktif_katmanlar.Contains(yeni_katman))
        {
            aktif_katmanlar.Add(yeni_katman);
        }
    }
    public void katman_kapatildi(string kapatilan_katman)
    {
        aktif_katmanlar.Remove(kapatilan_katman);
    }

    public void update_KaydirmaCubugu()
    {
        if (Input.mouseScrollDelta != Vector2.zero)
        {
            // Each wheel step moves the scrollbar by a tenth of its range; Scrollbar keeps the
            // value within 0–1.
            kaydirma_cubugu.value += Input.mouseScrollDelta.y * 0.1f;
        }
    }

}
