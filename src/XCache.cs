/*
 * Holds static values shared across the program. ResetShortTermCaches swaps DataSourceScenes for a
 * new empty dictionary, and ResetEditorCaches zeroes FromPreviewReturn; the other fields are left
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;



public class XCache
{
    public static Dictionary<int, SceneData> DataSourceScenes = new Dictionary<int, SceneData>();

    public static int DataSourcePresentId;
    public static PresentData DataSourcePresent;

    public static string LastDirectory;
    public static Vector3 FromPreviewReturn;
    public static float TimeBetweenSave;

    public static void ResetShortTermCaches()
    {
        DataSourceScenes = new Dictionary<int, SceneData>();
    }
    public static void ResetEditorCaches()
    {
        FromPreviewReturn = Vector3.zero;
    }
}
