/*
 * Describes a map tile source and fetches its tiles, checking the local tile cache first. A tile
 * request first works out the cache file path and loads that file if it exists. Otherwise it uses
 * the URL from GetTileURL when streaming is online, and fails when offline. Fetched tiles can be
 * written back to the cache, encoded according to the provider's file extension. Loading runs as a
 * coroutine on MapsConfig.mono, because this asset cannot run coroutines itself.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class TileProviderBase : ScriptableObject
{
    /// <summary>
    /// Key of this provider in MapsConfig.TileProviders, looked up there by a scene's or present's
    /// MapType.
    /// </summary>
    public int          Id;
    [NonSerialized]
    public Sprite       Preview;
	[SerializeField] private string copyrightNote;
    
    public  string      CopyrightNote
    {
        get
        {
            return string.Format("{0} {1}©", copyrightNote, DateTime.UtcNow.Year);
        }
    }

    public string CopyrightNoteWithoutYear
    {
        get { return copyrightNote;}
    }

    [SerializeField]private string _name = "TR|EN";
    public string Name
    {
        get
        {
            var localizations = _name.Split('|');
            // With two or more '|' parts, the second part is used unless the config is Turkish. A
            // value without '|' is used for every language. Example: "TR|EN" gives "EN" when the
            // config is not Turkish.
            return localizations.Length > 1 ? !Tools.GetInitConfig().IsTurkish ? localizations[1] :  localizations[0] : localizations[0];
        }
    }

    public Color BackgroundColor;

    public TileColor TileColor;

    [HideInInspector]
    public bool Release = false;
    
    [NonSerialized] public MapService MapService;

    protected string            fileExtension;
    /// <summary>
    /// The base returns null, and the loader treats that as a failed request when no cache file
    /// exists.
    /// </summary>
    public virtual   string            GetTileURL(int resolution, int zoom, int x, int y)             { return null; }

    public virtual   string  GetCacheFolder(int resolution, int zoom, int x)            
    { 
        // Example: resolution 256 and service 3 give the folder 256px/3 under PathOf.Maps.
        return FileManager.CombinePaths(PathOf.Maps, resolution.ToString() + "px", ((int)MapService).ToString());
    }

    public virtual   string  GetCacheFile  (int resolution, int zoom, int x, int y)    
    { 
        // The tile file name is y followed by fileExtension, for example 10.png.
        return FileManager.CombinePaths(GetCacheFolder(resolution, zoom, x), y + fileExtension); 
    }

    public virtual   void    GetTileTexture2D(int resolution, int zoom, int x, int y, Action<Texture2D> textureCallback, Action failedCallback, bool saveToCache)   { MapsConfig.mono.StartCoroutine(    TileTexture2DLoader(resolution, zoom, x, y, textureCallback, failedCallback, saveToCache)); }

    protected IEnumerator TileTexture2DLoader(int resolution, int zoom, int x, int y, Action<Texture2D> textureCallback, Action failedCallback, bool saveToCache)
    {
        var offline = false;
        var cache = GetCacheFile(resolution, zoom, x, y);
        
        if (!FileManager.IsFileExist(cache))
        {
            // Without a cache file, online mode replaces the path with the tile URL and counts the
            // request, while offline mode fails.
            if (Altevel.MapStreamer.Instance.use_online)
            {
                cache = GetTileURL(resolution, zoom, x, y);
                Tools.TileRequestCounter += 1;
            }
            else
            {
                offline = true;
            }
            
        }

        if (!offline && !cache.IsNullOrEmpty()) { // If file exists not offline and URL is not empty...
            // Both cache paths and online URLs go through here, so a cached tile is also loaded
            // through UnityWebRequest.
            string preparedUrl = cache.PrepareAsURL();
            
            using(UnityWebRequest www = UnityWebRequestTexture.GetTexture(preparedUrl)) { 
                // Each tile request has a five-second timeout.
                www.timeout = 5; 
                yield return www.SendWebRequest();
                
                if(www.isNetworkError || www.isHttpError) {
                    Debug.LogWarning(www.error + ": " + preparedUrl);
                    if (failedCallback != null)
                        failedCallback.Invoke();
                }
                else {
                    Texture2D fetchedTexture = DownloadHandlerTexture.GetContent(www);
                    
                    // Textures with a width or height of 8 take the failure path, the same as a
                    // missing texture.
                    if (fetchedTexture != null && fetchedTexture.width != 8 && fetchedTexture.height != 8) {
                        if (saveToCache)
                            SaveTileToCache(fetchedTexture, zoom, x, y);

                        if (textureCallback != null)
                            textureCallback.Invoke(fetchedTexture);
                    }
                    else {
                        if (www != null && www.error != null)
                            Debug.LogWarning(www.error);

                        if (failedCallback != null)
                            failedCallback.Invoke();
                    }
                }
            }
        }
        else {
            if (failedCallback != null)
                failedCallback.Invoke();
        }
    }

    private void SaveTileToCache(Texture2D texture, int zoom, int x, int y)
    {
        // The cache folder and file are keyed by the fetched texture's width.
        FileManager.CreateDirectory(GetCacheFolder(texture.width, zoom, x), false);
        string cacheFile = GetCacheFile(texture.width, zoom, x, y);
        
        // JPEG tiles are written at quality 100. Any extension other than .jpg, .jpeg or .png logs
        // an error, and nothing is written.
        switch (fileExtension)
        {
            case ".jpg":
            case ".jpeg":
                FileManager.WriteAllBytes(cacheFile, texture.EncodeToJPG(100));
                break;
            case ".png":
                FileManager.WriteAllBytes(cacheFile, texture.EncodeToPNG());
                break;
            default:
                Debug.LogError("'*" + fileExtension + "' encoding type for caching not specified.");
                break;
        }
    }
}
