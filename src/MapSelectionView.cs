/*
 * One entry in the map type picker, holding a tile provider given through SetProvider, whose name
 * and preview SetViews then shows. IsMouseStay is static, so it reflects whichever entry the
 * pointer last entered or left, and the manager reads it to ignore clicks on entries.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapSelectionView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image PreviewImage;
    public TMP_Text Text;

    [SerializeField] private GameObject NameTextParent;

    public Toggle Toggle;

    public static bool IsMouseStay;

    public GameObject SelectionObject;

    private TileProviderBase provider;

    public void SetProvider(TileProviderBase providerBase)
    {
        provider = providerBase;
    }

    public TileProviderBase GetProvider()
    {
        return provider;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsMouseStay = true;
        NameTextParent.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsMouseStay = false;
        NameTextParent.gameObject.SetActive(false);
    }

    public void SetDefault()
    {
        // The default is applied only when the presentation is editable.
        if (!Static.ActivePresent.TryToEdit)
            return;
        MapSelectionManager.Instance.SetDefault(this);
    }

    public void SetViews()
    {
        Text.text = provider.Name;
        PreviewImage.sprite = provider.Preview;
    }
}
