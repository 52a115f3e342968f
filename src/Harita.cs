/*
 * Holds the shared active map camera and a string key constant.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Harita : MonoBehaviour
{
    public static Camera ActiveCamera;
    
    public const string Key_x54 = "FYxbWV";

    
}
