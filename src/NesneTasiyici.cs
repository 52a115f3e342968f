using TMPro;
using UnityEngine;

public class NesneTasiyici : MonoBehaviour
{
    private ITasinabilirNesne tasinan_nesne;
    private ITasinabilirNesneTutucu nesne_liste_kutusu;
    public RectTransform rectTransform = null;
    private ObjectPool nesne_havuzu;

    public void Hazirla(ITasinabilirNesne tasinacak_nesne, ITasinabilirNesneTutucu nesne_liste_kutusu)
    {
        this.nesne_liste_kutusu = nesne_liste_kutusu;
        tasinan_nesne = tasinacak_nesne;
        nesne_havuzu = FindObjectOfType<ObjectPool>();
        int orijinal_sira = tasinan_nesne.getTransform().GetSiblingIndex();
        transform.SetParent(tasinan_nesne.getTransform().parent, false);
        nesne_havuzu.HavuzaKoy(tasinan_nesne.getTransform());
        transform.SetSiblingIndex(orijinal_sira);
    }

    public void tiklandi_buraya_birak()
    {
        int siraIndex = transform.GetSiblingIndex();
        gameObject.SetActive(false);
        nesne_havuzu.HavuzdanGetir(transform.parent);
        Destroy(gameObject);
        tasinan_nesne.getTransform().SetSiblingIndex(siraIndex);
        nesne_liste_kutusu.bir_nesne_tasindiginda();
    }

    private void FixedUpdate()
    {
        if (nesne_liste_kutusu.yataymi())
        {
            float solSinir = transform.position.x - rectTransform.sizeDelta.x;
            float sagSinir = transform.position.x + rectTransform.sizeDelta.x;

            if (transform.GetSiblingIndex() > 0) solSinir = ((RectTransform)transform.parent.GetChild(transform.GetSiblingIndex() - 1)).position.x;
            if (transform.GetSiblingIndex() < transform.parent.childCount - 1) sagSinir = ((RectTransform)transform.parent.GetChild(transform.GetSiblingIndex() + 1)).position.x;

            if (Input.mousePosition.x < solSinir)
            {
                if (transform.GetSiblingIndex() > 0)
                {
                    transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
                }
            }
            else if (Input.mousePosition.x > sagSinir)
            {
                if (transform.GetSiblingIndex() < transform.parent.childCount)
                {
                    transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
                }
            }
        }
        else
        {
            // Screen y grows upward, so the next sibling, which is lower in the list, gives the
            // lower bound and the previous sibling gives the upper one. This is the mirror of the
            // horizontal case.
            float solSinir = transform.position.y - rectTransform.sizeDelta.y;
            float sagSinir = transform.position.y + rectTransform.sizeDelta.y;
            if (transform.GetSiblingIndex() < transform.parent.childCount - 1) solSinir = ((RectTransform)transform.parent.GetChild(transform.GetSiblingIndex() + 1)).position.y;
            if (transform.GetSiblingIndex() > 0) sagSinir = ((RectTransform)transform.parent.GetChild(transform.GetSiblingIndex() - 1)).position.y;
            if (Input.mousePosition.y > sagSinir)
            {
                if (transform.GetSiblingIndex() > 0)
                {
                    transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
                }
            }
            else if (Input.mousePosition.y < solSinir)
            {
                if (transform.GetSiblingIndex() < transform.parent.childCount)
                {
                    transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
                }
            }
        }
    }
}
