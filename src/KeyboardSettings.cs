/*
 * Manages key bindings. The defaults come from the Defaults of the KeyboardSettings asset under
 * Resources, and each binding's first and secondary KeyCode can be overridden by PlayerPrefs. The
 * bindings live in one static KeySession that is shared by every instance and by the static GetKey
 * and GetKeyDown queries, which load it on first use. On desktop the page builds a reset button
 * and a key selector, and it saves the bindings when the page is left.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewKeyboardSettings", menuName = "Settings/Create/KeyboardSettings")]
public class KeyboardSettings : SettingsBehaviour
{
    public KeySelectionData Defaults;

    private static KeySelectionData KeySession;

    private IN_OnlyText testComp;

    public static bool GetKey(Keys keyId)
    {
        // Returns early when no key is held, so the bindings are loaded and searched only while
        // there is input.
        if (!Input.anyKey)
            return false;
        if (KeySession == null)
            Load();
        return KeySession != null && KeySession.GetKey(keyId);
    }

    public static bool GetKeyDown(Keys keyId)
    {
        if (!Input.anyKeyDown)
            return false;
        if (KeySession == null)
            Load();
        return KeySession != null && KeySession.GetKeyDown(keyId);
    }

    public bool MenuItemContent
    {
        get; private set;
    }

    public override void OnStart()
    {
        if (Static.IsMobile)
        {
            Add<IN_OnlyText>().Set(STR.ThisFeatureIsNotAvaibleInMobilePlatform);
            return;
        }
        KeyboardSettingsMethod();
    }

    private void KeyboardSettingsMethod()
    {
        Debug.Log("KeyboardSettingsMethod");
        Add<IN_OnlyButton>().Set(STR.ReturnToDefault).OnClick(() =>
        {
            Tools.ConfirmPromptV1(STR.AskUserIfWantsToClearKeyboardSettings, () =>
            {
                // The JSON round trip makes a separate copy, so edits to KeySession never change
                // the asset's Defaults. Saving right after this overwrites any stored custom keys.
                KeySession = JsonUtility.FromJson<KeySelectionData>(JsonUtility.ToJson(Resources.Load<KeyboardSettings>("Settings/KeyboardSettings").Defaults));
                Save();
                Refresh();
            });
        });
        Load();
        Add<IN_KeySelector>().SetKeySelections(KeySession);
    }

     public static void Save()
    {
        foreach (KeySelection keySelection in KeySession)
        {
            // Each KeyCode is stored as an int under the binding id plus a suffix; for example, an
            // id of Jump gives Jump_id_1 and Jump_id_2.
            PlayerPrefs.SetInt(string.Format("{0}_id_1", keySelection.KeyId), (int)keySelection.FirstKey);
            PlayerPrefs.SetInt(string.Format("{0}_id_2", keySelection.KeyId), (int)keySelection.SecondaryKey);
        }
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        // Always rebuilds from the asset, so any unsaved changes held in KeySession are dropped. A
        // stored value replaces a default only where that preference exists.
        KeySession = JsonUtility.FromJson<KeySelectionData>(JsonUtility.ToJson(Resources.Load<KeyboardSettings>("Settings/KeyboardSettings").Defaults));
        using (IEnumerator<KeySelection> enumerator = KeySession.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeySelection keySelection = enumerator.Current;
                keySelection.FirstKey = (KeyCode)PlayerPrefs.GetInt(string.Format("{0}_id_1", keySelection.KeyId), (int)keySelection.FirstKey);
                keySelection.SecondaryKey = (KeyCode)PlayerPrefs.GetInt(string.Format("{0}_id_2", keySelection.KeyId), (int)keySelection.SecondaryKey);
            }
        }
    }

    public override void OnExit()
    {
        // On mobile no bindings page was built, so nothing is saved.
        if (Static.IsMobile)
        {
            base.OnExit();
            return;
        }
        
        Save();
        base.OnExit();
    }
    public override string GetTitle()
    {
        return STR.KeySettings;
    }

    public override string GetButtonTitle()
    {
        return STR.Keys;
    }
}
