using System.IO.Compression;

public static class GZipTest
{
    /// <summary>
    /// Unpacks a KMZ (a zip archive) into targetFolder, overwriting files of an earlier import.
    /// </summary>
    public static void Decompress(string kmzPath, string targetFolder)
    {
        ZipFile.ExtractToDirectory(kmzPath, targetFolder, true);
    }
}
