/*
 * Asset, created from the asset menu, that holds the default start camera vector and the default
 * tile provider.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UserConfig", menuName = "Config/Create/UserConfig")]
public class UserConfig : ScriptableObject
{
    public Vector3 DefaultStartCamera;
    public TileProviderBase DefaultTileProvider;
}
