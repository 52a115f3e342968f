/*
 * Shows on its button and in the toolbar title whether the active presentation has unsaved
 * changes. When PresentSaveRequired becomes true, whether seen in Update or signalled by the
 * OnPresentSaveRequired event, the button turns interactable, cyan and shiny, and the title gets a
 * "*". A click or Ctrl+S returns it to the gray, disabled, plain-title look.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SavePresentationButton : MonoBehaviour
{
    private Button PresentationSaveButton;
    private Coffee.UIExtensions.UIShiny UIShiny;


    public static bool PresentSaveRequired => Static.ActivePresent != null && Static.ActivePresent.IsChanged;

    private void Awake()
    {
        PresentationSaveButton = GetComponent<Button>();
        UIShiny = GetComponent<Coffee.UIExtensions.UIShiny>();
        PresentationSaveButton.interactable = false;

        EventManager.OnPresentSaveRequired += OnPresentSaveRequired_EventHandler;
        PresentationSaveButton.onClick.AddListener(OnPresentationSaveClick_EventHandler);
    }

    private bool lastPresentSaveRequired;

    private void Update()
    {
        if (PresentSaveRequired)
        {
            // Ctrl+S invokes onClick, so it runs every listener on the button, just as a mouse
            // click would.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.S))
                ActButtonPress();

        }

        // Only a change to true reacts here; the clean look comes back only through the click
        // handler.
        if (lastPresentSaveRequired != PresentSaveRequired)
        {
            lastPresentSaveRequired = PresentSaveRequired;
            if(PresentSaveRequired)
                OnPresentSaveRequired_EventHandler();
        }
    }

    private void Start()
    {
        // Start applies the clean look first, then the changed look if unsaved changes already
        // exist.
        OnPresentationSaveClick_EventHandler();
        if(PresentSaveRequired)
            OnPresentSaveRequired_EventHandler();
    }
    public void ActButtonPress()
    {
        PresentationSaveButton.onClick.Invoke();
    }
    public void OnPresentationSaveClick_EventHandler()
    {
        FileToolbar.Instance.SetTitle(Static.ActivePresent.Name);
        PresentationSaveButton.interactable = false;
        UIShiny.enabled = false;

        PresentationSaveButton.targetGraphic.DOColor(Color.gray, 0.3f);
    }

    public void OnPresentSaveRequired_EventHandler()
    {
        FileToolbar.Instance.SetTitle(Static.ActivePresent.Name + "*");
        PresentationSaveButton.interactable = true;
        UIShiny.enabled = true;

        PresentationSaveButton.targetGraphic.DOColor(Color.cyan, 0.3f);
    }

    private void OnDestroy()
    {
        EventManager.OnPresentSaveRequired -= OnPresentSaveRequired_EventHandler;
    }
}
