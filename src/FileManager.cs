/*
 * Wraps file dialogs and System.IO operations behind static helpers used across the app. The panel
 * methods choose between the SimpleFileBrowser dialog when Static.IsMobile is true and the
 * StandaloneFileBrowser panels otherwise, and hand results back through caller-supplied callbacks
 * rather than return values. Most file and directory helpers check existence first, then catch
 * exceptions and log them with Debug instead of throwing, so callers see those failures only in
 * the log. The JSON helpers go through Unity's JsonUtility, and CopyDirectory drives the recursive
 * _CopyDirectory, which calls CreateDirectory for each destination level.
 */
using SFB;
using SimpleFileBrowser;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;

public static class FileManager
{
    /// <summary>
    /// Read by SaveAsJson on every call as JsonUtility's pretty-print argument, so setting it false
    /// makes every later save compact.
    /// </summary>
    public static bool json_beautify = true;

    #region Panel
    public static void LoadFilePanel(
        string[] allowedExtensions, 
        Action<string[]> OnLoadFileSelected,
        Action OnLoadFileCancel,
        bool multiSelect,
        string windowTitle, string selectButtonText, 
        string defaultDirectory = "")
    {
        // A single filter entry, labelled with the window title, carries every allowed extension,
        // so the panel offers one combined file type.
        ExtensionFilter windowFilter = new ExtensionFilter(windowTitle, allowedExtensions);
        // The returned paths go straight to OnLoadFileSelected with no count or emptiness check,
        // so that callback must handle whatever the panel returns for a dismissed selection.
        var paths = StandaloneFileBrowser.OpenFilePanel(windowTitle, defaultDirectory, new[] { windowFilter }, multiSelect);
        OnLoadFileSelected?.Invoke(paths);
    }

    /// <summary>
    /// On the mobile path the callbacks run later from the dialog; on the desktop path one of them
    /// runs before this method returns.
    /// </summary>
    public static void SelectFolderPanel(Action<string> OnSelectFolder, Action OnSelectFolderCancel, string windowTitle, string selectButtonText, string defaultDirectory)
    {
        if (Static.IsMobile)
        {
            // Without granted permission no dialog opens and neither callback runs; the user only
            // sees a warning.
            if (FileBrowser.CheckPermission() == FileBrowser.Permission.Granted)
            {
                // The third argument, true, makes this dialog pick folders rather than files.
                FileBrowser.ShowLoadDialog(folder => { OnSelectFolder?.Invoke(folder); },
                                           () => { OnSelectFolderCancel?.Invoke(); },
                                           true,
                                           defaultDirectory,
                                           windowTitle, selectButtonText);
            }
            else
            {
                Tools.WarningMessage(STR.RequiresReadWritePermission);
            }
        }
        else
        {
            // Multi-select is off, so only the first entry is used, and an empty array is treated
            // as a cancel.
            string[] folder = StandaloneFileBrowser.OpenFolderPanel(windowTitle, defaultDirectory, false);
            if (folder.Length > 0)
            {
                OnSelectFolder?.Invoke(folder[0]);
            }
            else
            {
                OnSelectFolderCancel?.Invoke();
            }
        }
    }

    /// <summary>
    /// OnSaveFileCancel is reached only on the mobile branch; on desktop, every outcome goes
    /// through OnSaveFileSelected.
    /// </summary>
    public static void SaveFilePanel(string fileExtension, Action<string> OnSaveFileSelected, Action OnSaveFileCancel, string windowTitle, string saveButtonText, string defaultDirectory, string defaultFileName)
    {
        if (Static.IsMobile)
        {
            if (FileBrowser.CheckPermission() == FileBrowser.Permission.Granted)
            {
                // The filter is applied to FileBrowser before the dialog opens, so the save dialog
                // lists only files with that extension.
                FileBrowser.SetFilters(true, new FileBrowser.Filter(windowTitle, fileExtension));
                FileBrowser.ShowSaveDialog(path => { OnSaveFileSelected?.Invoke(path); },
                                           () => { OnSaveFileCancel?.Invoke(); },
                                           false,
                                           defaultDirectory,
                                           windowTitle, saveButtonText);
            }
            else
            {
                Tools.WarningMessage(STR.RequiresReadWritePermission);
            }
        }
        else
        {
            // The path is forwarded without a check, so OnSaveFileSelected must handle the value
            // returned for a dismissed panel.
            string path = StandaloneFileBrowser.SaveFilePanel(windowTitle, defaultDirectory, defaultFileName, fileExtension);
            OnSaveFileSelected?.Invoke(path);
        }
    }
    #endregion

    /// <summary>
    /// Adds the byte length of every file under p, subfolders included, then formats the total; a
    /// missing p throws from Directory.GetFiles, because nothing here catches it.
    /// </summary>
    public static string GetDirectorySize(string p)
    {
        string[] a = Directory.GetFiles(p, "*.*", SearchOption.AllDirectories);
        // A long total avoids the overflow an int would hit once the files add up to more than
        // about 2 GB.
        long size = 0;
        foreach (string name in a)
        {
            FileInfo info = new FileInfo(name);
            size += info.Length;
        }
        return FileSizeFormatter.FormatSize(size);
    }

    /// <summary>
    /// Returns megabytes as a float by adding each GetFileSize result; an empty array gives 0, and
    /// a missing file throws from FileInfo.Length.
    /// </summary>
    public static float GetFilesSize(string[] filePaths)
    {
        float desiredSize = 0;
        for (int i = 0; i < filePaths.Length; i++)
        {
            desiredSize += GetFileSize(filePaths[i]);
        }
        return desiredSize;
    }

    public static float GetFileSize(string filePath)
    {
        // Divides bytes by 1048576; for example, 5242880 bytes gives 5.0.
        return new FileInfo(filePath).Length / (1024f * 1024f);
    }

    /// <summary>
    /// Joins the parts by plain concatenation with the platform separator, unlike Path.Combine, so
    /// separators are neither trimmed nor merged. For example, on Windows ("C:\data", "maps",
    /// "a.json") gives C:\data\maps\a.json, while ("C:\data\", "maps") gives C:\data\\maps. At
    /// least one part is required, since dosyalar[0] is read unconditionally.
    /// </summary>
    public static string CombinePaths(params string[] dosyalar)
    {
        char slash = Path.DirectorySeparatorChar;
        string tamDosyaAdi = dosyalar[0];

        for (int i = 1; i < dosyalar.Length; i++)
        {
            tamDosyaAdi += slash + dosyalar[i];
        }

        return tamDosyaAdi;
    }

    public static bool IsDirectoryExist(string hedef_dizin) { return Directory.Exists(hedef_dizin); }
    public static bool IsFileExist(string filePath) { return File.Exists(filePath); }

    /// <summary>
    /// An existing directory returns early, so gizli marks only newly created directories as
    /// hidden; creation errors are logged, not thrown.
    /// </summary>
    public static void CreateDirectory(string adres, bool gizli = false)
    {
        if (IsDirectoryExist(adres))
        {
            return;
        }

        try
        {
            var info = Directory.CreateDirectory(adres);
            // Directory stays in the mask so the attributes still describe a folder while Hidden
            // is added.
            if (gizli) info.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
        }
        catch (Exception e)
        {
            Debug.LogError(e + Environment.NewLine + "Klasör Oluşturulamadı: " + adres);
        }
    }

    /// <summary>
    /// A missing directory is a silent no-op; with recursive false, a non-empty directory fails and
    /// the error is only logged.
    /// </summary>
    public static void DeleteDirectory(string adres, bool recursive)
    {
        if (!IsDirectoryExist(adres)) { return; }
        try
        {
            Directory.Delete(adres, recursive);
        }
        catch (Exception e)
        {
            Debug.LogError(e + Environment.NewLine + "Klasör Silinemedi: " + adres);
        }
    }

    public static void DeleteFile(string adres)
    {
        if (!File.Exists(adres)) { return; }
        try
        {
            File.Delete(adres);
        }
        catch (Exception e)
        {
            Debug.LogError(e + Environment.NewLine + "Dosya Silinemedi: " + adres);
        }
    }

    /// <summary>
    /// Equals compares the two strings exactly and case-sensitively, so differently written paths
    /// to the same file still reach File.Move. Failures such as an existing destination go to
    /// Debug.Log, not LogError.
    /// </summary>
    public static void MoveFile(string kaynak, string hedef)
    {
        if (Equals(kaynak, hedef)) { return; }
        try
        {
            File.Move(kaynak, hedef);
            Debug.Log("Dosya Taşındı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef);
        }
        catch (Exception e)
        {
            Debug.Log(e + Environment.NewLine + "Dosya Taşınamadı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef); ;
        }
    }

    public static void MoveDirectory(string kaynak, string hedef)
    {
        if (Equals(kaynak, hedef)) { return; }

        try
        {
            Directory.Move(kaynak, hedef);
            Debug.Log("Klasör Taşındı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef);
        }
        catch (Exception e)
        {
            Debug.Log(e + Environment.NewLine + "Klasör Taşınamadı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef); ;
        }

    }

    /// <summary>
    /// File.Copy runs without overwrite, so an existing hedef makes the copy fail and only the
    /// error is logged.
    /// </summary>
    public static void CopyFile(string kaynak, string hedef)
    {
        if (Equals(kaynak, hedef)) { return; }

        try
        {
            File.Copy(kaynak, hedef);
            Debug.Log("Dosya Kopyalandı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef);
        }
        catch (Exception e)
        {
            Debug.LogError(e + Environment.NewLine + "Dosya Kopyalanamadı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef); ;
        }
    }

    /// <summary>
    /// Any exception anywhere in the tree stops the copy and is logged once here; files copied
    /// before the failure remain at hedef.
    /// </summary>
    public static void CopyDirectory(string kaynak, string hedef)
    {
        if (Equals(kaynak, hedef)) { return; }

        try
        {
            _CopyDirectory(kaynak, hedef);
            Debug.Log("Klasör Kopyalandı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef);
        }
        catch (Exception e)
        {
            Debug.LogError(e + Environment.NewLine + "Klasör Kopyalanamadı: Kaynak: " + kaynak + Environment.NewLine + "Hedef: " + hedef); ;
        }
    }

    /// <summary>
    /// These three wrappers add no handling, so, unlike the helpers above, they let IO exceptions
    /// reach the caller.
    /// </summary>
    public static void WriteAllText(string path, string text)
    {
        File.WriteAllText(path, text);
    }

    public static string ReadAllText(string hedef_dosya)
    {
        return File.ReadAllText(hedef_dosya);
    }

    public static void WriteAllBytes(string hedef_dosya, byte[] bytes)
    {
        File.WriteAllBytes(hedef_dosya, bytes);
    }

    /// <summary>
    /// JsonUtility writes only serializable fields; any failure is logged with the object's type
    /// and the path, and the method returns normally.
    /// </summary>
    public static void SaveAsJson(object dataObject, string filePath)
    {
        try
        {
            var json = JsonUtility.ToJson(dataObject, json_beautify);
            File.WriteAllText(filePath, json);
        }
        catch (Exception e) { Debug.LogError("SaveAsJson Failed: " + dataObject.GetType() + Environment.NewLine + "Path: " + filePath + "   Error: " + e.Message); }
    }

    /// <summary>
    /// Extension method that fills the existing instance from a file instead of creating a new
    /// object, and returns true only when both the read and the apply succeed. The nested try
    /// blocks keep read errors and JSON errors apart in the log.
    /// </summary>
    public static bool FromJsonOverwrite(this object sinif, string filePath)
    {
        if (!IsFileExist(filePath))
        {
            Debug.LogWarning("Böyle bir dosya bulunamadı: " + filePath);
            return false;
        }

        try
        {
            var json = ReadAllText(filePath);
            try
            {
                JsonUtility.FromJsonOverwrite(json, sinif);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Json Uygulanamadı: " + sinif.GetType() + "  Hata: " + e.Message);
                return false;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Json Okunamadı: " + filePath + "   Hata: " + e.Message);
            return false;
        }
    }

    #region Özel Kullanım
    /// <summary>
    /// Has no error handling of its own, so exceptions propagate to CopyDirectory. Files are copied
    /// with overwrite false, so a same-named file already in the destination throws.
    /// </summary>
    static void _CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs = true)
    {
        DirectoryInfo dir = new DirectoryInfo(sourceDirName);
        if (!dir.Exists)
            throw new DirectoryNotFoundException("Kaynak dizin bulunamadı: " + sourceDirName);

        DirectoryInfo[] dirs = dir.GetDirectories();

        // CreateDirectory logs instead of throwing, so a failed creation shows up as an exception
        // from the next CopyTo.
        if (!IsDirectoryExist(destDirName)) CreateDirectory(destDirName);

        foreach (FileInfo file in dir.GetFiles())
        {
            string tempPath = Path.Combine(destDirName, file.Name);
            file.CopyTo(tempPath, false);
        }

        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in dirs)
            {
                string tempPath = Path.Combine(destDirName, subdir.Name);
                // Mirrors each subfolder under the same name; for source A containing b/c.txt and
                // destination B, this creates B/b and copies c.txt into it.
                _CopyDirectory(subdir.FullName, tempPath, copySubDirs);
            }
        }
    }

    #endregion
}
