using UnityEngine;

namespace DataServer
{
    [System.Serializable]
    public class LanvetiaBoundingBox
    {
        /// <summary>
        /// Coordinates are kept as strings and passed to the LANVETIA request without parsing.
        /// </summary>
        public string MinX;
        public string MaxX;
        public string MinY;
        public string MaxY;
        /// <summary>
        /// Writes the box to the Unity console for debugging.
        /// </summary>
        public void Log()
        {
            Debug.Log("BBOX: MinX: " + MinX + "  MaxX: " + MaxX + "  MinY: " + MinY + "  MaxY: " + MaxY);
        }
    }

    [System.Serializable]
    public class LanvetiaFeatureType
    {
        /// <summary>
        /// Name is what XLanvetiaRequest_GetFeature sends as TypeName.
        /// </summary>
        public string Name;
        public string Title;
        public string SRS;
        public string GeometryPropertyType;
    }

    [System.Serializable]
    public class LanvetiaSimpleData
    {
        public string Name;
        public string Value;
    }

    [System.Serializable]
    public class FileData
    {
        public int Id;
        public string Description;
    }
}
