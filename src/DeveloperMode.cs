/*
 * Drives a hidden developer panel. Login and logout buttons follow a login validator, and the
 * admin view appears at start if developer access was already unlocked. SetDeveloperMode counts
 * calls and opens a password prompt on every sixth one: a match unlocks developer access, while an
 * eleventh wrong entry quits the application. The admin view wires the debug button to load a
 * reporter prefab once per run, tracked by a static flag, and labels the mode button from
 * Static.IsDeveloper. SetMode flips the requested privilege and refreshes those labels.
 */
using Single;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Altevel.MetropolisConnect;
using Altevel.MetropolisConnect.Popup;

public class DeveloperMode : MonoBehaviour
{
    [SerializeField] private Button developerModeButton;
    [SerializeField] private TMP_Text developerModeButtonText;
    [SerializeField] private TMP_Text infoText;
    public ContextItemValidator IsLoggedInValidator;
    public Button DebugModeButton;
    public Button LoginButton;
    public Button LogoutButton;
    /// <summary>
    /// Static, so the reporter is created once per application run even if this component is
    /// recreated.
    /// </summary>
    public static bool reporterInstantiated;
    /// <summary>
    /// Counts SetDeveloperMode calls and goes back to zero each time the password prompt opens.
    /// </summary>
    public int i = 0;
    /// <summary>
    /// Counts wrong password entries and is not reset by this class, so failures add up across
    /// prompts until the quit threshold.
    /// </summary>
    public int error = 0;

    private void Start()
    {
        LoginButton.gameObject.SetActive(!IsLoggedInValidator.IsValid());
        LogoutButton.gameObject.SetActive(IsLoggedInValidator.IsValid());
        if (Static.IsPasswordDeveloper)
            InitAdminView();
    }

    public void Exit()
    {
        Tools.ConfirmPromptV1(
            STR.AskUserIfWantsToQuitApplication,
            () => { Application.Quit(); }
        );
    }

    void DebugModeOnclicked()
    {
        if (!reporterInstantiated) {
            Instantiate(Resources.Load<Reporter>("Reporter/ReporterPrefab"));
            reporterInstantiated = true;
            Popup.Pop("Reporter açıldı. Daire çizerek pencereyi getirin.", 3);
            InitAdminView();
        }
        else {
            Popup.Pop("Reporter zaten açık. Daire çizerek pencereyi getirin.", 3);
        }

        Debug.Log("Runtime Debug Path: " + PathOf.DebugFolder);
    }

    public void SetDeveloperMode()
    {
        if (!Static.IsPasswordDeveloper)
        {
            // Example: calls one to five only raise i; the sixth makes it 6, which exceeds 5, so i
            // resets and the prompt opens.
            i++;
            if (i > 5)
            {
                i = 0;
                Tools.ShortTextPrompt("Geliştirici seçeneklerini açmak için şifreyi girin","","",null, str =>
                {
                    if (str.Equals("<developer-password>"))
                    {
                        Static.IsPasswordDeveloper = true;
                        Popup.Pop("Geliştirici seçenekleri bu bilgisayar için açıldı", 3);
                        InitAdminView();
                    }
                    else
                    {
                        error++;

                        if (error > 10)
                        {
                            Application.Quit(0);
                        }
                    }
                });
            }
        }
    }

    public void Login()
    {
        UserInfoView.Instance.UserWantsToLogIn();
    }

    public void Logout()
    {
        UserInfoView.Instance.UserWantsToLogOut();
    }

    public void SetMode()
    {
        Static.WantDeveloperPrivilege = !Static.WantDeveloperPrivilege;
        InitAdminView();
    }

    private void InitAdminView()
    {
        // Listeners are cleared first because InitAdminView can run several times (start, unlock,
        // SetMode, debug click), and each run would otherwise add another handler.
        DebugModeButton.onClick.RemoveAllListeners();
        DebugModeButton.onClick.AddListener(DebugModeOnclicked);
        // Hidden once the reporter exists, since a second click would only show the already-open
        // message.
        DebugModeButton.gameObject.SetActive(!reporterInstantiated);

        developerModeButton.gameObject.SetActive(true);
        developerModeButtonText.gameObject.SetActive(true);
        infoText.gameObject.SetActive(true);

        if (Static.IsDeveloper)
        {
            infoText.text = "Geliştirici üyeliği kullanıyorsunuz.";
            developerModeButtonText.text = "Normal üyeliğe geç";
        }
        else
        {
            infoText.text = "Normal üyelik kullanıyorsunuz.";
            developerModeButtonText.text = "Geliştirici üyeliğe geç";
        }
    }
}
