/*
 * Drives the Login scene's jobs, the Home screen's settings and help, and the developer options,
 * through Player: clicks, keys, typing and frame pumping. Each test starts with a fresh temporary
 * data folder and reset program statics, and Dispose stops any server and resets both again.
 * StartLogin points the licence address at a ServerApp or an unreachable one, adds the wiring the
 * built Login scene lacks, then loads scene 0; ShowFields then passes the licence check.
 * Home-scene jobs arrive through GoOffline from the Login scene, or through OpenHomeWith, which
 * builds a Home scene holding only what the test touches. Prefab builds components inactive and
 * registers them as resources, and popups are found by their text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DataServer;
using Coffee.UIExtensions;
using Lean.Gui;
using Altevel.MetropolisConnect.Popup;
using MetropolisConnect.NewLicenseSystem;
using Servers;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Start.StartScenes;

/// <summary>
/// The Login scene's jobs short of a successful login (the licence stand-in refuses every login): the licence-server
/// check, the login attempt's input checks and e-mail history, offline play, the e-mail history list, password
/// visibility, exit and web pages, the UI language; then the settings panel, help and developer options.
/// </summary>
public class LoginAndSettingsJobsTests : IDisposable
{
    /// <summary>
    /// Per-instance temporary folder that also holds the PlayerPrefs.json file written on save.
    /// </summary>
    private readonly string dataFolder;
    /// <summary>
    /// Null until StartServer runs; a test may stop it early and set it back to null, which the ?.
    /// in Dispose allows.
    /// </summary>
    private ServerApp server;

    public LoginAndSettingsJobsTests()
    {
        dataFolder = Directory.CreateTempSubdirectory("metropolis-login-").FullName;
        Player.Reset(dataFolder);
        // A fresh process starts with these program statics unset.
        PathOf.Initialize();
        // Runs here as well as in Dispose, so each test starts from the same values whatever ran
        // before it in this process.
        ResetStatics();
    }

    public void Dispose()
    {
        server?.Stop();
        // These jobs set statics that other tests' jobs read unset.
        ResetStatics();
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        Directory.Delete(dataFolder, true);
    }

    private static void ResetStatics()
    {
        // languageValue is private and static, so it is reached by reflection and set back to -1;
        // if the field is not found, GetField returns null and SetValue throws.
        typeof(InitConfig).GetField("languageValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        LoginController.AskForLogin = false;
        FileWizard.IsLoggedIn = false;
        DeveloperMode.reporterInstantiated = false;
        // Empty strings rather than null for the shown user's name and foundation.
        UserInfoView.ActiveUser = new UserInfo { Name = string.Empty, Foundation = string.Empty };
        Static.ActivePresent = null;
        Static.IsdataSourceShow = false;
        LicenseServer.LicenseServerController.URL_Parameter_UserMail = string.Empty;
    }

    // ---- Login scene ----

    [Fact]
    public void EnterChecksLicenceServerThenShowsFieldsWithLastEmail()
    {
        // A remembered e-mail, written before the scene loads, so it shows up in the field once
        // the fields appear.
        PlayerPrefs.SetString(STR.PREF_KEY_LAST_MAIL, "son@example.com");
        LoginCanvas login = StartLogin(StartServer());
        // The input fields stay hidden until the licence check has passed.
        Assert.False(login.InputFieldsTransform.activeSelf);

        // Return starts the licence check just as the login button does.
        Player.PressKey(KeyCode.Return);
        Assert.True(Player.RunUntil(() => login.InputFieldsTransform.activeSelf));

        // The stand-in reports no update: no version warning, nothing opened, no quit.
        Assert.Equal("son@example.com", login.emailInput.text);
        Assert.False(login.Loading.activeSelf);
        Assert.Null(UnityEngine.Object.FindObjectOfType<VersionWarning>());
        Assert.Empty(Player.OpenedUrls);
        Assert.False(Player.QuitRequested);
    }

    [Fact]
    public void UnreachableLicenceServerOffersRetryThatShowsFieldsOnceServerAnswers()
    {
        // An address on port 1, where no server is expected, so the licence check fails and the
        // retry prompt appears.
        LoginCanvas login = StartLogin("http://127.0.0.1:1");
        Player.Click(StartScenes.LoginButton.gameObject);
        OnayPenceresi retry = WaitForPrompt(STR.Confirm_TryAgain_ConnectLicenseServer);
        Assert.False(login.Loading.activeSelf);
        Assert.False(login.InputFieldsTransform.activeSelf);

        // The retry reads LicenseWAN again, so pointing it at a running server before confirming
        // lets the second check succeed.
        Tools.GetInitConfig().LicenseWAN = StartServer();
        Player.Click(retry.onayButonu.gameObject);
        Assert.True(Player.RunUntil(() => login.InputFieldsTransform.activeSelf));
    }

    [Fact]
    public void LoginAttemptsRotateEmailHistoryAndRefusalOpensAccountPageForLastEmail()
    {
        string url = StartServer();
        LoginCanvas login = ShowFields(StartLogin(url));

        // Each attempt is refused; the first three are dismissed, the last (the same e-mail again) is confirmed.
        string[] mails = { "a@example.com", " b@example.com ", "c@example.com", "c@example.com" };
        for (int i = 0; i < mails.Length; i++)
        {
            Player.TypeInto(login.emailInput.gameObject, mails[i]);
            Player.TypeInto(login.passwordInput.gameObject, "parola");
            Player.Click(StartScenes.LoginButton.gameObject);
            OnayPenceresi refusal = WaitForPrompt(STR.Confirm_AccountPage_AcquireLicense);
            // The last refusal is confirmed with onayButonu, which opens the account page; the
            // first three are closed with iptalButonu, which opens nothing.
            Player.Click((i == mails.Length - 1 ? refusal.onayButonu : refusal.iptalButonu).gameObject);
            // Two frames let the closed prompt go away before the next attempt.
            Player.RunFrames(2);
        }

        Assert.Equal(new[] { "c@example.com", "b@example.com", "a@example.com" },
            new[] { "last_mail", "last_mail1", "last_mail2" }.Select(key => PlayerPrefs.GetString(key)));
        // Only the confirmed refusal opened a page, carrying the e-mail of that attempt.
        Assert.Equal(new[] { url + "/login-user?mail=c@example.com" }, Player.OpenedUrls);
        Assert.False(FileWizard.IsLoggedIn);
    }

    [Fact]
    public void LoginWithoutEmailOrPasswordWarnsAndSelectsTheField_LostLicenceServerJustStopsWaiting()
    {
        LoginCanvas login = ShowFields(StartLogin(StartServer()));

        // An e-mail of spaces counts as missing, so the warning appears and nothing enters the
        // history.
        Player.TypeInto(login.emailInput.gameObject, "   ");
        Player.Click(StartScenes.LoginButton.gameObject);
        CloseWarning(STR.Required_EMail);
        // After the warning, the missing field is selected so the user can type straight into it.
        Assert.Same(login.emailInput.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.False(PlayerPrefs.HasKey(STR.PREF_KEY_LAST_MAIL));

        // The e-mail is kept in the history even though the attempt stops at the missing password.
        Player.TypeInto(login.emailInput.gameObject, "d@example.com");
        Player.Click(StartScenes.LoginButton.gameObject);
        CloseWarning(STR.Required_Password);
        Assert.Same(login.passwordInput.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal("d@example.com", PlayerPrefs.GetString(STR.PREF_KEY_LAST_MAIL));

        // F8 switches the window header to the text asserted below.
        Player.PressKey(KeyCode.F8);
        Player.RunFrames(2);
        Assert.Equal("Metropolis Connect (Localhost:80)", login.WindowHeader.text);

        // The licence server goes away between the check and the login: the spinner stops, nothing else.
        server.Stop();
        server = null;
        Player.TypeInto(login.passwordInput.gameObject, "parola");
        Player.Click(StartScenes.LoginButton.gameObject);
        // The spinner turns on when the attempt starts and turns off once the request to the
        // stopped server fails.
        Assert.True(login.Loading.activeSelf);
        Assert.True(Player.RunUntil(() => !login.Loading.activeSelf));
        // Extra frames show that no prompt, page or scene change follows late.
        Player.RunFrames(5);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<OnayPenceresi>());
        Assert.Empty(Player.OpenedUrls);
        Assert.Equal(STR.SceneLogin, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EmailHistoryPickForgetShowPasswordTabWebPagesAndExit()
    {
        // Three history slots: the first fills the e-mail field, and the other two fill the
        // history list.
        PlayerPrefs.SetString("last_mail", "son@example.com");
        PlayerPrefs.SetString("last_mail1", "onceki@example.com");
        PlayerPrefs.SetString("last_mail2", "eski@example.com");
        string url = StartServer();
        LoginCanvas login = ShowFields(StartLogin(url));
        Assert.Equal("son@example.com", login.emailInput.text);

        // The history list shows the two earlier e-mails; picking one fills the field and closes the list.
        Player.Click(GameObject.Find("ButtonMailHistory"));
        TextMeshProUGUI[] items = login.KeepingMail.GetComponentsInChildren<TextMeshProUGUI>();
        Assert.Equal(new[] { "onceki@example.com", "eski@example.com" }, items.Select(item => item.text));
        // The label's parent is the item whose toggle MailItemPick listens to, so clicking it
        // picks that e-mail.
        Player.Click(items[1].transform.parent.gameObject);
        Assert.Equal("eski@example.com", login.emailInput.text);
        // Picking closes the list, and its content goes back to a single child.
        Assert.True(Player.RunUntil(() => !login.KeepingMail.activeSelf && login.KeepingMail.transform.childCount == 1));

        // The show-password toggle appears once a password is typed and switches the field's content type.
        Assert.False(login.ButtonShowPassword.activeSelf);
        Player.TypeInto(login.passwordInput.gameObject, "parola");
        // The toggle appears only once the password field holds text.
        Assert.True(login.ButtonShowPassword.activeSelf);
        Player.Click(login.ButtonShowPassword);
        Assert.Equal(InputField.ContentType.Standard, login.passwordInput.contentType);
        Player.Click(login.ButtonShowPassword);
        Assert.Equal(InputField.ContentType.Password, login.passwordInput.contentType);

        // Tab goes from the selected field to the next and wraps; Shift+Tab goes back.
        Player.Click(login.emailInput.gameObject);
        Player.PressKey(KeyCode.Tab);
        Player.RunFrames(2);
        Assert.Same(login.passwordInput.gameObject, EventSystem.current.currentSelectedGameObject);
        Player.PressKey(KeyCode.Tab);
        Player.RunFrames(2);
        Assert.Same(login.emailInput.gameObject, EventSystem.current.currentSelectedGameObject);
        // Shift is held only for the one Tab press, then released, so later input is not shifted.
        Player.SetKey(KeyCode.LeftShift, true);
        Player.PressKey(KeyCode.Tab);
        Player.RunFrames(2);
        Player.SetKey(KeyCode.LeftShift, false);
        Assert.Same(login.passwordInput.gameObject, EventSystem.current.currentSelectedGameObject);

        // Forgetting removes the remembered e-mail from the prefs, empties the field and hides its
        // own button.
        Player.Click(login.ButtonForgetUser);
        Assert.False(PlayerPrefs.HasKey(STR.PREF_KEY_LAST_MAIL));
        Assert.Equal("", login.emailInput.text);
        Assert.False(login.ButtonForgetUser.activeSelf);

        Player.Click(GameObject.Find("ButtonLandingPage"));
        Player.Click(GameObject.Find("ButtonMetropolisPage"));
        // The landing page opens the licence address itself, and the second page opens it with
        // "/metropolis" appended.
        Assert.Equal(new[] { url, url + "/metropolis" }, Player.OpenedUrls);
        Assert.False(Player.QuitRequested);
        Player.Click(login.BtnExit);
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void LanguagePickedOnLoginReloadsSceneInThatLanguageAndIsRemembered()
    {
        // Language 0 is stored before the scene loads, so the dropdown starts on index 0.
        PlayerPrefs.SetInt("LANGUAGE_PREF_KEY", 0);
        LoginCanvas login = StartLogin(StartServer());
        TMP_Dropdown dropdown = login.LanguageSelectionDropdown.GetComponentInChildren<TMP_Dropdown>();
        Assert.Equal(0, dropdown.value);

        // Setting value fires the dropdown's change event, which reloads the Login scene in the
        // new language.
        dropdown.value = 1;
        // The old LoginCanvas compares equal to null once Unity has destroyed it, which shows that
        // the reload happened.
        Assert.True(Player.RunUntil(() => login == null && UnityEngine.Object.FindObjectOfType<LoginCanvas>() != null));
        login = UnityEngine.Object.FindObjectOfType<LoginCanvas>();
        Player.RunFrames(2);
        Assert.Equal(1, PlayerPrefs.GetInt("LANGUAGE_PREF_KEY", 0));
        Assert.Equal(1, login.LanguageSelectionDropdown.Value);
        Player.Click(StartScenes.LoginButton.gameObject);
        // The wait text comes out in English after picking index 1.
        Assert.Equal("Please Wait", login.LoadingText.text);
        Assert.True(Player.RunUntil(() => login.InputFieldsTransform.activeSelf));
    }

    [Fact]
    public void OfflinePlayListsOnlyLocalPlayablePresentationsAndAClickPlaysOne()
    {
        // Offline play needs no licence server, so an unreachable address is enough.
        StartLogin("http://127.0.0.1:1");
        bool presenterLoaded = false;
        // The Presenter scene is registered at index 3; its builder only sets a flag, which shows
        // that the scene was loaded.
        Player.RegisterScene(STR.ScenePresenter, 3, () => presenterLoaded = true);
        // What an earlier online session left: a downloaded copy, a downloaded copy with newer local edits, and a
        // presentation that was never prepared for playing.
        new PresentData { Id = 1, Name = "Kayıtlı Sunum", IsPlayable = true }.SaveToDisk();
        // Id 2 is on disk under its old name, and its newer copy in the cache carries the name the
        // list shows.
        new PresentData { Id = 2, Name = "Eski Ad", IsPlayable = true }.SaveToDisk();
        new PresentData { Id = 2, Name = "Yeni Ad", IsPlayable = true }.SaveToCache();
        // Not IsPlayable, so offline it is left out of the list.
        new PresentData { Id = 3, Name = "Hazır Değil" }.SaveToDisk();

        PresentListController list = GoOffline();

        Assert.Equal(STR.ReadyToPlayPresents, list.MyPresentsTitle.text);
        Assert.False(list.RemoteListGameObject.activeSelf);
        Assert.False(list.ButtonImportPresent.activeSelf);
        PresentBox[] boxes = UnityEngine.Object.FindObjectsOfType<PresentBox>();
        // FindObjectsOfType gives no set order, so the names are sorted before comparing.
        Assert.Equal(new[] { "Kayıtlı Sunum", "Yeni Ad" }, boxes.Select(box => box.adKutusu.text).OrderBy(name => name));
        // Every box is placed under the single group view's RecentTransform.
        Assert.All(boxes, box => Assert.Same(list.presentGroupViews.Single().RecentTransform, box.transform.parent));

        // Offline, a click on a presentation plays it instead of opening the editor, as a normal play even after
        // an auto-play with PDF was left early.
        Static.AutoRun = Static.IsUsePdfSave = Static.IsScreenRecord = true;
        Player.Click(boxes.Single(box => box.PresentData.Id == 2).gameObject);
        Assert.True(Player.RunUntil(() => presenterLoaded));
        Assert.Equal("Yeni Ad", Static.ActivePresent.Name);
        Assert.False(Static.IsEditor);
        Assert.False(Static.AutoRun || Static.IsUsePdfSave || Static.IsScreenRecord);
    }

    [Fact]
    public void SettingsShowFirstPageWhoseButtonsWork_LinkPageOpensAccountPageOnly_CloseSavesAndRemovesPanel()
    {
        StartLogin("http://127.0.0.1:1");
        PresentListController list = GoOffline();
        // A file in the map folder gives Clear Map Cache something to delete.
        string tile = Path.Combine(PathOf.Maps, "tile.png");
        File.WriteAllBytes(tile, new byte[] { 1 });

        Player.Click(GameObject.Find("ButtonSettings"));
        Player.RunFrames(2);
        Settings settings = Assert.Single(UnityEngine.Object.FindObjectsOfType<Settings>());
        SettingsMenuItem[] menu = settings.GetComponentsInChildren<SettingsMenuItem>();
        // The menu follows the order of the panel's Items list built in SettingsPrefab: database
        // first, account second.
        Assert.Equal(new[] { STR.Database, STR.Account }, menu.Select(item => item.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.Equal(STR.DatabaseSettings, settings.TitleText.text);
        // The database page's three rows, in order; the later steps use indexes 1 and 2 of these
        // buttons.
        Assert.Equal(new[] { STR.DeleteDatabase, STR.ClearMapCache, STR.ShowDataSource }, PageButtons(settings).Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text));

        // The account item is a link: it opens the account page and the database page stays shown and ticked.
        Player.Click(menu[1].GetComponentInChildren<Button>().gameObject);
        Assert.Equal(new[] { "http://127.0.0.1:1/login-user" }, Player.OpenedUrls);
        Assert.Equal(STR.DatabaseSettings, settings.TitleText.text);
        // The link item does not switch pages, so the first toggle stays on and the second stays
        // off.
        Assert.Equal(new[] { true, false }, menu.Select(item => item.GetComponentInChildren<LeanToggle>().On));

        // Row 1 clears the map cache: a confirmation, then a warning that the cache was removed.
        Player.Click(PageButtons(settings)[1].gameObject);
        Player.Click(WaitForPrompt(STR.Confirm_ClearMapCache).onayButonu.gameObject);
        CloseWarning(STR.MapCacheRemoved);
        Assert.False(File.Exists(tile));

        // The data-source switch reloads the home screen; the page then offers to hide them.
        Player.Click(PageButtons(settings)[2].gameObject);
        Assert.True(Static.IsdataSourceShow);
        Assert.True(Player.RunUntil(() => list == null && UnityEngine.Object.FindObjectOfType<PresentListController>() != null));
        Player.Click(GameObject.Find("ButtonSettings"));
        Player.RunFrames(2);
        settings = Assert.Single(UnityEngine.Object.FindObjectsOfType<Settings>());
        // After the reload the same row offers to hide the data sources.
        Assert.Equal(STR.HideDataSource, PageButtons(settings)[2].GetComponentInChildren<TextMeshProUGUI>().text);

        // A pref set just before closing shows that closing the panel writes the prefs to
        // PlayerPrefs.json in the data folder.
        PlayerPrefs.SetInt("VsyncCount", 2);
        Player.Click(settings.transform.Find("ButtonClose").gameObject);
        Player.RunFrames(1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Settings>());
        Assert.Contains("VsyncCount", File.ReadAllText(Path.Combine(dataFolder, "PlayerPrefs.json")));
    }

    [Fact]
    public void HelpShowsUntilDeclinedCopiesUserGuideToChosenPathAndReopensFromHelpButton_NotWhenLoggedOut()
    {
        // Help opens on its own only when logged in; the last step shows that it stays closed when
        // logged out.
        FileWizard.IsLoggedIn = true;
        OpenHomeWith(BuildHelp);
        Assert.True(help.gameObject.activeSelf);
        // With no stored choice the panel shows and records "show".
        Assert.Equal("show", PlayerPrefs.GetString("Help"));

        // A cancelled save dialog writes nothing; a chosen path gets the guide shipped with the program.
        string saved = Path.Combine(dataFolder, "kilavuz.pdf");
        // No dialog answer is queued, so the save dialog counts as cancelled and no file is
        // written.
        Player.Click(GameObject.Find("ButtonDownloadPdf"));
        Assert.False(File.Exists(saved));
        // The queued path answers the next save dialog.
        Player.QueueDialogAnswer(saved);
        Player.Click(GameObject.Find("ButtonDownloadPdf"));
        // The saved file must be byte for byte the Turkish guide found under StreamingAssets/Pdf.
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Pdf", "user_guide_tr.pdf")), File.ReadAllBytes(saved));

        // Declining and then closing stores "NotShow", so the next Home load keeps help closed.
        Player.Click(GameObject.Find("ButtonDontShow"));
        Player.Click(GameObject.Find("ButtonCloseHelp"));
        Assert.False(help.gameObject.activeSelf);
        Assert.Equal("NotShow", PlayerPrefs.GetString("Help"));

        // The help button shows the panel even after it was declined, and sets the pref back to
        // "show".
        OpenHomeWith(BuildHelp);
        Assert.False(help.gameObject.activeSelf);
        Player.Click(GameObject.Find("ButtonHelp"));
        Assert.True(help.gameObject.activeSelf);
        Assert.Equal("show", PlayerPrefs.GetString("Help"));

        FileWizard.IsLoggedIn = false;
        OpenHomeWith(BuildHelp);
        Assert.False(help.gameObject.activeSelf);
    }

    [Fact]
    public void UnlockedDeveloperOptionsSwitchMembershipOpenReporterAndLoginButtonOpensLoginFields()
    {
        // Developer options were unlocked on this computer before (the flag the password prompt stores).
        PlayerPrefs.SetInt("_n0157_FIXED", 1);
        // An empty Reporter prefab under the resource path the debug button loads from.
        Player.RegisterResource("Reporter/ReporterPrefab", Prefab<Reporter>("ReporterPrefab", reporter => { }));
        OpenHomeWith(BuildDeveloperPanel);
        // GameObject.Find only sees active objects, so a null result here means the logout button
        // is hidden.
        Assert.True(GameObject.Find("ButtonLogin").activeSelf);
        Assert.Null(GameObject.Find("ButtonLogout"));
        Assert.Equal("Geliştirici üyeliği kullanıyorsunuz.", DeveloperText("Info"));

        Player.Click(GameObject.Find("ButtonDeveloperMode"));
        Assert.Equal("Normal üyelik kullanıyorsunuz.", DeveloperText("Info"));
        Assert.Equal("Geliştirici üyeliğe geç", DeveloperText("ButtonDeveloperMode/Text"));
        // Switching to normal membership stores 0 under WantDeveloperPrivilege.
        Assert.Equal(0, PlayerPrefs.GetInt("WantDeveloperPrivilege", 0));

        Player.Click(GameObject.Find("ButtonDebugMode"));
        Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<PopupView>()?.TextTitle.text == "Reporter açıldı. Daire çizerek pencereyi getirin."));
        // Exactly one Reporter is made, and the debug button hides itself afterwards.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Reporter>());
        Assert.Null(GameObject.Find("ButtonDebugMode"));

        // The Login scene is registered so that the login button has somewhere to go; its fields
        // show without a licence-check click.
        Player.RegisterScene(STR.SceneLogin, StartScenes.LoginSceneIndex, StartScenes.BuildLoginScene);
        Player.Click(GameObject.Find("ButtonLogin"));
        Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoginCanvas>() != null));
        Player.RunFrames(2);
        Assert.True(UnityEngine.Object.FindObjectOfType<LoginCanvas>().InputFieldsTransform.activeSelf);
    }

    [Fact]
    public void SixthTapAsksDeveloperPasswordWrongOneKeepsOptionsHiddenEleventhWrongOneQuits()
    {
        OpenHomeWith(BuildDeveloperPanel);
        GameObject tapArea = GameObject.Find("VersionLabel");
        // Eleven rounds of six taps: the prompt is absent before each tap, so only the sixth tap
        // of a round opens it; only the eleventh wrong password requests a quit.
        for (int attempt = 1; attempt <= 11; attempt++)
        {
            for (int tap = 1; tap <= 6; tap++)
            {
                Assert.Null(UnityEngine.Object.FindObjectOfType<ShortTextPrompt>());
                Player.Click(tapArea);
            }
            ShortTextPrompt prompt = Assert.Single(UnityEngine.Object.FindObjectsOfType<ShortTextPrompt>());
            Assert.Equal("Geliştirici seçeneklerini açmak için şifreyi girin", prompt.baslikText.text);
            Player.TypeInto(prompt.metinText.gameObject, "yanlış");
            Player.Click(prompt.onayButonu.gameObject);
            Player.RunFrames(1);
            Assert.Equal(attempt == 11, Player.QuitRequested);
        }
        // Both finds return null because wrong passwords leave the developer items inactive.
        Assert.Null(GameObject.Find("Info"));
        Assert.Null(GameObject.Find("ButtonDebugMode"));
        Assert.Equal(0, PlayerPrefs.GetInt("_n0157_FIXED", 0));
    }

    // ---- helpers ----

    private string StartServer()
    {
        // Port 0 lets the system pick a free port; keeping the server in the field lets Dispose
        // stop it.
        server = ServerApp.Start("http://127.0.0.1:0");
        return server.Url;
    }

    // The start's first scene and Login scene, the licence address pointing at licenceUrl. The Login scene also
    // holds what the start's builder leaves out and these jobs touch: the two web-page buttons, the history item's
    // pick (its toggle passes its own label) and the fields' select triggers.
    private static LoginCanvas StartLogin(string licenceUrl)
    {
        // Set on the loaded InitConfig asset before any scene loads, so the licence check uses
        // this address.
        Resources.Load<InitConfig>("InitConfig").LicenseWAN = licenceUrl;
        StartScenes.RegisterScenes();
        // The Login scene builder is wrapped so that each load, including a reload after a
        // language change, gets the same extra wiring.
        Player.RegisterScene(STR.SceneLogin, StartScenes.LoginSceneIndex, () =>
        {
            StartScenes.BuildLoginScene();
            LoginCanvas login = UnityEngine.Object.FindObjectOfType<LoginCanvas>();
            Player.AddPersistentListener(Ui<Button>("ButtonLandingPage", login.transform).onClick, login.OpenLandingPage);
            Player.AddPersistentListener(Ui<Button>("ButtonMetropolisPage", login.transform).onClick, login.OpenMetropolisPage);
            MailItemPick pick = login.MailItem.AddComponent<MailItemPick>();
            pick.Login = login;
            pick.Label = login.MailItem.GetComponentInChildren<TextMeshProUGUI>(true);
            Player.AddPersistentListener<bool>(login.MailItem.GetComponent<Toggle>().onValueChanged, pick.Pick);
            foreach (InputField field in login.InputFieldsTabList)
            {
                var entry = new EventTrigger.Entry { eventID = EventTriggerType.Select };
                // Since C# 5 each foreach iteration has its own field variable, so each trigger
                // passes its own input field.
                entry.callback.AddListener(data => login.On_Input_Field_Selected(field));
                field.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
            }
        });
        SceneManager.LoadScene(0);
        // The Login scene is reached from scene 0, so frames are pumped until its LoginCanvas
        // exists; two more frames let it start.
        Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoginCanvas>() != null));
        Player.RunFrames(2);
        return UnityEngine.Object.FindObjectOfType<LoginCanvas>();
    }

    private static LoginCanvas ShowFields(LoginCanvas login)
    {
        // The first click runs the licence check; the fields appear only after it succeeds.
        Player.Click(StartScenes.LoginButton.gameObject);
        Assert.True(Player.RunUntil(() => login.InputFieldsTransform.activeSelf));
        return login;
    }

    private static OnayPenceresi WaitForPrompt(string text)
    {
        OnayPenceresi prompt = null;
        // The assignment inside the condition keeps the matching prompt; prompts with other texts
        // are passed over.
        Assert.True(Player.RunUntil(() => (prompt = UnityEngine.Object.FindObjectsOfType<OnayPenceresi>()
            .FirstOrDefault(p => p.onayMetni.text == text)) != null));
        return prompt;
    }

    private static void CloseWarning(string text)
    {
        // Assert.Single fails if no warning, or more than one, is open.
        UyariPenceresi warning = Assert.Single(UnityEngine.Object.FindObjectsOfType<UyariPenceresi>());
        Assert.Equal(text, warning.mesajKutusu.text);
        Player.Click(warning.GetComponentInChildren<Button>().gameObject);
        Player.RunFrames(1);
    }

    /// <summary>
    /// Set by BuildHelp each time OpenHomeWith builds a Home scene, so it always refers to the
    /// newest scene's panel.
    /// </summary>
    private static HelpMenu help;

    // Behind the licence check: the start's first scene without the login, then a Home scene holding only what the
    // job touches.
    private static void OpenHomeWith(Action build)
    {
        // Scene 0 is loaded only on the first call; later calls find Tools.Instance still set and
        // go straight to the Home scene.
        if (Tools.Instance == null)
        {
            StartScenes.RegisterScenes(withLoginController: false);
            SceneManager.LoadScene(0);
            Player.RunFrames(2);
        }
        // Registered again on each call, so the Home scene gets this call's builder.
        Player.RegisterScene(STR.SceneHome, 2, () =>
        {
            // Clicks and selection need an EventSystem in the scene.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            build();
        });
        SceneManager.LoadScene(STR.SceneHome);
        Player.RunFrames(3);
    }

    // The help panel (HelpMenu on the panel itself) and the Home scene's help button.
    private static void BuildHelp()
    {
        // A null parent makes the canvas a root object.
        Transform root = Ui<Canvas>("HomeCanvas", null).transform;
        // HelpMenu sits on the panel itself, so GM_Helpmenu is the panel's own object and closing
        // it hides the component too.
        help = Ui<HelpMenu>("HelpMenu", root);
        help.GM_Helpmenu = help.gameObject;
        Player.AddPersistentListener(Ui<Button>("ButtonDownloadPdf", help.transform).onClick, help.Clickled_DownloadPdfFile);
        Player.AddPersistentListener(Ui<Button>("ButtonDontShow", help.transform).onClick, help.DontShow);
        Player.AddPersistentListener(Ui<Button>("ButtonCloseHelp", help.transform).onClick, help.Close);
        Player.AddPersistentListener(Ui<Button>("ButtonHelp", root).onClick, help.OnHelpClicked);
    }

    // The settings screen's account panel: user info, login/logout, the tap area (version label), the developer items
    // (hidden until unlocked) and the popup manager the panel's messages use.
    private static void BuildDeveloperPanel()
    {
        Transform root = Ui<Canvas>("HomeCanvas", null).transform;
        UserInfoView user = Ui<UserInfoView>("UserInfoView", root);
        SetSerialized(user, "UserNameText", Ui<TextMeshProUGUI>("UserName", user.transform));
        SetSerialized(user, "FoundationText", Ui<TextMeshProUGUI>("Foundation", user.transform));

        DeveloperMode developer = Ui<DeveloperMode>("DeveloperMode", root);
        Button modeButton = Ui<Button>("ButtonDeveloperMode", developer.transform);
        Player.AddPersistentListener(modeButton.onClick, developer.SetMode);
        SetSerialized(developer, "developerModeButton", modeButton);
        SetSerialized(developer, "developerModeButtonText", Ui<TextMeshProUGUI>("Text", modeButton.transform));
        SetSerialized(developer, "infoText", Ui<TextMeshProUGUI>("Info", developer.transform));
        developer.DebugModeButton = Ui<Button>("ButtonDebugMode", developer.transform);
        // These items start inactive and are shown only once developer options are unlocked.
        foreach (Component hidden in new Component[] { modeButton, developer.DebugModeButton, developer.transform.Find("Info") })
        {
            hidden.gameObject.SetActive(false);
        }
        developer.IsLoggedInValidator = developer.gameObject.AddComponent<IsLoggedInValidator>();
        developer.LoginButton = Ui<Button>("ButtonLogin", developer.transform);
        Player.AddPersistentListener(developer.LoginButton.onClick, developer.Login);
        developer.LogoutButton = Ui<Button>("ButtonLogout", developer.transform);
        Player.AddPersistentListener(developer.LogoutButton.onClick, developer.Logout);
        // The version label is the tap area: each click calls SetDeveloperMode, which counts taps
        // up to the password prompt.
        Player.AddPersistentListener(Ui<Button>("VersionLabel", developer.transform).onClick, developer.SetDeveloperMode);

        PopupView view = Prefab<PopupView>("PopupView", popup =>
        {
            popup.ImageBackground = popup.gameObject.AddComponent<Image>();
            popup.TextTitle = Ui<TextMeshProUGUI>("Title", popup.transform);
            popup.ImageIcon = Ui<Image>("Icon", popup.transform);
            popup.Shiny = popup.gameObject.AddComponent<UIShiny>();
        });
        // The popup manager makes its messages from the PopupView prefab inside the Home canvas;
        // the reporter message is one of them.
        PopupManager popups = root.gameObject.AddComponent<PopupManager>();
        SetSerialized(popups, "ViewPrefab", view);
        SetSerialized(popups, "DefaultContainer", root);
    }

    private static string DeveloperText(string path)
    {
        // The path is relative to DeveloperMode, for example "ButtonDeveloperMode/Text".
        return UnityEngine.Object.FindObjectOfType<DeveloperMode>().transform.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    // The offline button of the Login scene leads to the Home scene, built with what these jobs touch.
    private static PresentListController GoOffline()
    {
        // Index 2 matches the index used by OpenHomeWith, so both routes land on the same
        // registered Home scene.
        Player.RegisterScene(STR.SceneHome, 2, BuildHomeScene);
        // The first scene's prefabs that the start leaves out and these jobs use.
        Tools.Instance.beklemeEkraniTaslak = Prefab<BeklemeEkrani>("WaitScreen", w => w.bekleme_metni = Ui<Text>("Text", w.transform));
        // The settings button creates its panel from this prefab.
        Tools.Instance.Settings = SettingsPrefab();
        Player.Click(GameObject.Find("ButtonOfflinePlayer"));
        // The offline button leads to the Home scene; two more frames let the list fill in.
        Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<PresentListController>() != null));
        Player.RunFrames(2);
        return UnityEngine.Object.FindObjectOfType<PresentListController>();
    }

    private static void BuildHomeScene()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform root = Ui<Canvas>("HomeCanvas", null).transform;
        PresentListController list = root.gameObject.AddComponent<PresentListController>();
        list.MyPresentsTitle = Ui<Text>("MyPresentsTitle", root);
        list.RemotePresentationsContainer = Ui<RectTransform>("RemoteList", root);
        list.RemoteListGameObject = list.RemotePresentationsContainer.gameObject;
        list.ButtonImportPresent = Ui<Button>("ButtonImportPresent", root).gameObject;
        list.LocalPresentationsContainer = Ui<RectTransform>("LocalPresentations", root);
        list.InputField = Ui<TMP_InputField>("Search", root);
        list.SearchResultContent = Ui<RectTransform>("SearchResults", root);
        list.LoadingShiny = Ui<UIShiny>("LoadingShiny", root);
        list.kaydirmaCubugu = Ui<Scrollbar>("Scrollbar", root);
        // Empty lists, so the controller starts with no group views and adds them itself.
        list.presentGroupViews = new List<PresentGroupView>();
        list.groupPresents = new List<GroupPresent>();
        list.GroupPresentation = Prefab<PresentGroupView>("PresentGroupView", group =>
        {
            group.gameObject.AddComponent<Image>();
            group.gameObject.AddComponent<Button>();
            group.RecentTransform = Ui<RectTransform>("Recent", group.transform);
            group.TmpGroupName = Ui<TextMeshProUGUI>("Name", group.transform);
            SetSerialized(group, "DateText", Ui<TextMeshProUGUI>("Date", group.transform));
            group.ButtonDeleteGroup = Ui<Button>("ButtonDeleteGroup", group.transform).gameObject;
            group.ButtonEditGroup = Ui<Button>("ButtonEditGroup", group.transform).gameObject;
        });
        list.Prefab_LocalPresentationBox = Prefab<PresentBox>("LocalPresentationBox", box =>
        {
            // Every box click goes to OnClicked_EditPresentation; offline, the test above shows it
            // playing the presentation.
            Player.AddPersistentListener(box.gameObject.AddComponent<Button>().onClick, box.OnClicked_EditPresentation);
            box.gameObject.AddComponent<PresentationDragHandler>();
            box.adKutusu = Ui<Text>("Name", box.transform);
            box.tarihKutusu = Ui<Text>("Date", box.transform);
            box.ButtonPlay = Ui<Button>("ButtonPlay", box.transform).gameObject;
            box.ButtonCache = Ui<Button>("ButtonCache", box.transform).gameObject;
            box.ShareButton = Ui<Button>("ShareButton", box.transform);
            box.ShareButton.targetGraphic = box.ShareButton.gameObject.AddComponent<Image>();
            box.GroupChangeButton = Ui<Button>("GroupChangeButton", box.transform);
            box.UserNameText = Ui<TextMeshProUGUI>("UserName", box.transform);
            box.FoundationText = Ui<TextMeshProUGUI>("Foundation", box.transform);
        });

        XProgress progress = Ui<XProgress>("Progress", root);
        progress.Root = Ui<RectTransform>("Root", progress.transform).gameObject;
        progress.Background = Ui<Image>("Background", progress.Root.transform);
        progress.MessageView = Ui<Text>("Message", progress.Root.transform);
        progress.InfoView = Ui<Text>("Info", progress.Root.transform);
        progress.ProgressView = Ui<Image>("Progress", progress.Root.transform);
        progress.CancelButton = Ui<Button>("ButtonCancel", progress.Root.transform);
        // An empty list gives the progress view no full-screen objects to toggle.
        progress.FullscreenObjects = new List<GameObject>();

        SettingsController settings = Ui<SettingsController>("SettingsController", root);
        settings.SettingsContainer = root;
        // The settings button shows the panel inside the Home canvas.
        Player.AddPersistentListener(Ui<Button>("ButtonSettings", root).onClick, settings.Show);
    }

    // The settings panel: the database page first, then the account link; page rows are IN_OnlyButton copies.
    private static Settings SettingsPrefab()
    {
        SettingsMenuItem menuItem = Prefab<SettingsMenuItem>("SettingsMenuItem", item =>
        {
            SetSerialized(item, "Text", Ui<TextMeshProUGUI>("Text", item.transform));
            SetSerialized(item, "IconImage", Ui<Image>("Icon", item.transform));
            SetSerialized(item, "Button", Ui<Button>("Button", item.transform));
            SetSerialized(item, "Toggle", item.gameObject.AddComponent<LeanToggle>());
        });
        IN_OnlyButton rowButton = Prefab<IN_OnlyButton>("IN_OnlyButton", row =>
        {
            Button button = Ui<Button>("Button", row.transform);
            SetSerialized(row, "Button", button);
            SetSerialized(row, "Text", Ui<TextMeshProUGUI>("Text", button.transform));
        });
        AccountSettings account = ScriptableObject.CreateInstance<AccountSettings>();
        // IsLinkButton makes the account item open the account page instead of switching pages.
        account.IsLinkButton = true;
        return Prefab<Settings>("Settings", settings =>
        {
            settings.TitleText = Ui<TextMeshProUGUI>("Title", settings.transform);
            SetSerialized(settings, "MenuItemPrefab", menuItem);
            SetSerialized(settings, "MenuItemContent", Ui<VerticalLayoutGroup>("Menu", settings.transform).transform);
            // Items sets the menu's order and which page opens first.
            SetSerialized(settings, "Items", new List<SettingsBehaviour> { ScriptableObject.CreateInstance<DatabaseSettings>(), account });
            // Every page row is made from this one IN_OnlyButton prefab.
            settings.SettingInputs = new List<SettingInput> { rowButton };
            // PageButtons reads the page rows back from this Content object.
            Ui<VerticalLayoutGroup>("Content", settings.transform).gameObject.tag = "SettingsVerticalLayoutGroup";
            Player.AddPersistentListener(Ui<Button>("ButtonClose", settings.transform).onClick, settings.Close_EventHandler);
        });
    }

    private static Button[] PageButtons(Settings settings)
    {
        // Only buttons under Content count, so the close button and menu buttons are left out.
        return settings.transform.Find("Content").GetComponentsInChildren<Button>();
    }

    // A prefab is built inactive so that nothing in it wakes up, registered, then set active so its copies start
    // active.
    private static T Prefab<T>(string name, Action<T> build) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Components added while the object is inactive do not wake up before build has set their
        // fields.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        build(component);
        Player.RegisterResource("Prefabs/" + name, go);
        // Activated after registering, so copies made from the resource start active.
        go.SetActive(true);
        return component;
    }

    // The history item's toggle calls LoginCanvas.ToogleSelected with the item's label, as its inspector call does.
    private class MailItemPick : MonoBehaviour
    {
        public LoginCanvas Login;
        public TextMeshProUGUI Label;

        /// <summary>
        /// The toggle's state is ignored; any change passes the item's label to
        /// LoginCanvas.ToogleSelected.
        /// </summary>
        public void Pick(bool isOn) => Login.ToogleSelected(Label);
    }
}
