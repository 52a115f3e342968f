/*
 * Shows the active scene's description in a footer panel each time the camera stops moving, and
 * hides the panel on every scene change. Handlers are added in OnEnable and removed in OnDisable,
 * so a disabled object receives neither event.
 */
using Lean.Gui;
using TMPro;
using UnityEngine;

public class SunumBaslikAciklama : MonoBehaviour {
    public TextMeshProUGUI text_aciklama;
    public GameObject DeactiveIfBaslikNull;
    public LeanToggle LeanAnimation;

    private void OnEnable() {
        EventManager.OnCameraMovementStop += OnCameraStop;
        EventManager.OnSceneChanged += OnSceneChanged;
    }

    private void OnDisable() {
        EventManager.OnCameraMovementStop -= OnCameraStop;
        EventManager.OnSceneChanged -= OnSceneChanged;
    }

    private void OnSceneChanged() {
        LeanAnimation.TurnOff();
    }

    private void Start() {
        DeactiveIfBaslikNull.GetComponent<UnityEngine.UI.Image>().color = UserSettings.GetColor("ColorFooterBackground");
        UnityEngine.UI.Image back = DeactiveIfBaslikNull.GetComponent<UnityEngine.UI.Image>();
        // The footer colour comes from UserSettings, but its alpha is always forced to 0.9.
        back.color = new Color(back.color.r, back.color.g, back.color.b, 0.9f);

        text_aciklama.color = UserSettings.GetColor("ColorFooterText");
    }
    private void OnCameraStop() {
        if (SceneListView.ActiveScene != null && !string.IsNullOrEmpty(SceneListView.ActiveScene.Description)) {
            // The description is upper-cased with ToUpperLocal and trimmed; a null or empty
            // description turns the panel off instead.
            text_aciklama.text = SceneListView.ActiveScene.Description.ToUpperLocal().Trim();
            LeanAnimation.TurnOn();
        }
        else {
            LeanAnimation.TurnOff();
        }
    }
}
