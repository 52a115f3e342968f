/*
 * A click-blocking overlay tied to a target object. Hazirla stores the callback, the target and
 * the zorunlu flag, and returns the overlay so calls can be chained. Update removes the overlay
 * once the target is destroyed or inactive, or on Escape unless zorunlu is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TiklamaDuvari : MonoBehaviour
{
    public TiklamaDuvari Hazirla(UnityAction tiklandiginda, GameObject hedefNesne, bool zorunlu = false)
    {
        this.zorunlu = zorunlu;
        this.hedefNesne = hedefNesne;
        this.tiklandiginda = tiklandiginda;
        return this;
    }

    private UnityAction tiklandiginda;
    GameObject hedefNesne;
    bool zorunlu = false;
    #region UnityMethods
    void Update()
    {
        //Hedef obje yok olursa kendini yok et
        if (hedefNesne == null || !hedefNesne.activeSelf || (!zorunlu && Input.GetKeyDown(KeyCode.Escape)))
        {
            Destroy(gameObject);
        }
    }
    #endregion

    #region Utilities
    public void tiklandi()
    {
        // Destroy only takes effect at the end of the frame, so the callback below still runs.
        Destroy(gameObject);
        if (tiklandiginda != null)
            tiklandiginda.Invoke();

    }
    #endregion
}
