/*
 * Holds at most one parked transform: HavuzaKoy hides it and moves it under the pool, and
 * HavuzdanGetir moves that same transform under a target, reactivates it and returns it.
 */
using UnityEngine;
public class ObjectPool : MonoBehaviour
{
    Transform havuzdakiTransform;

    public void HavuzaKoy(Transform gelenTransform)
    {
        // A second HavuzaKoy replaces the reference, so only the latest transform can be fetched
        // back.
        havuzdakiTransform = gelenTransform;
        gelenTransform.gameObject.SetActive(false);
        gelenTransform.SetParent(transform, false);
    }

    public Transform HavuzdanGetir(Transform hedefTransform)
    {
        havuzdakiTransform.SetParent(hedefTransform, false);
        havuzdakiTransform.gameObject.SetActive(true);
        return havuzdakiTransform;
    }
}
