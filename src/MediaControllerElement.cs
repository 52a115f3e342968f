/*
 * Holds inspector references to a target transform and the image content element prefab, with no
 * behaviour of its own.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
public class MediaControllerElement : MonoBehaviour
{
    public Transform Target;


    [Header("PREFABS")]
    [FormerlySerializedAs("ImageElementPrefab")]
    public GameObject ImageContentElementPrefab;

}
