/*
 * Icon provider that loads a ToolbarIconFile once at construction and answers every icon request
 * by looking up a fixed name in it.
 */
using Altevel.MetropolisConnect.Toolbox.Utils;
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public class ToolbarGeneralResourceIconProvider : IResourceIconProvider
    {
        ToolbarIconFile iconFile;
        
        /// <summary>
        /// Loading happens here, so its cost and any load failure occur when the provider is
        /// created, not on the first icon request.
        /// </summary>
        public ToolbarGeneralResourceIconProvider()
        {
            iconFile = new ToolbarIconFile();
            iconFile.LoadIcons();
        }

        public Sprite GetPointerIcon()
        {
            // Keys are fixed literals that must match the names in the icon file; the pointer
            // icon, for example, is stored under selection_tool.
            return iconFile.GetIcon("selection_tool");
        }

        public Sprite GetAreaSelectionIcon()
        {
            return iconFile.GetIcon("area_selection_tool");
        }

        public Sprite GetPinIcon()
        {
            return iconFile.GetIcon("pin_tool");
        }

        public Sprite GetPOIIcon()
        {
            // The POI and path-point icons are served here as well, and ResourceProvider forwards
            // both.
            return iconFile.GetIcon("poi_icon");
        }

        public Sprite GetPathPointIcon()
        {
            return iconFile.GetIcon("path_point_icon");
        }

        public Sprite GetMagicPointerIcon()
        {
            return iconFile.GetIcon("magic_tool");
        }

        public Sprite GetColorBucketIcon()
        {
            return iconFile.GetIcon("color_bucket_icon");
        }

        public Sprite GetLineIcon() 
        {
            return iconFile.GetIcon("line_tool");
        }

        public Sprite GetShapeIcon()
        {
            return iconFile.GetIcon("shape_icon");
        }

        public Sprite GetTextIcon()
        {
            return iconFile.GetIcon("text_icon");
        }

        public Sprite GetKMLIcon()
        {
            return iconFile.GetIcon("kmli_icon");
        }

        public Sprite GetGroupIcon()
        {
            return iconFile.GetIcon("group_icon");
        }
    }
    
}
