/*
 * Builds one context-menu row from a ContextData. It shows the Turkish or English label per the
 * init config, the icon and the validated color, sets the button state, and wires the click to the
 * data's event and then OnClick.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContextView : MonoBehaviour
{
    public float Height;
    public Image Icon;
    public TextMeshProUGUI Text;
    public Image Background;
    public UnityEvent OnClick = new UnityEvent();
    [SerializeField]
    private Button button;
    [System.NonSerialized]
    public bool Destroyed;

    public void Set(ContextData data)
    {
        // Without a sprite the icon is hidden rather than left showing the prefab's image.
        if (data.Sprite == null)
        {
            Icon.enabled = false;
        }
        else
        {
            Icon.sprite = data.Sprite;
        }
        
        Text.text = (Tools.GetInitConfig().IsTurkish ? data.Text : data.EnText);
        Icon.color = data.ValidatedColor;
        Text.color = data.ValidatedColor;

        if (data.Validators != null)
        {
            if (data.DestroyIfNotValid)
            {
                if (!data.IsValid())
                {
                    // Destroy takes effect at frame end, so Destroyed tells the caller at once
                    // that this row was dropped; the return also skips the click listener.
                    Destroyed = true;
                    Destroy(gameObject);
                    return;
                }
                
            }

            // Invalid entries stay visible in the disabled color but cannot be clicked.
            button.interactable = data.IsValid();
        }
        
        this.button.onClick.AddListener(() =>
        {
            // The data's event runs before OnClick, which the container uses to hide the menu
            // content.
            data.OnClicked?.Invoke();
            OnClick.Invoke();
        });
    }
}
