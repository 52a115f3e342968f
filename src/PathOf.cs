/*
 * Computes the app's storage folder and file paths once and creates the folders when asked. Folder
 * paths end in a directory separator, so file names can be appended by plain concatenation, as
 * with Data + "u". Editor runs keep data, maps and bundles under an extra Editor folder, which
 * keeps them apart from player data.
 */
using System.IO;
using UnityEngine;

public static class PathOf
{
    public static string Data;

    public static string Maps;

    public static string Bundles;

    public static string PresentsFolder;

    public static string XFilesFolder;
    
    public static string PreviewsFolder;
    
    public static string DebugFolder;
    
    public static string CaptureFolder;

    public static string ClipboardFile;

    public static string UploadListFile;
    
    public static string MapCacheListFile;

    private static bool isInitialized;

    public static void Initialize()
    {
        // The debug and capture folders are the same in the editor and the player.
        DebugFolder = FileManager.CombinePaths(Application.persistentDataPath, "RuntimeDebug") + Path.DirectorySeparatorChar;

        if (!Application.isEditor)
        {
            Data   = FileManager.CombinePaths(Application.persistentDataPath, "Data")   + Path.DirectorySeparatorChar;
            // Maps and bundles live under the temporary cache path, while Data lives in persistent
            // storage.
            Maps   = FileManager.CombinePaths(Application.temporaryCachePath, "Maps")   + Path.DirectorySeparatorChar;
            Bundles= FileManager.CombinePaths(Application.temporaryCachePath, "Bundles")+ Path.DirectorySeparatorChar;
        }
        else
        {
            Data    = FileManager.CombinePaths(Application.persistentDataPath, "Editor", "Data")   +Path.DirectorySeparatorChar;
            Maps    = FileManager.CombinePaths(Application.temporaryCachePath, "Editor", "Maps")    +Path.DirectorySeparatorChar;
            Bundles = FileManager.CombinePaths(Application.temporaryCachePath, "Editor", "Bundles") +Path.DirectorySeparatorChar;
        }

        CaptureFolder = FileManager.CombinePaths(Application.persistentDataPath, "MetropolisVideo") + Path.DirectorySeparatorChar;

        // These paths are built from Data and XFilesFolder, so they must be set after the branch
        // above.
        PresentsFolder          = Data  + "p" + Path.DirectorySeparatorChar;
        XFilesFolder            = Data  + "c" + Path.DirectorySeparatorChar;
        PreviewsFolder          = XFilesFolder   + "t" + Path.DirectorySeparatorChar;
        
        UploadListFile          = Data + "u";
        ClipboardFile           = Data + "clipboard";
        MapCacheListFile        = Maps + "mcd";
        
        isInitialized = true;
    }

    public static void CreatePaths()
    {
        // Initializes on first use, so CreatePaths can be called before Initialize.
        if (!isInitialized) Initialize();

        // CreateDirectory does nothing for folders that already exist. File paths such as
        // ClipboardFile are not created here.
        Directory.CreateDirectory(Data);
        Directory.CreateDirectory(Maps);
        Directory.CreateDirectory(Bundles);
        Directory.CreateDirectory(PresentsFolder);
        Directory.CreateDirectory(XFilesFolder);
        Directory.CreateDirectory(PreviewsFolder);
        Directory.CreateDirectory(DebugFolder);
        Directory.CreateDirectory(CaptureFolder);
    }
}
