/*
 * Supplies the pin mesh and base material, and works out each marker's texture, angles and scale.
 * A GroupTextureId of -1 means the texture comes from the icon loader and the angles and scale
 * come from the marker's icon category. Any other id indexes the list held by
 * groupPinBackwardCompatibility.
 */
using UnityEngine;
using Altevel.MetropolisConnect.GroupPin.Data;

namespace Altevel.MetropolisConnect.GroupPin
{
    public class GroupPinResourceHandler : MonoBehaviour
    {
        public Mesh PinMesh;
        public Material PinMaterial;
        public GroupPinBackwardCompatibility groupPinBackwardCompatibility;

        public Texture GetTextureById(MapMarkerData id)
        {
            if (id.GroupTextureId != -1)
            {
                return groupPinBackwardCompatibility.GetTextureData(id.GroupTextureId).Texture;
            }
            else
            {
                return Single.SingletonBase<RuntimeAssets>.Instance.IconLoader.GetSprite(id.IconData).texture;
            }
        }
        
        public GroupTextureData GetTextureData(MapMarkerData id)
        {
            if (id.GroupTextureId != -1)
            {
                return groupPinBackwardCompatibility.GetTextureData(id.GroupTextureId);
            }
            else
            {
                // A new object is built on each call. The editor angle is fixed at 90 degrees, and
                // the presenter angle and scale come from the category tables below; for example,
                // a Humans marker gets presenter angle 30 and scale 1.
                return new GroupTextureData {
                    Angle = 90f, //This is by default angle
                    PresenterAngle = GetPresenterAngleForCategory(id.IconData.Category),
                    ScaleRatio = GetScaleForCategory(id.IconData.Category),
                    Texture = Single.SingletonBase<RuntimeAssets>.Instance.IconLoader.GetSprite(id.IconData).texture
                };
            }
        }

        /// <summary>
        /// GroupPinFactory multiplies _Size by this value each frame. Categories not listed fall
        /// back to 1.
        /// </summary>
        public float GetScaleForCategory(IconCategory category)
        {
            switch (category)
            {
                case IconCategory.Shapes:
                    return 0.8f;
                case IconCategory.Vehicles:
                    return 2f;
                case IconCategory.Humans:
                    return 1f;
                case IconCategory.Markers:
                    return 1f;
                case IconCategory.Environment:
                    return 2f;
                case IconCategory.Buildings:
                    return 1f;
            }

            return 1f;
        }
        
        /// <summary>
        /// X rotation in degrees, used outside the editor for markers without a group texture.
        /// Categories not listed fall back to 90, the same as Shapes.
        /// </summary>
        public float GetPresenterAngleForCategory(IconCategory category)
        {
            switch (category)
            {
                case IconCategory.Shapes:
                    return 90f;
                case IconCategory.Vehicles:
                    return 40f;
                case IconCategory.Humans:
                    return 30f;
                case IconCategory.Markers:
                    return 30f;
                case IconCategory.Environment:
                    return 30f;
                case IconCategory.Buildings:
                    return 60f;
            }

            return 90f;
        }
    }
}
