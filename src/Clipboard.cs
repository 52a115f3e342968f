/*
 * Keeps a one-item clipboard. Copy writes the object as JSON to a file and stores its type name
 * and copy time in PlayerPrefs. Paste checks the stored type name against the requested type.
 * TimeoutControl expires the clipboard an hour after copying by deleting the file and the type
 * key.
 */
using System;
using UnityEngine;

public static class Clipboard
{
    const string KEY_CLIPBOARD_TYPE = "clipboard_type";
    const string KEY_CLIPBOARD_DATE = "clipboard_date";

    public static void TimeoutControl()
    {
        if (PlayerPrefs.HasKey(KEY_CLIPBOARD_DATE))
        {
            // The copy time is stored as a file-time number in a string, written by Copy with
            // ToFileTimeUtc, and read back here as UTC.
            DateTime date = DateTime.FromFileTimeUtc(long.Parse(PlayerPrefs.GetString(KEY_CLIPBOARD_DATE)));
            // For example, a copy made at 10:00 UTC and checked at 11:00 UTC is 1 hour old and
            // gets cleared.
            if ((DateTime.UtcNow - date).TotalHours >= 1)
            {
                if (FileManager.IsFileExist(PathOf.ClipboardFile))
                {
                    FileManager.DeleteFile(PathOf.ClipboardFile);
                }

                // Only the type key is removed; that alone makes CanPaste return false. The date
                // key stays, so later calls keep passing this check.
                PlayerPrefs.DeleteKey(KEY_CLIPBOARD_TYPE);
                PlayerPrefs.Save();
            }
        }
    }

    public static void Copy<T>(T o)
    {
        FileManager.WriteAllText(PathOf.ClipboardFile, JsonUtility.ToJson(o, FileManager.json_beautify));
        // The runtime type is recorded, not T. An object copied through a base-typed T is
        // therefore only pastable as its runtime type.
        PlayerPrefs.SetString(KEY_CLIPBOARD_TYPE, o.GetType().ToString());
        PlayerPrefs.SetString(KEY_CLIPBOARD_DATE, DateTime.Now.ToFileTimeUtc().ToString());
        PlayerPrefs.Save();
    }
    public static T Paste<T>()
    {
        try
        {
            // Any read or parse failure returns default instead of throwing.
            return JsonUtility.FromJson<T>(FileManager.ReadAllText(PathOf.ClipboardFile));
        }
        catch { return default; }
    }

    public static bool CanPaste(Type type)
    {
        // Type.ToString gives the same full name that Copy stored, so both overloads compare like
        // with like.
        return PlayerPrefs.HasKey(KEY_CLIPBOARD_TYPE) && PlayerPrefs.GetString(KEY_CLIPBOARD_TYPE, string.Empty).Equals(type.ToString());
    }
    public static bool CanPaste<T>()
    {
        return PlayerPrefs.HasKey(KEY_CLIPBOARD_TYPE) && PlayerPrefs.GetString(KEY_CLIPBOARD_TYPE, string.Empty).Equals(typeof(T).ToString());
    }

    public static bool TryPaste<T>(out T value)
    {
        if (CanPaste(typeof(T)))
        {
            value = Paste<T>();
            return true;
        }
        value = default;
        return false;
    }
}
