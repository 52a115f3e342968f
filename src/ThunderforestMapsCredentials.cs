/*
 * Asset holding the API key used for the Thunderforest map service.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Thunderforest Maps Credentials", menuName = "Map Services/Create/Credentials/Thunderforest")]
public class ThunderforestMapsCredentials : ScriptableObject
{
    public string ApiKey;
}
