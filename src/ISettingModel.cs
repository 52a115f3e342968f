/*
 * Supplies a title, an icon sprite and a button title for a setting.
 */
using UnityEngine;

public interface ISettingModel
{
    string GetTitle();
    Sprite GetIcon();
    string GetButtonTitle();
}
