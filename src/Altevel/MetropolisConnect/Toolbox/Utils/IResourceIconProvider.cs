/*
 * Supplies a sprite for each toolbox icon, with one getter per tool kind, such as pointer, area
 * selection, pin, line, shape, text, KML and POI.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public interface IResourceIconProvider
    {
        Sprite GetPointerIcon();
        Sprite GetAreaSelectionIcon();
        Sprite GetPinIcon();
        Sprite GetMagicPointerIcon();
        Sprite GetColorBucketIcon();
        Sprite GetLineIcon();
        Sprite GetShapeIcon();
        Sprite GetTextIcon();
        Sprite GetKMLIcon();
        Sprite GetPOIIcon();
        Sprite GetPathPointIcon();
    }



}
