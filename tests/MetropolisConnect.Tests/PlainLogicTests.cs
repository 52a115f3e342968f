/*
 * Checks pieces of logic that need no scene. These are how InitConfig picks the language from a
 * stored preference, the current culture and the disabled-option setting, XMath's conversion
 * between coordinates and map meters, TileIdentifier's tile numbers and equality, and the string
 * helpers. The constructor gives every test a new temporary data folder and then clears the cached
 * language, so preferences start empty and the first IsTurkish read behaves as on a first launch.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PlainLogicTests
{
    public PlainLogicTests()
    {
        // xUnit builds a new instance for each test, so each test gets its own empty folder.
        Player.Reset(Directory.CreateTempSubdirectory().FullName);
        Relaunch();
    }

    [Fact]
    public void LanguageChoice_StoredPreferenceWins_OnlyTrTRPicksTurkish_DisabledOptionGivesDefault()
    {
        var config = ScriptableObject.CreateInstance<InitConfig>();
        // The culture belongs to the whole thread, so it is saved here and put back in the finally
        // block whatever the asserts do.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // The neutral "tr" culture is not "tr-TR", so this read gives the other language and
            // stores 1 as the preference.
            CultureInfo.CurrentCulture = new CultureInfo("tr");
            Assert.False(config.IsTurkish);
            Assert.Equal(1, PlayerPrefs.GetInt("LANGUAGE_PREF_KEY", -1));

            Relaunch();
            PlayerPrefs.DeleteKey("LANGUAGE_PREF_KEY");
            // With nothing stored and "tr-TR", the answer is Turkish, and this choice from the
            // culture is not written back.
            CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
            Assert.True(config.IsTurkish);
            Assert.False(PlayerPrefs.HasKey("LANGUAGE_PREF_KEY"));

            Relaunch();
            // A stored 1 outranks the "tr-TR" culture.
            PlayerPrefs.SetInt("LANGUAGE_PREF_KEY", 1);
            Assert.False(config.IsTurkish);

            // The setter stores the choice, so it holds after the relaunch.
            config.IsTurkish = true;
            Relaunch();
            Assert.True(config.IsTurkish);

            // With the option disabled, IsDefaultTurkish decides even over a stored Turkish
            // preference.
            config.IsLanguageOptionDisabled = true;
            config.IsDefaultTurkish = false;
            Assert.False(config.IsTurkish);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // A new launch: the language is read again from the preferences and the culture.
    static void Relaunch()
    {
        // The field is static, so it outlives config instances; if it were renamed, GetField would
        // return null and this line would throw.
        typeof(InitConfig).GetField("languageValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
    }

    [Fact]
    public void Coordinates_ConvertToMapMetersAndBack()
    {
        // The first component maps to x: 90 gives 32768 meters, and the origin stays at zero.
        var meters = XMath.CoordinatesToMeters(new[] { new Vector2(0f, 0f), new Vector2(90f, 0f), new Vector2(29f, 41f) });
        Assert.Equal(Vector2.zero, meters[0]);
        Assert.Equal(32768f, meters[1].x, 1);
        Assert.True(meters[2].y > 0f);

        // Converting back must return the input to three decimals.
        var back = XMath.MetersToCoordinates(meters);
        Assert.Equal(29f, back[2].x, 3);
        Assert.Equal(41f, back[2].y, 3);
    }

    [Fact]
    public void TileNumbering_ShiftsCentredCoordinatesAndFlipsRows()
    {
        // At zoom 3 the grid is 8 tiles a side; shifting by half of that takes centred x -4 to 0,
        // and the flipped row 3 comes out as 1.
        var tile = new TileIdentifier { ZoomLevel = 3, Coordinates = new Vector2Int(-4, 3), MapType = 1 };
        Assert.Equal(0, tile.GetTileX());
        Assert.Equal(1, tile.GetTileY());
        // Map type and zoom level both take part in equality.
        Assert.NotEqual(tile, new TileIdentifier { ZoomLevel = 3, Coordinates = new Vector2Int(-4, 3), MapType = 2 });
        Assert.NotEqual(tile, new TileIdentifier { ZoomLevel = 4, Coordinates = new Vector2Int(-4, 3), MapType = 1 });
    }

    [Fact]
    public void TextHelpers_ParseVectorsAndCleanFileNames()
    {
        // A space separates points and a comma separates x from y, with '.' as the decimal point.
        var points = "1.5,2 -3,4.25".Parse_Vector2List();
        Assert.Equal(new Vector2(1.5f, 2f), points[0]);
        Assert.Equal(new Vector2(-3f, 4.25f), points[1]);
        Assert.Equal(new System.Collections.Generic.List<int> { 3, 14, 7 }, " 3,14 , 7".Parse_IntList());
        Assert.Equal("a_b", "a/b".RemoveInvalidFileNameChars());
        // Two spaces in a row leave an empty entry, which does not parse.
        Assert.Throws<System.FormatException>(() => "1,2  3,4".Parse_Vector2List());
    }
}
