/*
 * Settings page asset that keeps user preferences in PlayerPrefs through static properties.
 * OnStart builds the page's dropdowns, toggles and buttons, and wires each control's change
 * callback straight to the matching property setter, so a choice is saved as soon as it changes.
 * Colors are stored as RGBA hex strings. OnInspectDraw edits them one at a time in a color picker
 * window, and GetColor reads them back as Color values. OnExit destroys the containers this class
 * creates itself before the base class removes the inputs it tracked.
 */
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "NewUserSettings", menuName = "Settings/Create/UserSettings")]
public class UserSettings : SettingsBehaviour
{


#region PlayerPrefs

    public static FavoriteVisibilityOptions DefaultFavoriteVisibility
    {
        // Enum-typed preferences are stored as their int value under a key equal to the property
        // name. The number in each getter is what is returned while that key has never been
        // written.
        get => (FavoriteVisibilityOptions)PlayerPrefs.GetInt("DefaultFavoriteVisibility", 2);
        private set => PlayerPrefs.SetInt("DefaultFavoriteVisibility", (int)value);
    }

    public static MediaAnimationType DefaultAnimationType
    {
        get => (MediaAnimationType)PlayerPrefs.GetInt("DefaultAnimationType", 4);
        private set => PlayerPrefs.SetInt("DefaultAnimationType", (int)value);
    }

    public static PresentMode SelectedPresentMode
    {
        get => (PresentMode)PlayerPrefs.GetInt("SelectedPresentMode", 0);
        private set => PlayerPrefs.SetInt("SelectedPresentMode", (int)value);
    }

    public static MouseMode SelectedMouseMode
    {
        get => (MouseMode)PlayerPrefs.GetInt("SelectedMouseMode", 0);
        private set => PlayerPrefs.SetInt("SelectedMouseMode", (int)value);
    }

    public static ParallelDownloadLimit ParallelDownloadLimit
    {
        get => (ParallelDownloadLimit)PlayerPrefs.GetInt("ParallelDownloadLimit", 1); 
        private set => PlayerPrefs.SetInt("ParallelDownloadLimit", (int)value);
    }

    public static ImageResolutionDefinition ImageResolutionLimit
    {
        get => (ImageResolutionDefinition) PlayerPrefs.GetInt("ImageResolutionLimit", 0);
        private set => PlayerPrefs.SetInt("ImageResolutionLimit", (int) value);
    }
    
    
    /// <summary>
    /// Stored as the plain count. OnStart offers only 0, 4, 8, 12 and 16, where 0 is shown as the
    /// show-all option.
    /// </summary>
    public static int FixedPointVisibilityCount
    {
        get => PlayerPrefs.GetInt("FixedPointVisibilityCount", 8);
        private set => PlayerPrefs.SetInt("FixedPointVisibilityCount", value);
    }
    
    public static Ease FixedPointEasing
    {
        // Defaults to Ease.OutBounce when no value has been saved.
        get => (Ease)PlayerPrefs.GetInt("FixedPointEasing", (int)Ease.OutBounce);
        private set => PlayerPrefs.SetInt("FixedPointEasing", (int)value);
    }

    public static int FixedPointTime
    {
        get => PlayerPrefs.GetInt("FixedPointTime", 4);
        private set => PlayerPrefs.SetInt("FixedPointTime", value);
    }

    public static int FixedSceneChangeTime
    {
        get => PlayerPrefs.GetInt("FixedSceneChangeTime", 5);
        private set => PlayerPrefs.SetInt("FixedSceneChangeTime", value);
    }

    public static bool AdvancedFixedPointSettingsApplies
    {
        // Stored as 1 for true and 0 for false; any other stored int reads as false.
        get => PlayerPrefs.GetInt("AdvancedFixedPointSettingsApplies", 0) == 1;
        private set => PlayerPrefs.SetInt("AdvancedFixedPointSettingsApplies", value ? 1 : 0);
    }

    /// <summary>
    /// -1 means not yet read. The getter loads PlayerPrefs once and later reads use this cached
    /// value, while the setter updates both the cache and PlayerPrefs.
    /// </summary>
    private static int showOutlineOnImages = -1;

    public static bool ShowOutlineOnImages
    {
        get
        {
            if (showOutlineOnImages == -1)
            {
                showOutlineOnImages = PlayerPrefs.GetInt("ShowOutlineOnImages", 0);
            }

            return showOutlineOnImages == 1;
        }
        private set
        {
            showOutlineOnImages = value ? 1 : 0;
            PlayerPrefs.SetInt("ShowOutlineOnImages", showOutlineOnImages);
        }
    }

    private static int showMediaBackgroundImages = -1;

    /// <summary>
    /// Uses the same -1 cache scheme as showOutlineOnImages.
    /// </summary>
    private static int IsActiveMicrophone = -1; 
    public static bool ActiveMicrophone
    {
        get
        {
            if (IsActiveMicrophone == -1)
            {
                IsActiveMicrophone = PlayerPrefs.GetInt("ActiveMicrophone", 0);
                
            }
            return IsActiveMicrophone == 1;
        }
        private set
        {
			IsActiveMicrophone = value ? 1 : 0;
            PlayerPrefs.SetInt("ActiveMicrophone",IsActiveMicrophone);
        }
    }

    private static string colorTitleBackground = "";
    public static string ColorTitleBackground
    {
        get
        {
            // Unlike the cached flags, each read goes back to PlayerPrefs, so a value written
            // directly by SetColor is seen on the next read.
            colorTitleBackground = PlayerPrefs.GetString("ColorTitleBackground", "272929FF");
            return colorTitleBackground;
        }
        private set
        {
            // Null or empty input falls back to the default string instead of being stored.
            colorTitleBackground = value.IsNullOrEmpty() ? "272929FF" : value;
            PlayerPrefs.SetString("ColorTitleBackground", colorTitleBackground);
        }
    }

    private static string colorTitleText = "";
    public static string ColorTitleText
    {
        get
        {
            colorTitleText = PlayerPrefs.GetString("ColorTitleText", "00B7FFFF");
            return colorTitleText;
        }
        private set
        {
            colorTitleText = value.IsNullOrEmpty() ? "00B7FFFF" : value;
            PlayerPrefs.SetString("ColorTitleText", colorTitleText);
        }
    }

    private static string colorFooterBackground = "";
    public static string ColorFooterBackground
    {
        get
        {
            colorFooterBackground = PlayerPrefs.GetString("ColorFooterBackground", "272929FF");
            return colorFooterBackground;
        }
        private set
        {
            colorFooterBackground = value.IsNullOrEmpty() ? "272929FF" : value;
            PlayerPrefs.SetString("ColorFooterBackground", colorFooterBackground);
        }
    }

    private static string colorFooterText = "";
    public static string ColorFooterText
    {
        get
        {
            colorFooterText = PlayerPrefs.GetString("ColorFooterText", "FFFFFFFF");
            return colorFooterText;
        }
        private set
        {
            colorFooterText = value.IsNullOrEmpty() ? "FFFFFFFF" : value;
            PlayerPrefs.SetString("ColorFooterText", colorFooterText);
        }
    }

    private static string colorSceneText = "";
    public static string ColorSceneText
    {
        get
        {
            colorSceneText = PlayerPrefs.GetString("ColorSceneText", "0884FBFF");
            return colorSceneText;
        }
        private set
        {
            colorSceneText = value.IsNullOrEmpty() ? "0884FBFF" : value;
            PlayerPrefs.SetString("ColorSceneText", colorSceneText);
        }
    }
        
    private static string colorSceneNameBackground = "";
    public static string ColorSceneNameBackground
    {
        get
        {
            colorSceneNameBackground = PlayerPrefs.GetString("ColorSceneNameBackground", "FFFFFFFF");
            return colorSceneNameBackground;
        }
        private set
        {
            colorSceneNameBackground = value.IsNullOrEmpty() ? "FFFFFFFF" : value;
            PlayerPrefs.SetString("ColorSceneNameBackground", colorSceneNameBackground);
        }
    }


#endregion


    /// <summary>
    /// These containers are created through ToInspectContainer rather than Add, so the base class
    /// does not track them and this class destroys them itself.
    /// </summary>
    private InspectContainer languageContainer;
    private InspectDropdown dropDown;
    private InspectContainer container;

    public override void OnStart()
    {
        // Removes a language container left from an earlier build, since Refresh calls OnStart
        // again without running OnExit.
        if (languageContainer != null)
        {
            Destroy(languageContainer.gameObject);
            languageContainer = null;
        }

        Add<IN_OnlyText>().Set(STR.GeneralSettings);
        // Preselects the saved mode by its int value; OnPresentModeChanged_EventHandler saves the
        // new choice.
        Add<IN_InspectDropdown>()
            .SetOptionsFromEnum<PresentMode>((int)SelectedPresentMode, PresentModeTranslator.GetName)
            .AddOnValueChangedListener(OnPresentModeChanged_EventHandler)
            .SetText(STR.PresentModeSelectionText);
        
        Add<IN_InspectDropdown>()
            .SetOptionsFromEnum<ParallelDownloadLimit>((int)ParallelDownloadLimit, ParallelDownloadLimitTranslator.GetName)
            .AddOnValueChangedListener( value => ParallelDownloadLimit = (ParallelDownloadLimit) value)
            .SetText(STR.ParallelDownloandLimitSettings);
        
        Add<IN_InspectDropdown>()
            .SetOptionsFromEnum<ImageResolutionDefinition>((int)ImageResolutionLimit, ImageResolutionTranslator.GetName)
            .AddOnValueChangedListener( value => ImageResolutionLimit = (ImageResolutionDefinition) value)
            .SetText(STR.ImageResolutionSettings);
        
        Add<IN_OnlyText>().Set(STR.MediaSettings);
        Add<IN_InspectDropdown>()
            .SetOptions(GetMediaAnimationOptions(), (int)DefaultAnimationType)
            .AddOnValueChangedListener(OnDefaultAnimationTypeValueChanged_EventHandler)
            .SetText(STR.DefaultAnimationTypeSelectionText);

        // This container holds the two toggles and is destroyed unconditionally in OnExit, so
        // OnExit relies on OnStart having run.
        container = GetTransform().ToInspectContainer();

        // The toggle starts from the saved flag, and its listener saves every change straight back
        // through the property setter.
        InspectToggle toggle = container.Add<InspectToggle>().Set(STR.ShowImageOutlineAtGallery, ShowOutlineOnImages);
        toggle.OnToggleChanged.AddListener(bValue => ShowOutlineOnImages = bValue);
        toggle.SetFontSize(80);
        toggle.Height = 70;
        
        // Same pattern for the microphone flag, which shares the -1 cache scheme of the outline
        // flag.
        InspectToggle toggle2 = container.Add<InspectToggle>().Set(STR.AllowMicrophoneWhileRecording, ActiveMicrophone);
        toggle2.OnToggleChanged.AddListener(bValue => ActiveMicrophone = bValue);
        toggle2.SetFontSize(80);
        toggle2.Height = 70;
        
        Add<IN_OnlyText>().Set(STR.FixedPointSettings);

        Add<IN_InspectDropdown>()
            .SetOptions(GetFavoriteElementVisibilityOptions(), (int)DefaultFavoriteVisibility)
            .AddOnValueChangedListener(OnFavoriteElementVisibilityChanged_EventHandler)
            .SetText(STR.FavoriteElementVisibilitySelectionText);
        
        // Dropdown index i maps to list[i]. The default count 8 preselects index 2, and choosing
        // index 0 saves 0, which is labelled as show all.
        var list = new List<int> { 0, 4, 8, 12, 16 };
        Add<IN_InspectDropdown>()
            .SetOptions(list.ConvertAll(t => t == 0 ? STR.ShowAll : string.Format(STR.ShowThisMuchCount, t)), list.FindIndex(t => t == FixedPointVisibilityCount) )
            .AddOnValueChangedListener( i => FixedPointVisibilityCount = list[i])
            .SetText(STR.FixedPointVisibility);
        
        // The selected index is cast straight to Ease, so the index and the Ease int value are
        // treated as the same.
        Add<IN_InspectDropdown>()
            .SetOptionsFromEnum<Ease>((int)FixedPointEasing)
            .AddOnValueChangedListener(index => FixedPointEasing = (Ease)index)
            .SetText(STR.FixedPointEasing);
        // Options run from 1 to 10 seconds, so index = value - 1. The default 4 preselects index
        // 3, and picking index 0 saves 1.
        Add<IN_InspectDropdown>()
            .SetOptions(Enumerable.Range(1, 10).ToList().ConvertAll(t => t + STR.Space + STR.Seconds), FixedPointTime - 1)
            .AddOnValueChangedListener( i => FixedPointTime =  i + 1)
            .SetText(STR.FixedPointTime);
        
        // Enumerable.Range(4, 25) yields 4 through 28 seconds, so index = value - 4. The default 5
        // preselects index 1, and the last index 24 saves 28.
        Add<IN_InspectDropdown>()
            .SetOptions(Enumerable.Range(4, 25).ToList().ConvertAll(t => t + STR.Space + STR.Seconds), FixedSceneChangeTime - 4)
            .AddOnValueChangedListener( i => FixedSceneChangeTime = i + 4)
            .SetText(STR.SceneChangeDuration);
        
        Add<IN_OnlyText>().Set(STR.PresentSettings);

        // Each button opens a color picker for one PlayerPrefs key, and the key string has to be
        // one of the names GetColor's switch knows.
        AddButton(STR.PresentationTitleBackgroundColor, ()=> OnInspectDraw(STR.PresentationTitleBackgroundColor,"ColorTitleBackground"));
        AddButton(STR.PresentationTitleTextColor, ()=> OnInspectDraw(STR.PresentationTitleTextColor,"ColorTitleText"));
        AddButton(STR.PresentationDescriptionBackgroundColor, ()=> OnInspectDraw(STR.PresentationDescriptionBackgroundColor,"ColorFooterBackground"));
        AddButton(STR.PresentationDescriptionTextColor,()=> OnInspectDraw(STR.PresentationDescriptionTextColor,"ColorFooterText"));
        AddButton(STR.PresentationSceneBackgroundColor,()=> OnInspectDraw(STR.PresentationSceneBackgroundColor,"ColorSceneNameBackground"));
        AddButton(STR.PresentationSceneTextColor,()=> OnInspectDraw(STR.PresentationSceneTextColor,"ColorSceneText"));
        AddButton(STR.PresentationHeadAndDescriptionDefaultColor,()=> SetDefaultColor());

        Add<IN_OnlyText>().Set(STR.LanguageOptions);
        // The language dropdown is built only when the init config allows it, with index 0 for
        // Turkish and 1 for English.
        if (!Tools.GetInitConfig().IsLanguageOptionDisabled)
        {
            languageContainer = GetTransform().ToInspectContainer();
            dropDown = languageContainer.Add<InspectDropdown>();

            // Preselection and icon both follow IsTurkish from the init config.
            dropDown.ApplyData(new DropdownData
            {
                Options = new TMP_Dropdown.OptionData[]
                {
                    new TMP_Dropdown.OptionData("Türkçe"),
                    new TMP_Dropdown.OptionData("English")
                },
                DefaultValue = Tools.GetInitConfig().IsTurkish ? 0 : 1,
                Title = STR.LanguageChoice,
                Icon = Tools.GetInitConfig().IsTurkish ? RuntimeAssets.Instance.TRIcon : RuntimeAssets.Instance.EnIcon,
                OnValueChanged = newValue =>
                {
                    // Stores the choice in the init config (0 means Turkish) and then loads the
                    // home scene.
                    Tools.GetInitConfig().IsTurkish = newValue == 0;
                    SceneManager.LoadScene(STR.SceneHome);
                    dropDown.SetValueWithoutNotify(newValue == 0 ? 1 : 0);
                }
            });
        }

        // Forces an immediate canvas update so the newly added controls are laid out in this
        // frame.
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Writes eight hex digits without a leading '#', the same form the color getters read. The
    /// name argument is used directly as the PlayerPrefs key.
    /// </summary>
    public static void SetColor(Color color, string name)
    {
        PlayerPrefs.SetString(name, ColorUtility.ToHtmlStringRGBA(color));
    }

    public static Color GetColor(string name)
    {
        // Starts with '#' because TryParseHtmlString expects it and the stored strings lack it.
        string hexValue = "#";
        switch (name)
        {
            case "ColorFooterBackground":
                hexValue += ColorFooterBackground;
                break;
            case "ColorFooterText":
                hexValue += ColorFooterText;
                break;
            case "ColorTitleBackground":
                hexValue += ColorTitleBackground;
                break;
            case "ColorTitleText":
                hexValue += ColorTitleText;
                break;
            case "ColorSceneText":
                hexValue += ColorSceneText;
                break;
            case "ColorSceneNameBackground":
                hexValue += ColorSceneNameBackground;
                break;
            // An unrecognised key falls back to the FFFFFFFF string, the same default that
            // ColorFooterText uses.
            default:
                hexValue += "FFFFFFFF";
                break;
        }

        ColorUtility.TryParseHtmlString(hexValue, out Color bgcolor);
        return bgcolor;

    }

    public void SetDefaultColor()
    {
        // Goes through the property setters, so each default is both cached and written to
        // PlayerPrefs.
        ColorFooterBackground = "272929FF";
        ColorFooterText = "FFFFFFFF";
        ColorTitleBackground="272929FF";
        ColorTitleText = "00B7FFFF";

        ColorSceneNameBackground = "FFFFFFFF";
        ColorSceneText = "0884FBFF";
    }
    /// <summary>
    /// Shared by all instances. OnInspectDraw does nothing while it is non-null, so a second color
    /// window is not opened over the first.
    /// </summary>
    public static InspectWindow Window;
    public void OnInspectDraw(string nameText,string value)
    {
        if (Window != null)
        {
            return;
        }

        InspectWindowUtils.GetTargetLocation("TextEditorProperties", out Vector3 location);
        // The window is drawn under the general canvas at a location looked up for the
        // TextEditorProperties key, and the user can close it.
        Window= RuntimeInspectEditor.Instance.DrawWindow(nameText, location, RuntimeAssets.Instance.GeneralCanvasTransform, false);
        Window.CanClose = true;
        Window.Add<InspectLabel>().Set(nameText);
        InspectBigColorPicker smallProp = Window.Add<InspectBigColorPicker>();
        // The picker starts from the stored color, and every change is saved immediately under the
        // same key through SetColor.
        smallProp.CurrentColor = GetColor(value);
        smallProp.onValueChanged.AddListener(c =>
        {
            SetColor(c,value);
        });
    }

    private void OnMouseModeChanged_EventHandler(int mode)
    {
        SelectedPresentMode = (PresentMode)mode;
    }

    public override void OnExit()
    {
        // Both containers are destroyed before base.OnExit clears the tracked inputs.
        if (languageContainer != null)
        {
            Destroy(languageContainer.gameObject);
            languageContainer = null;
        }

        Destroy(container.gameObject);
        base.OnExit();
    }

    /// <summary>
    /// Mouse mode 0 keeps the buttons as they are: LeftClick is Left and RightClick is Right. Any
    /// other mode swaps them, so LeftClick returns Right.
    /// </summary>
    public static int LeftClick
    {
        get
        {
            if ((int)SelectedMouseMode == 0)
            {
                return (int) PointerEventData.InputButton.Left;
            }
            else
            {
                return (int) PointerEventData.InputButton.Right;
            }
        }
    }
    
    public static int RightClick
    {
        get
        {
            if ((int)SelectedMouseMode != 0)
            {
                return (int) PointerEventData.InputButton.Left;
            }
            else
            {
                return (int) PointerEventData.InputButton.Right;
            }
        }
    }

    private List<string> GetMediaAnimationOptions()
    {
        var options = new List<string>();
        foreach (MediaAnimationType animationType in System.Enum.GetValues(typeof(MediaAnimationType)).Cast<MediaAnimationType>())
        {
            // Default is skipped, so the list has one fewer entry than the enum.
            if(animationType == MediaAnimationType.Default) continue;
            options.Add(MediaAnimationTypeTranslator.GetName(animationType));
        }

        return options;

    }

    private List<string> GetFavoriteElementVisibilityOptions()
    {
        var options = new List<string>();
        // One label per enum value, in the order Enum.GetValues returns them.
        foreach (FavoriteVisibilityOptions animationType in System.Enum.GetValues(typeof(FavoriteVisibilityOptions)).Cast<FavoriteVisibilityOptions>())
        {
            options.Add(FavoriteElementVisibilityTranslator.GetName(animationType));
        }

        return options;
    }


    private void OnDefaultAnimationTypeValueChanged_EventHandler(int newValue)
    {
        // Casts the dropdown index directly to the enum value and saves it.
        DefaultAnimationType = (MediaAnimationType) newValue;
    }


    private void OnPresentModeChanged_EventHandler(int arg0)
    {
        SelectedPresentMode = (PresentMode) arg0;
    }



    private void OnFavoriteElementVisibilityChanged_EventHandler(int newValue)
    {
        DefaultFavoriteVisibility = (FavoriteVisibilityOptions) newValue;
    }

    public override string GetTitle()
    {
        return STR.UserSettings;
    }

    public override string GetButtonTitle()
    {
        return STR.User;
    }
}
