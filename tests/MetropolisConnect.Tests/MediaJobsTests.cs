using System;
using System.IO;
using System.Linq;
using System.Reflection;
using OSMMapProvider;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// Jobs that run through the engine stand-in's image, network and media parts: importing a picture (FileWizard's
/// import, texture decode over a file:// request, downsizing, JPEG encoding), importing a video (its preview frame
/// from the video player) and loading a cached map tile (tile provider, file:// texture request). The first scene
/// (Tools, FileWizard) is the start's.
/// </summary>
public class MediaJobsTests : IDisposable
{
    private readonly string dataFolder;

    public MediaJobsTests()
    {
        dataFolder = Directory.CreateTempSubdirectory("metropolis-media-").FullName;
        Player.Reset(dataFolder);
        // A fresh process starts with the program's paths unset; Tools.Awake then sets them under the data folder.
        PathOf.Initialize();
        StartScenes.RegisterScenes(withLoginController: false);
        SceneManager.LoadScene(0);
        Player.RunFrames(2);
    }

    public void Dispose()
    {
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void ImportedPictureIsStoredAsDownsizedJpegWithA128PxPreviewAndQueuedForUpload()
    {
        // A 2400x800 PNG, left half red, right half blue (the gallery imports every picture as JPEG); the default
        // limit is the high resolution, 1920x1080.
        string picture = Path.Combine(dataFolder, "kent.png");
        File.WriteAllBytes(picture, TwoColourPicture(2400, 800, Color.red, Color.blue).EncodeToPNG());

        XFile imported = null;
        FileWizard.ImportFile(FileFormat.jpg, picture, xFile => imported = xFile);
        Assert.True(Player.RunUntil(() => imported != null));

        Assert.Equal("kent", imported.Name);
        Assert.StartsWith(dataFolder, imported.ReadDataPath);
        Texture2D data = ReadJpeg(imported.ReadDataPath);
        Assert.Equal((1920, 640), (data.width, data.height));
        AssertNear(Color.red, data.GetPixel(100, 320));
        AssertNear(Color.blue, data.GetPixel(1820, 320));

        Assert.StartsWith(dataFolder, imported.ReadPreviewDataPath);
        Texture2D preview = ReadJpeg(imported.ReadPreviewDataPath);
        Assert.Equal((128, 43), (preview.width, preview.height));
        AssertNear(Color.red, preview.GetPixel(10, 21));

        Assert.True(File.Exists(imported.ReadXFilePath));
        Assert.Contains(imported, FileWizard.Instance.UploadList);
        Assert.Contains("\"CacheId\": " + imported.CacheId, File.ReadAllText(PathOf.UploadListFile));
    }

    [Fact]
    public void ImportedVideoIsStoredWithA128PxPreviewFrame()
    {
        // The first scene's Tools holds the video player that takes the preview frame.
        Tools.Instance.VideoPlayer = Tools.Instance.gameObject.AddComponent<VideoPlayer>();
        string video = Path.Combine(dataFolder, "tanitim.mp4");
        byte[] videoBytes = Mp4(1280, 720, 3);
        File.WriteAllBytes(video, videoBytes);

        XFile imported = null;
        FileWizard.ImportFile(FileFormat.mp4, video, xFile => imported = xFile);
        Assert.True(Player.RunUntil(() => imported != null));

        Assert.StartsWith(dataFolder, imported.ReadDataPath);
        Assert.Equal(videoBytes, File.ReadAllBytes(imported.ReadDataPath));
        Texture2D preview = ReadJpeg(imported.ReadPreviewDataPath);
        Assert.Equal((128, 72), (preview.width, preview.height));
        Assert.False(Tools.Instance.VideoPreviewGeneratorBusy);
        Assert.False(Tools.Instance.VideoPlayer.isPlaying);

        // A file the video player cannot read ends its import too, without a preview, and frees the generator.
        string unreadable = Path.Combine(dataFolder, "bozuk.mp4");
        File.WriteAllText(unreadable, "video değil");
        XFile unreadableImport = null;
        FileWizard.ImportFile(FileFormat.mp4, unreadable, xFile => unreadableImport = xFile);
        Assert.True(Player.RunUntil(() => unreadableImport != null), "the import of an unreadable video did not end");
        Assert.False(Tools.Instance.VideoPreviewGeneratorBusy);
        Assert.False(FileWizard.IsImporting);
    }

    [Fact]
    public void CachedMapTileLoadsFromDiskThroughTheTileProvider()
    {
        // The provider asset as Resources/TileProviders holds it; MapsConfig collects it in Awake.
        OSMTileProvider osm = ScriptableObject.CreateInstance<OSMTileProvider>();
        osm.name = "OSM";
        osm.Id = 7;
        Player.RegisterResource("TileProviders/OSM", osm);
        // A fresh process has collected no providers yet (the flag is static).
        typeof(MapsConfig).GetField("isTileProvidersCollected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        new GameObject("MapsConfig").AddComponent<MapsConfig>();

        var tile = new TileIdentifier { ZoomLevel = 3, Coordinates = new Vector2Int(-1, 2), MapType = osm.Id };
        Assert.StartsWith(dataFolder, tile.GetFilePath());
        Directory.CreateDirectory(tile.GetFolderPath());
        File.WriteAllBytes(tile.GetFilePath(), TwoColourPicture(256, 256, Color.green, Color.blue).EncodeToPNG());
        int requestsBefore = Tools.TileRequestCounter;

        Texture2D loaded = null;
        bool failed = false;
        tile.GetTileTexture2D((t, texture) => loaded = texture, t => failed = true);
        Assert.True(Player.RunUntil(() => loaded != null || failed));

        Assert.False(failed);
        Assert.Equal((256, 256), (loaded.width, loaded.height));
        AssertNear(Color.green, loaded.GetPixel(10, 128));
        AssertNear(Color.blue, loaded.GetPixel(245, 128));
        Assert.Equal(requestsBefore, Tools.TileRequestCounter);
    }

    private static Texture2D TwoColourPicture(int width, int height, Color left, Color right)
    {
        var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                texture.SetPixel(x, y, x < width / 2 ? left : right);
            }
        }
        texture.Apply();
        return texture;
    }

    // The headers of an MP4 file (no media data): the movie's length and one video track's picture size.
    private static byte[] Mp4(int width, int height, int seconds)
    {
        var mvhd = new byte[100];
        BigEndian(mvhd, 12, 1000);
        BigEndian(mvhd, 16, (uint)seconds * 1000);
        var tkhd = new byte[84];
        BigEndian(tkhd, 76, (uint)width << 16);
        BigEndian(tkhd, 80, (uint)height << 16);
        return Box("ftyp", System.Text.Encoding.ASCII.GetBytes("isom\0\0\0\0"))
            .Concat(Box("moov", Box("mvhd", mvhd).Concat(Box("trak", Box("tkhd", tkhd))).ToArray())).ToArray();
    }

    private static byte[] Box(string type, byte[] body)
    {
        var box = new byte[8 + body.Length];
        BigEndian(box, 0, (uint)box.Length);
        System.Text.Encoding.ASCII.GetBytes(type).CopyTo(box, 4);
        body.CopyTo(box, 8);
        return box;
    }

    private static void BigEndian(byte[] bytes, int at, uint value)
    {
        bytes[at] = (byte)(value >> 24);
        bytes[at + 1] = (byte)(value >> 16);
        bytes[at + 2] = (byte)(value >> 8);
        bytes[at + 3] = (byte)value;
    }

    private static Texture2D ReadJpeg(string path)
    {
        byte[] bytes = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes[..2]);
        var texture = new Texture2D(2, 2);
        Assert.True(texture.LoadImage(bytes));
        return texture;
    }

    private static void AssertNear(Color expected, Color actual)
    {
        Assert.True(Mathf.Abs(expected.r - actual.r) < 0.1f && Mathf.Abs(expected.g - actual.g) < 0.1f && Mathf.Abs(expected.b - actual.b) < 0.1f,
            "expected " + expected + " but was " + actual);
    }
}
