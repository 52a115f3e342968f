/*
 * Shows a waiting message and runs one action a quarter second after Start. It waits another
 * quarter second, then deactivates and destroys itself. Baslat must set the action before Start,
 * because islem is invoked without a null check.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BeklemeEkrani : MonoBehaviour
{
    public Text bekleme_metni;

    private UnityAction islem;

    public void Baslat(string islem_metni, UnityAction islem)
    {
        // Null or empty text leaves the label's existing text in place.
        if (!string.IsNullOrEmpty(islem_metni))
        {
            bekleme_metni.text = islem_metni;
        }

        this.islem = islem;
    }

    private void Start()
    {
        StartCoroutine(islem_baslat());
    }

    IEnumerator islem_baslat()
    {
        yield return new WaitForSeconds(.25f);

        islem.Invoke();

        yield return new WaitForSeconds(.25f);

        Kapat();
    }

    public void Kapat()
    {
        gameObject.SetActive(false);

        Destroy(gameObject);
    }
}
