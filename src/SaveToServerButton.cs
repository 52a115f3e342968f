/*
 * Keeps the save and revert buttons in step with Static.ActivePresent.IsChanged. On save-required
 * events it caches the presentation no sooner than nextSaveTime allows. Saving goes to the server,
 * or on standard accounts to a local export after confirmation. Handlers added in Start are
 * removed in OnDestroy.
 */
using UnityEngine;
using Coffee.UIExtensions;
using UnityEngine.UI;
public class SaveToServerButton : MonoBehaviour
{
    [SerializeField] private UIShiny shiny;
    [SerializeField] private Button button;
    [SerializeField] private Button revert;
    [SerializeField] private ImageColorAnimator imageColorAnimator;

    /// <summary>
    /// Earliest Time.time for the next automatic cache save. It starts at 0, so the first
    /// save-required event after the clock advances caches at once. SaveCache pushes it 60 s ahead
    /// and a saved-to-cache event 30 s ahead, and whichever runs last wins.
    /// </summary>
    float nextSaveTime;
    PresentBox ps;
    void Start()
    {
        button.onClick.AddListener(OnSaveToServerClicked);
        revert.onClick.AddListener(OnRevertClicked);
        initView();

        EventManager.OnPresentSaveRequired += OnPresentSaveRequired;
        EventManager.OnPresentSavedToCache += OnPresentSavedToCache;
    }

    private void OnPresentSavedToCache()
    {
        nextSaveTime = Time.time + 30;
    }

    public void OnRevertClicked()
    {
        if (Static.IsStandart)
        {
            Tools.WarningMessage(STR.ThisFeatureIsNotAvailableOnStandardAccount);
            return;
        }
        Tools.ConfirmPromptV1("Sunucuya kaydetmediğiniz tüm değişiklikler geri alınacak, onaylıyor musunuz?",
        () =>
        {
            FileToolbar.Instance.Revert();
        },
        () =>
        {
        }
        );
    }
    private void OnDestroy()
    {
        EventManager.OnPresentSaveRequired -= OnPresentSaveRequired;
        EventManager.OnPresentSavedToCache -= OnPresentSavedToCache;
    }

    private void OnPresentSaveRequired()
    {

        if (Time.time > nextSaveTime)
        {
            SaveCache();
        }
        // The view refreshes on every event, even when caching is skipped.
        initView();
    }
    public void SaveCache()
    {
        nextSaveTime = Time.time + 60;
        FileToolbar.Instance.SaveToCache();
        revert.gameObject.SetActive(true);
    }
    private void initView()
    {
        bool isChanged = Static.ActivePresent.IsChanged;
        shiny.enabled = isChanged;
        button.interactable = isChanged;
        revert.gameObject.SetActive(isChanged);
        imageColorAnimator.enabled = isChanged;
    }
    private void OnSaveToServerClicked()
    {
        if (Static.IsStandart)
        {
            // Standard accounts can only confirm a local save: IsChanged is cleared, and the
            // presentation is cached and exported through a PresentBox.
            Tools.ConfirmPromptV1(STR.ThereIsNoCloudRecordingFeatureInTheStandardLicenseTypeConfirmToSaveToDisk,
                 () =>
                 {
                     Static.ActivePresent.IsChanged = false;
                     Static.ActivePresent.SaveToCache();
                     ps = new PresentBox();
                     ps.PresentData = Static.ActivePresent;
                     ps.ExportPresentation();
                     Altevel.MetropolisConnect.Popup.Popup.Pop(STR.PresentationWasSaved, Altevel.MetropolisConnect.Popup.Popup.SuccessColor, 3.0f);
                     initView();
                 },
                 () =>
                 {

                 });
            return;
        }

        XProgress.Begin(STR.UploadingFiles);
        FileToolbar.Instance.SaveToServer((success) =>
        {
            XProgress.End();
            // On failure IsChanged stays set, so the save button stays interactable for another
            // try.
            if (success)
            {
                Static.ActivePresent.IsChanged = false;
                Static.ActivePresent.SaveToDisk();

                Altevel.MetropolisConnect.Popup.Popup.Pop(STR.Message_SaveToServerSucceed, Altevel.MetropolisConnect.Popup.Popup.SuccessColor, 3.0f);

                initView();
            }
            else
            {
                Tools.WarningMessage(STR.Error_SaveToServerFailed);
            }
        });
    }
}
