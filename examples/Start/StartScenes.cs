// The engine's part of the program's first scenes. Unity would read the first scene (build index 0) and the
// Login scene from their files and the dialog prefabs from theirs; here they are built in code: the objects, their
// components and the references and button wiring the files would hold, and no more.
// The building helpers, the editor scene's progress overlay and its popup manager are public: the tests build
// their scenes with them.
using System.Collections.Generic;
using System.Reflection;
using Altevel.MetropolisConnect.Popup;
using Coffee.UIExtensions;
using MetropolisConnect.NewLicenseSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Start
{
    public static class StartScenes
    {
        public const string FirstSceneName = "First";
        public const int LoginSceneIndex = 1;

        // The Login scene's login button (the scene's one object that LoginCanvas does not reference).
        public static Button LoginButton { get; private set; }

        // Registers the builders of scene index 0 and of the Login scene. A test that starts behind the licence check
        // leaves out the LoginController, whose Start loads the Login scene.
        public static void RegisterScenes(bool withLoginController = true)
        {
            Player.RegisterScene(FirstSceneName, 0, () => BuildFirstScene(withLoginController));
            Player.RegisterScene(STR.SceneLogin, LoginSceneIndex, BuildLoginScene);
        }

        // The first scene: Tools (with RuntimeAssets and its general canvas on the same root, which Tools keeps
        // with DontDestroyOnLoad), FileWizard, DataServerFileController and LoginController.
        public static void BuildFirstScene(bool withLoginController = true)
        {
            GameObject toolsObject = new GameObject("Tools", typeof(RectTransform));
            Tools tools = toolsObject.AddComponent<Tools>();
            tools.InitConfig = Resources.Load<InitConfig>("InitConfig");
            tools.UserConfig = Resources.Load<UserConfig>("UserConfig");
            tools.uyariPenceresiTaslak = WarningPrefab();
            tools.onayPenceresiTaslak = ConfirmPrefab("ConfirmPrompt");
            tools.yesOrNoPrefab = ConfirmPrefab("YesOrNoPrompt");
            tools.versionWarning = VersionWarningPrefab();
            tools.ShortTextPromptPrefab = ShortTextPromptPrefab();
            tools.progressBarTaslak = ProgressBarPrefab();

            RuntimeAssets runtimeAssets = toolsObject.AddComponent<RuntimeAssets>();
            Canvas generalCanvas = Ui<Canvas>("GeneralCanvas", toolsObject.transform);
            runtimeAssets.GeneralCanvasTransform = generalCanvas.transform;

            new GameObject("FileWizard").AddComponent<FileWizard>();
            new GameObject("DataServerFileController").AddComponent<DataServerFileController>();
            if (withLoginController)
            {
                new GameObject("LoginController").AddComponent<LoginController>();
            }
        }

        // The Login scene: LoginCanvas with every object it reads, the buttons wired to its handlers, and the
        // scene's EventSystem.
        public static void BuildLoginScene()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();

            Canvas canvas = Ui<Canvas>("LoginCanvas", null);
            LoginCanvas login = canvas.gameObject.AddComponent<LoginCanvas>();
            Transform root = canvas.transform;
            login.Canvas = canvas;
            login.WindowHeader = Ui<TextMeshProUGUI>("WindowHeader", root);
            login.WindowHeader.text = "Metropolis Connect";
            login.Logo = Ui("Logo", root);
            login.LogoText = Ui("LogoText", root);
            login.Logo2 = Ui("Logo2", root);
            login.BtnExit = ButtonTo("BtnExit", root, login.OnClicked_Exit).gameObject;

            login.InnerPanel = Ui("InnerPanel", root);
            Transform panel = login.InnerPanel.transform;
            login.InputFieldsTransform = Ui("InputFields", panel);
            login.InputFieldsTransform.SetActive(false);
            Transform fields = login.InputFieldsTransform.transform;
            login.emailInput = Field("EmailInput", fields, InputField.ContentType.EmailAddress);
            login.passwordInput = Field("PasswordInput", fields, InputField.ContentType.Password);
            login.InputFieldsTabList = new List<InputField> { login.emailInput, login.passwordInput };
            login.ToggleRememberPassword = Ui<Toggle>("ToggleRememberPassword", fields);
            login.ButtonForgetUser = ButtonTo("ButtonForgetUser", fields, login.OnClicked_ForgetUser).gameObject;
            Toggle showPassword = Ui<Toggle>("ButtonShowPassword", fields);
            Player.AddPersistentListener<bool>(showPassword.onValueChanged, login.SetPasswordInputContentVisibility);
            login.ButtonShowPassword = showPassword.gameObject;

            // The e-mail history: a button opens the list; the list's first child is the hidden item template.
            ButtonTo("ButtonMailHistory", fields, login.DropDownOpen);
            login.KeepingMail = Ui("KeepingMail", fields);
            login.KeepingMail.SetActive(false);
            login.MailItem = Ui<Toggle>("MailItem", login.KeepingMail.transform).gameObject;
            Ui<TextMeshProUGUI>("Label", login.MailItem.transform);
            login.MailItem.SetActive(false);

            LoginButton = ButtonTo("ButtonLogin", panel, login.OnClicked_Login);
            ButtonTo("ButtonOfflinePlayer", panel, login.OnClicked_OfflinePlayer);

            // The language dropdown sits under its own row object, which Start hides when the option is disabled.
            GameObject languageRow = Ui("LanguageSelection", root);
            login.LanguageSelectionDropdown = Ui<InspectDropdown>("LanguageSelectionDropdown", languageRow.transform);
            TMP_Dropdown dropdown = Ui<TMP_Dropdown>("Dropdown", login.LanguageSelectionDropdown.transform);
            dropdown.options = new List<TMP_Dropdown.OptionData> { new TMP_Dropdown.OptionData("Türkçe"), new TMP_Dropdown.OptionData("English") };
            dropdown.onValueChanged.AddListener(value => login.OnLanguageToggleChanged());
            SetSerialized(login.LanguageSelectionDropdown, "Dropdown", dropdown);

            login.Loading = Ui("Loading", root);
            login.LoadingText = Ui<Text>("LoadingText", login.Loading.transform);
            login.Loading.SetActive(false);
        }

        private static UyariPenceresi WarningPrefab()
        {
            GameObject go = PrefabRoot("WarningMessage");
            UyariPenceresi warning = go.AddComponent<UyariPenceresi>();
            warning.mesajKutusu = Ui<Text>("Message", go.transform);
            ButtonTo("ButtonClose", go.transform, warning.kapat);
            return RegisterPrefab(warning);
        }

        private static OnayPenceresi ConfirmPrefab(string name)
        {
            GameObject go = PrefabRoot(name);
            OnayPenceresi confirm = go.AddComponent<OnayPenceresi>();
            confirm.onayMetni = Ui<Text>("Message", go.transform);
            confirm.onayButonu = ButtonTo("ButtonConfirm", go.transform, confirm.onayla);
            confirm.iptalButonu = ButtonTo("ButtonCancel", go.transform, confirm.iptalEt);
            return RegisterPrefab(confirm);
        }

        private static VersionWarning VersionWarningPrefab()
        {
            GameObject go = PrefabRoot("VersionWarning");
            VersionWarning warning = go.AddComponent<VersionWarning>();
            warning.versionNotes = Ui<Text>("Notes", go.transform);
            ButtonTo("ButtonDownload", go.transform, warning.onayla);
            ButtonTo("ButtonSkip", go.transform, warning.kapat);
            return RegisterPrefab(warning);
        }

        private static ShortTextPrompt ShortTextPromptPrefab()
        {
            GameObject go = PrefabRoot("ShortTextPrompt");
            ShortTextPrompt prompt = go.AddComponent<ShortTextPrompt>();
            prompt.baslikText = Ui<Text>("Title", go.transform);
            prompt.metinText = Field("Input", go.transform, InputField.ContentType.Standard);
            prompt.onayButonu = ButtonTo("ButtonConfirm", go.transform, prompt.onayla);
            prompt.iptalButonu = ButtonTo("ButtonCancel", go.transform, prompt.iptalEt);
            prompt.yasakliListe = new List<string>();
            return RegisterPrefab(prompt);
        }

        private static ProgressBar ProgressBarPrefab()
        {
            GameObject go = PrefabRoot("ProgressBar");
            ProgressBar bar = go.AddComponent<ProgressBar>();
            bar.bekleme_metni = Ui<Text>("Text", go.transform);
            bar.progressColor = Ui<Image>("Background", go.transform);
            bar.islem_durumu = Ui<Image>("Fill", bar.progressColor.transform);
            bar.AbortButton = ButtonTo("ButtonAbort", go.transform, bar.ClickedAbort).gameObject;
            return RegisterPrefab(bar);
        }

        // The editor scene's progress overlay (XProgress), hidden.
        public static void BuildProgressOverlay()
        {
            XProgress progress = Ui<XProgress>("XProgress", null);
            progress.Root = Ui("Root", progress.transform);
            progress.Background = Ui<Image>("Background", progress.Root.transform);
            progress.MessageView = Ui<Text>("Message", progress.Root.transform);
            progress.InfoView = Ui<Text>("Info", progress.Root.transform);
            progress.ProgressView = Ui<Image>("Progress", progress.Root.transform);
            progress.CancelButton = Ui<Button>("Cancel", progress.Root.transform);
            progress.FullscreenObjects = new List<GameObject>();
            progress.Root.SetActive(false);
        }

        // A popup manager on its own root object, which is also the container popups appear in, with its view prefab.
        public static PopupManager BuildPopupManager()
        {
            GameObject viewRoot = PrefabRoot("PopupView");
            PopupView view = viewRoot.AddComponent<PopupView>();
            view.ImageBackground = viewRoot.AddComponent<Image>();
            view.TextTitle = Ui<TextMeshProUGUI>("Title", viewRoot.transform);
            view.ImageIcon = Ui<Image>("Icon", viewRoot.transform);
            view.Shiny = viewRoot.AddComponent<UIShiny>();
            PopupManager manager = Ui<PopupManager>("PopupCanvas", null);
            SetSerialized(manager, "ViewPrefab", RegisterPrefab(view));
            SetSerialized(manager, "DefaultContainer", manager.transform);
            return manager;
        }

        // A prefab is built inactive so that no component wakes up, then registered (which makes it an asset that
        // never runs) and set active again, so that its copies start active.
        public static GameObject PrefabRoot(string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            return go;
        }

        public static T RegisterPrefab<T>(T component) where T : Component
        {
            Player.RegisterResource("Prefabs/" + component.gameObject.name, component.gameObject);
            component.gameObject.SetActive(true);
            return component;
        }

        public static GameObject Ui(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static T Ui<T>(string name, Transform parent) where T : Component
        {
            return Ui(name, parent).AddComponent<T>();
        }

        public static Button ButtonTo(string name, Transform parent, UnityAction onClick)
        {
            Button button = Ui<Button>(name, parent);
            Player.AddPersistentListener(button.onClick, onClick);
            return button;
        }

        public static InputField Field(string name, Transform parent, InputField.ContentType contentType)
        {
            InputField field = Ui<InputField>(name, parent);
            field.textComponent = Ui<Text>("Text", field.transform);
            field.contentType = contentType;
            return field;
        }

        // A [SerializeField] private reference, set as the scene file sets it.
        public static void SetSerialized(object target, string fieldName, object value)
        {
            target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
