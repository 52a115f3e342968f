/*
 * Shows a fill bar and a message for a fixed number of steps, and destroys itself when the last
 * step is reported. Initialize sets the text, step count and abort button. When asked, it also
 * subscribes to data-server connection events, so the bar switches to a waiting message and a
 * faded red colour while disconnected; OnDisable removes that subscription. Each Guncelle call
 * advances one step, and ClickedAbort destroys the bar and then runs the abort callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public static ProgressBar instance;

    public Text bekleme_metni;
    public Image islem_durumu;
    public Image progressColor;

    public GameObject AbortButton;

    private int processCount;
    private int currentProcess;
    private static Color validColor = new Color(0, 0.086f, 0.78f, 1);
    private static Color invalidColor = new Color(1, 0.0812667f, 0, 0.3019608f);
    /// <summary>
    /// Starts true, so a first "connected" event changes nothing. Only a change of state updates
    /// the text and colour.
    /// </summary>
    private bool lastConditionStatus = true;

    private Action onAbort;
    private bool isValid = false;

    private string defaultText;
    private bool testConnection;

    void OnDisable()
    {
        if (testConnection)
        {
            EventManager.OnDataServerConnectionChanged -= ConnectionStatusChanged;
        }
    }

    /// <summary>
    /// Returns this so a caller can keep the bar after setting it up.
    /// </summary>
    public ProgressBar Initialize(string progressText, int processCount, bool isAbortable, Action onAbort,
        bool testConnection)
    {
        defaultText = progressText;
        this.testConnection = testConnection;
        if (testConnection)
        {
            EventManager.OnDataServerConnectionChanged += ConnectionStatusChanged;
        }

        AbortButton.SetActive(isAbortable);
        this.onAbort = onAbort;

        this.processCount = processCount;
        islem_durumu.fillAmount = 0;
        bekleme_metni.text = progressText;
        transform.SetAsLastSibling();

        return this;
    }

    private void ConnectionStatusChanged(bool isConnected)
    {
        if (testConnection && lastConditionStatus != isConnected)
        {
            bekleme_metni.text = isConnected ? defaultText : STR.WaitingConnection;
            progressColor.color = isConnected ? validColor : invalidColor;
            lastConditionStatus = isConnected;
        }
    }

    public void Guncelle()
    {
        // Unity's overloaded equality makes this true for a destroyed bar, so late calls do
        // nothing.
        if (this == null || gameObject == null)
        {
            return;
        }

        // With processCount 4, calls one to three set the fill to 0.25, 0.5 and 0.75, and the
        // fourth destroys the bar. A count of 0 or 1 destroys it on the first call.
        currentProcess++;
        if (currentProcess < processCount)
        {
            islem_durumu.fillAmount = ((float)currentProcess / processCount);
            GetComponent<RectTransform>().ForceUpdateRectTransforms();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void ClickedAbort()
    {
        Destroy(gameObject);
        onAbort?.Invoke();
    }
}
