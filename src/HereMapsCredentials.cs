/*
 * Asset holding the API key used for the Here map service.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Here Maps Credentials", menuName = "Map Services/Create/Credentials/Here")]
public class HereMapsCredentials : ScriptableObject
{
    public string apiKey;
}
