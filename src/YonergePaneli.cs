/*
 * Shows an instruction text panel and toggles it against its show button, so one of the two is
 * active at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class YonergePaneli : MonoBehaviour
{
    public Text metin;
    public GameObject yonergeGosterButonu;

    public void yazdir(string metin)
    {
        this.metin.text = metin;
    }

    public void gosterGizle(bool deger)
    {
        gameObject.SetActive(deger);
        yonergeGosterButonu.SetActive(!deger);
    }
}
