/*
 * Provides string helpers for logging, for fixing file paths on Android and macOS, and for picking
 * Turkish or English text. Others escape plus signs in URLs, replace invalid path characters, and
 * change casing. The rest parse vectors and integer lists from text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class StringExtensions
{
    public static void Log(this string message)
    {
        Debug.Log(message);
    }

    public static void FixPathsForMac(this string[] paths)
    {
        // A null array is ignored. Entries are rewritten in place, so the caller's array is
        // changed.
        if (paths == null) return;

        for (int i = 0; i < paths.Length; i++)
            paths[i] = paths[i].FixPathForOSX();
    }

    public static string FixPathForAndroid(this string path)
    {
        if (path.Contains("://") ||
            path.Contains(":///"))
        {
            return path;
        }
        else
        {
            return "file://" + path;
        }
    }

    public static string FixPathForOSX(this string path)
    {
        return Uri.UnescapeDataString(path).Replace("file:///", "/");
    }

    public static string Localize(this string tr, string en)
    {
        // Returns the first argument when the init config is set to Turkish, and the second
        // otherwise.
        return Tools.GetInitConfig().IsTurkish ? tr : en;
    }

    public static string PrepareAsURL(this string url)
    {
        // Plus signs are swapped for a placeholder before Uri parsing, then the placeholder is
        // turned into %2B, so a literal + reaches the result as an encoded plus.
        var uri = new Uri(url.Replace("+", STR.Plus_Replacer));
        return uri.AbsoluteUri.Replace(STR.Plus_Replacer, "%2B");
    }

    public static string ReplaceUnsupportedCharacters(this string str)
    {
        // Replaces the control character U+0092 with an apostrophe.
        return str.Replace('\u0092', '\'');
    }

    public static string RemoveInvalidPathChars(this string path)
    {
        // Null or empty input is returned unchanged. Every invalid path character becomes an
        // underscore.
        if (!path.HasValue())
            return path;

        var invalids = Path.GetInvalidPathChars();
        for (int i = 0; i < invalids.Length; i++)
        {
            path = path.Replace(invalids[i], '_');
        }

        return path;
    }

    public static string RemoveInvalidFileNameChars(this string fileName)
    {
        // Null or empty input is returned unchanged. Every invalid file-name character, including
        // path separators, becomes an underscore.
        if (!fileName.HasValue())
            return fileName;

        var invalids = Path.GetInvalidFileNameChars();
        for (int i = 0; i < invalids.Length; i++)
        {
            fileName = fileName.Replace(invalids[i], '_');
        }

        return fileName;
    }

    public static string Quote(this string str)
    {
        return string.Format("'{0}'", str);
    }

    public static bool IsNullOrEmpty(this string str)
    {
        return string.IsNullOrEmpty(str);
    }

    public static bool HasValue(this string str)
    {
        return !string.IsNullOrEmpty(str);
    }

    public static string ToBeautyString(this string str)
    {
        // Underscores become spaces, and each word gets an upper-case first letter followed by a
        // space, so "map_marker" gives "Map Marker " with a trailing space. An empty part, from an
        // empty string or two separators in a row, makes FirstCharToUpper throw.
        var parts = str.Replace("_", " ").Split(' ');
        var builder = new StringBuilder();

        for (int i = 0; i < parts.Length; i++)
        {
            builder.Append(parts[i].FirstCharToUpper());
            builder.Append(" ");
        }

        return builder.ToString();
    }

    public static string FirstCharToUpper(this string input)
    {
        // First() throws on an empty string. The rest of the string after the first character is
        // kept unchanged.
        char first = input.First();
        return first.ToString().ToUpper(STR.CurrentCulture) + input.Substring(1);
    }

    public static string ToUpperLocal(this string s)
    {
        // The Turkish config uses tr-TR casing, where i becomes İ; otherwise the current culture
        // applies. Null or empty input is returned as is.
        if (s.HasValue())
            return s.ToUpper(Tools.GetInitConfig().IsTurkish ? new CultureInfo("tr-TR") : CultureInfo.CurrentCulture);

        return s;
    }

    public static Vector2 Parse_Vector2(this string strVector2)
    {
        // Expects "x,y" in invariant culture, so "12.5,3" gives (12.5, 3). Parts after the second
        // are ignored, and fewer than two parts throw.
        var strValues = strVector2.Split(',');
        return new Vector2((float)Double.Parse(strValues[0], CultureInfo.InvariantCulture), (float)Double.Parse(strValues[1], CultureInfo.InvariantCulture));
    }

    public static System.Collections.Generic.List<Vector2> Parse_Vector2List(this string strVectors2)
    {
        // Pairs are separated by single spaces, so "1,2 3,4" gives two vectors. A double or
        // trailing space yields an empty entry that fails to parse.
        var vectors = strVectors2.Split(' ');
        var vectors2 = new System.Collections.Generic.List<Vector2>();

        foreach (var v in vectors)
        {
            vectors2.Add(v.Parse_Vector2());
        }

        return vectors2;
    }

    public static System.Collections.Generic.List<int> Parse_IntList(this string strInts)
    {
        // Parses comma-separated integers in the current culture. Any non-numeric entry throws.
        var vectors = strInts.Split(',');
        var vectors2 = new System.Collections.Generic.List<int>();

        foreach (var v in vectors)
        {
            vectors2.Add(int.Parse(v));
        }

        return vectors2;
    }
}
