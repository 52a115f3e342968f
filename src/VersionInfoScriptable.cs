/*
 * Asset that wraps a VersionInfo value, copies it as JSON to the clipboard from its context menu,
 * and converts implicitly to the wrapped value.
 */
using LicenseServer;
using UnityEngine;

[CreateAssetMenu(fileName = "Config", menuName = "Config/Create/VersionConfig")]
public class VersionInfoScriptable : ScriptableObject
{
    [ContextMenuItem("Copy as JSON", nameof(CopyVersionInfo))]
    public VersionInfo Data;

    public void CopyVersionInfo()
    {
        // TextEditor serves as a clipboard helper: selecting and copying puts the JSON on the
        // system clipboard, and the text is then cleared.
        TextEditor te = new TextEditor();
        te.text = JsonUtility.ToJson(Data);
        te.SelectAll();
        te.Copy();
        te.text = string.Empty;
    }

    public static implicit operator VersionInfo(VersionInfoScriptable scr)
    {
        // Converting a null asset throws here, because Data is read from it.
        return scr.Data;
    }
}
