/*
 * Provides the database page of the settings screen. It adds buttons to delete offline files and
 * to clear the map cache after a confirmation prompt. On non-mobile platforms it also adds a
 * button that toggles data-source visibility.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewDatabaseSettings", menuName = "Settings/Create/DatabaseSettings")]
public class DatabaseSettings : SettingsBehaviour
{
    public override string GetButtonTitle()
    {
        return STR.Database;
    }

    public override string GetTitle()
    {
        return STR.DatabaseSettings;
    }

    public override void OnStart()
    {
        var presentListController = PresentListController.Instance;
        AddButton(STR.DeleteDatabase, presentListController.OnClicked_DeleteOfflineFiles);
        AddButton(STR.ClearMapCache, AskUserIfWantsToDeleteMapCache);
        if (!Static.IsMobile)
            AddButton(Static.IsdataSourceShow ? STR.HideDataSource : STR.ShowDataSource, ShowDataSources);
    }

    private void ShowDataSources()
    {
        // Standard accounts get an upgrade prompt that opens the pricing page; other accounts flip
        // the flag and reload the home screen so it takes effect.
        if (Static.IsStandart)
        {
            Tools.ConfirmPromptV1(STR.ThisIsAProfessionalAccountfeatureWouldYouLikeToUpgradeYourAccount,
                () => { Application.OpenURL("https://www.vendor.example/pricing"); });
        }
        else
        {
            Static.IsdataSourceShow = !Static.IsdataSourceShow;
            Static.LoadHomeScreen();
        }
    }

    private void DeleteCachedMaps()
    {
        MapCacheData.Get().RemoveCaches(true);
        Tools.WarningMessage(STR.MapCacheRemoved);
    }

    private void AskUserIfWantsToDeleteMapCache()
    {
        // The cache is removed only from the confirm callback, so declining the prompt leaves it
        // untouched.
        Tools.ConfirmPromptV1(STR.Confirm_ClearMapCache, DeleteCachedMaps);
    }
}
