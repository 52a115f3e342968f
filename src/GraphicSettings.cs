/*
 * Builds the desktop graphics settings page: a full-screen toggle, a VSync dropdown, and a
 * post-processing toggle next to a comparison image chosen by language. The VSync and
 * post-processing choices are kept in PlayerPrefs through static properties, and VSync is also
 * pushed to QualitySettings when it is set. On mobile, only a not-available notice is added and
 * nothing else is built, which is why OnExit checks the container for null before destroying it.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using Button = UnityEngine.UI.Button;

[CreateAssetMenu(fileName = "NewGraphicSettings", menuName = "Settings/Create/GraphicSettings")]
public class GraphicSettings : SettingsBehaviour
{
    public static bool IsPostProcessingOn
    {
        // Stored as 1 or 0 with a default of 1, so post-processing counts as on until the player
        // turns it off.
        get { return PlayerPrefs.GetInt("IsPostProcessingOn", 1) == 1; }
        set { PlayerPrefs.SetInt("IsPostProcessingOn", value ? 1 : 0); }
    }

    private InspectContainer container;

    public static int VsyncCount
    {
        get
        {
            return PlayerPrefs.GetInt("VsyncCount", 0);
        }
        // Applies the count to QualitySettings before saving it. The getter reads only the stored
        // preference, which defaults to 0.
        private set
        {
            QualitySettings.vSyncCount = value;
            PlayerPrefs.SetInt("VsyncCount", value);
        }
    }
    private IN_OnlyText onlyText;

    public override void OnStart()
    {
        if (Static.IsMobile)
        {
            Add<IN_OnlyText>().Set(STR.ThisFeatureIsNotAvaibleInMobilePlatform);
            return;
        }
        container = GetTransform().ToInspectContainer();
        var inspectToggle = container.Add<InspectToggle>().Set(STR.FullScreen, Screen.fullScreen);
        inspectToggle.OnToggleChanged.AddListener(bValue =>
        {
            if (bValue)
            {
                Screen.SetResolution(Screen.currentResolution.width,Screen.currentResolution.height,true);
            }
            else
            {
                Screen.SetResolution(Screen.currentResolution.width,Screen.currentResolution.height,false);
            }
            // Re-reads Screen.fullScreen so the toggle shows the state Screen reports rather than
            // only the state that was requested.
            inspectToggle.SetToggle(Screen.fullScreen);
        });
        inspectToggle.SetFontSize(80);
        inspectToggle.Height = 70;

        // The values are 0 to 3 in order, so a position in the dropdown equals the VSync count it
        // stands for.
        List<int> vSyncOptions = new List<int>
        {
            0, 1, 2, 3
        };
        Add<IN_InspectDropdown>().SetOptions(vSyncOptions.ConvertAll(VsyncTranslator),(VsyncCount)).AddOnValueChangedListener ( OnVsyncSettingChanged).SetText("VSync");
        InspectDivider divider = container.Add<InspectDivider>();
        InspectGroupContainer groupContainer = container.Add<InspectGroupContainer>();
        
        var spr = groupContainer.Add<InspectImage>();
        spr.transform.localScale = Vector3.one;
        spr.SetInteractable(false);
        // Chooses the comparison sprite by language: post_processing_comparison_tr when the config
        // is Turkish, otherwise post_processing_comparison_en.
        string lang = Tools.GetInitConfig().IsTurkish ? "tr" : "en";
        spr.Set(GetSprite("post_processing_comparison_"+lang));

        spr.LayoutElement.flexibleWidth = 1;
        spr.LayoutElement.preferredHeight = 500;
        spr.Image.transform.localScale = Vector3.one;
        spr.BackgroundColor = Color.clear;

        var inspectToggleppt = groupContainer.Add<InspectToggle>().Set(STR.PostProcessing, IsPostProcessingOn);
        inspectToggleppt.OnToggleChanged.AddListener(bValue =>
        {
            IsPostProcessingOn = bValue;
        });
        inspectToggleppt.SetFontSize(80);
        inspectToggleppt.Height = 55;
    }

    private string VsyncTranslator(int i)
    {
        switch (i)
        {
            case 0:
                return STR.OffBestPerformance;
            case 1:
                return STR.Low;
            case 2:
                return STR.Medium;
            case 3:
                return STR.High;
            default:
                // Values outside 0 to 3 fall back to their plain number.
                return i.ToString();
        }
    }

    private void OnVsyncSettingChanged(int newVsync)
    {
        if (newVsync != 0)
        {
            // The warning is created once and kept in onlyText, so repeated non-zero choices do
            // not stack extra copies.
            if (onlyText == null)
            {
                onlyText = Add<IN_OnlyText>().Set("<b>Uyarı</b> : Vsync performansı kayda değer oranda düşürebilir.", Color.red, 27);
            }
        }
        else
        {
            if (onlyText != null)
            {
                // Choosing 0 blanks the warning text but keeps the component for reuse.
                onlyText.Set(string.Empty);
            }
        }
        VsyncCount = newVsync;
    }
    public override void OnExit()
    {
        if (container != null)
        {
            if (container.gameObject != null)
            {
                Destroy(container.gameObject);
            }
        }
        base.OnExit();

    }
    public override string GetTitle()
    {
        return STR.GraphicsSettings;
    }

    public override string GetButtonTitle()
    {
        return STR.Graphics;
    }
}
public class ImageResolution
{
    public int Width;
    public int Height;

    public override string ToString()
    {
        return Width + "x" + Height;
    }
}
