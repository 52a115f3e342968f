/*
 * Project-wide settings asset, created from the asset menu, that holds version, language, server,
 * data transfer, map and resolution options. Most values are plain serialized fields. The computed
 * properties read user settings through translator classes each time they are accessed. IsTurkish
 * works out the UI language once per session and caches it in a static field shared by all
 * instances. It checks, in order, a fixed default when the option is disabled, then a stored
 * preference, then the current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DataServer;
using UnityEngine;

[CreateAssetMenu(fileName = "Config", menuName = "Config/Create/InitConfig")]
public class InitConfig : ScriptableObject
{
    [Header("Versions")] public VersionInfoScriptable VersionInfo;
    public int DataModelVersion;

    [Header("Language")] public bool IsLanguageOptionDisabled;
    public bool IsDefaultTurkish;

    /// <summary>
    /// -1 means the language is not yet resolved, 0 means Turkish and 1 means the other language.
    /// </summary>
    private static int languageValue = -1;
    private const string LanguagePrefKey = "LANGUAGE_PREF_KEY";

    public bool IsTurkish
    {
        get
        {
            // When the option is disabled the fixed default is returned, and neither the cache nor
            // the preference is consulted.
            if (IsLanguageOptionDisabled)
            {
                return IsDefaultTurkish;
            }

            if (languageValue == -1)
            {
                if (PlayerPrefs.HasKey(LanguagePrefKey))
                {
                    // A stored preference wins over the current culture.
                    languageValue = PlayerPrefs.GetInt(LanguagePrefKey, 0);
                }
                else if (CultureInfo.CurrentCulture.Name.Equals("tr-TR"))
                {
                    // A tr-TR culture gives Turkish without writing the preference, so the culture
                    // is checked again in each new session until a language is chosen.
                    languageValue = 0;
                }
                else
                {
                    languageValue = 1;
                    // Any other culture stores 1 right away, so later sessions keep the other
                    // language even if the culture changes to tr-TR.
                    PlayerPrefs.SetInt(LanguagePrefKey, languageValue);
                }
            }

            return languageValue == 0;
        }
        set
        {
            // The setter writes and saves the preference and updates the cache even while the
            // option is disabled, though the getter then ignores both.
            PlayerPrefs.SetInt(LanguagePrefKey, value ? 0 : 1);
            PlayerPrefs.Save();

            languageValue = value ? 0 : 1;
        }
    }

    [Header("Test Servers")] public bool UseTestServer;
    public bool UseOldVersion;
    public DataServerConfig TestServerConfig;

    [Header("Data Transfer")] public float MaxSizePerFileInitial;

    public int ParallelDownloadLimit
    {
        get
        {
            if (Static.IsMobile)
            {
                // This is integer division: a translated limit of 25 with the default divisor of 2
                // gives 12.
                return ParallelDownloadLimitTranslator.GetValue(UserSettings.ParallelDownloadLimit) / ParallelDownloadLimit_MobileDivide;
            }
            else
            {
                return ParallelDownloadLimitTranslator.GetValue(UserSettings.ParallelDownloadLimit);
            }
        }
    }

    [Header("Release Servers")] public string LicenseWAN = "https://license.example";

    [Header("Maps")] public int TileResolution;

    public ImageResolution ResolutionHigh = new ImageResolution() { Width = 1920, Height = 1080 };
    public ImageResolution ResolutionNormal = new ImageResolution() { Width = 1280, Height = 720 };
    public ImageResolution ResolutionLow = new ImageResolution() { Width = 960, Height = 540 };

    public int ParallelDownloadLimit_Low = 10;
    public int ParallelDownloadLimit_Normal = 20;
    public int ParallelDownloadLimit_High = 30;

    public int ParallelDownloadLimit_MobileDivide = 2;

    public ImageResolution ImageResolutionLimit
    {
        get
        {
            return ImageResolutionTranslator.GetValue(UserSettings.ImageResolutionLimit);
        }
    }

    public List<FileFormat> FileFormatsWithPreviews = new List<FileFormat> { FileFormat.jpg, FileFormat.mp4, FileFormat.png };


    [Header("Misc")] public bool TableSources;
    public bool OnlineStore;
    public int MaximumMarkerNameLength = 50;
}
