/*
 * Confirmation dialog with a checkbox. Hazirla sets the message, the toggle label and the toggle's
 * starting state. Enter, keypad Enter or Space confirm, Escape cancels, and each exit hides the
 * window, calls its callback if set, then destroys the window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class OnayTogglePenceresi : MonoBehaviour
{
    private UnityAction<bool> onaylandiginda;
    private UnityAction iptalEdildiginde;
    [SerializeField]
    public Text onayMetni;
    [SerializeField]
    public Button onayButonu;
    [SerializeField]
    public Button iptalButonu;
    [SerializeField]
    public Toggle toggle_butonu;
    [SerializeField]
    public Text toggle_text;

    /// <summary>
    /// onaylandiginda receives the toggle state at the moment of confirmation; iptalEdildiginde may
    /// be null.
    /// </summary>
    public void Hazirla(string onay_metni, string toggle_metni, bool toggle_varsayilan, UnityAction<bool> onaylandiginda, UnityAction iptalEdildiginde)
    {
        this.onaylandiginda = onaylandiginda;
        this.iptalEdildiginde = iptalEdildiginde;

        this.onayMetni.text = onay_metni;
        this.toggle_text.text = toggle_metni;
        toggle_butonu.isOn = toggle_varsayilan;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space))
        {
            onayla();
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            iptalEt();
        }
    }

    public void iptalEt()
    {
        gameObject.SetActive(false);
        if (iptalEdildiginde != null)
        {
            iptalEdildiginde();
        }
        Destroy(gameObject);
    }

    public void onayla()
    {
        // Hidden before the callback runs, so Update can't confirm or cancel a second time before
        // the deferred Destroy.
        gameObject.SetActive(false);
        if (onaylandiginda != null)
        {
            // Reads isOn at confirm time, so the user's change wins over the default: with a
            // default of false and the box ticked, the callback receives true.
            onaylandiginda(toggle_butonu.isOn);
        }
        Destroy(gameObject);
    }
}
