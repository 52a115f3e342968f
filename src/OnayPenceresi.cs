/*
 * Yes/no confirmation dialog built on RayBlocker. Hazirla sets the message and both callbacks.
 * Enter, keypad Enter or Space confirm, and Escape cancels. Each exit hides the window, runs its
 * callback if one was given, then destroys the window.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
/// bu GameObject dışarıdan hazirla metoduyla hazırlanır. Hazirla metodu onay metnini ve onaylandığında bişeyler yapmalısın dediğimiz method pointerını ve iptal edildiğinde bişeyler yapmalısın dediğimiz method pointerını alır.
public class OnayPenceresi : RayBlocker
{
    private UnityAction onaylandiginda;
    private UnityAction iptalEdildiginde;
    [SerializeField]
    public Text onayMetni;
    [SerializeField]
    public Button onayButonu;
    [SerializeField]
    public Button iptalButonu;

    public void Hazirla(string onayMetni, UnityAction onaylandiginda, UnityAction iptalEdildiginde)
    {
        this.onaylandiginda = onaylandiginda;
        this.iptalEdildiginde = iptalEdildiginde;
        this.onayMetni.text = onayMetni;
    }

    private void Update()
    {
        // The confirm keys are checked first, so if Enter and Escape go down in the same frame,
        // confirming wins.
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
        // Deactivating first stops Update from running again before the end-of-frame Destroy takes
        // effect, so a callback can't fire twice.
        gameObject.SetActive(false);
        if (iptalEdildiginde != null)
        {
            iptalEdildiginde();
        }
        Destroy(gameObject);
    }

    public void onayla()
    {
        gameObject.SetActive(false);
        if (onaylandiginda != null)
        {
            onaylandiginda();
        }
        Destroy(gameObject);
    }
}
