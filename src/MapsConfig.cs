/*
 * Loads every tile provider asset from Resources into a static table keyed by provider Id,
 * attaches a preview sprite to each, and picks which provider a map uses. Awake also publishes a
 * MonoBehaviour that providers run their coroutines on, and it reads the default provider from the
 * user config. A lookup tries the active scene's map type first, then the present's map type, and
 * finally the default provider.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapsConfig : MonoBehaviour
{
    public static MonoBehaviour mono;

    private static MapsConfig instance;
    
    private static TileProviderBase EditorTileProvider;
    public  TileProviderBase editorTileProvider;

    private static TileProviderBase DefaultTileProvider;
    public Sprite DefaultTileProviderPreview;

    private static bool isTileProvidersCollected = false;
    public static Dictionary<int, TileProviderBase> TileProviders;

    

    void Awake()
    {
        // Takes the first MonoBehaviour on this object, which TileProviderBase uses as its
        // coroutine host.
        mono = GetComponent<MonoBehaviour>();
        instance = this;
        CollectTileProviders();
        EditorTileProvider = editorTileProvider;
        DefaultTileProvider = Tools.GetUserConfig().DefaultTileProvider;
    }
    
    
    
    public void CollectTileProviders()
    {
        // The static flag makes collection run once per run, even when there are several
        // MapsConfig instances.
        if (isTileProvidersCollected) return;

        TileProviders = new Dictionary<int, TileProviderBase>();

        Object[] tileProviders = Resources.LoadAll("TileProviders", typeof(TileProviderBase));
            
            foreach (var tileProvider in tileProviders) {
                var _tileProvider = (tileProvider as TileProviderBase);

                // Previews are matched to providers by asset name under TileProviderPreviews. When
                // no preview is found, DefaultTileProviderPreview is used instead.
                var preview = Resources.Load<Texture2D>("TileProviderPreviews/" + _tileProvider.name);

                if (preview != null) {
                    _tileProvider.Preview =
                        Sprite.Create(preview, new Rect(0, 0, preview.width, preview.height), Vector2.zero);
                } else {
                    _tileProvider.Preview = DefaultTileProviderPreview;
                }
                
                // Dictionary.Add throws if two provider assets share an Id.
                TileProviders.Add(_tileProvider.Id, _tileProvider);
            }

            isTileProvidersCollected = true;
    }

    public static TileProviderBase GetSceneTileProvider()
    {
        if (Static.ActivePresent != null)
        {
            if (SceneListView.ActiveScene != null && TileProviders.ContainsKey(SceneListView.ActiveScene.MapData.MapType))
            {
                return TileProviders[SceneListView.ActiveScene.MapData.MapType];
            }
            return GetCustomTileProvider(Static.ActivePresent.Properties.MapType); 
        }
        else
            return DefaultTileProvider;
    }
    
    public static TileProviderBase GetCustomTileProvider(int id)
    {
        if (TileProviders.ContainsKey(id))
        {
            return TileProviders[id]; 
        }
        else if (Static.ActivePresent != null && Static.ActivePresent.Properties.MapType != -1 && Static.ActivePresent.Properties.MapType != id)
        {
            return GetCustomTileProvider(Static.ActivePresent.Properties.MapType);
        }
        else
            return DefaultTileProvider;
    }
    
    
    
    
}
