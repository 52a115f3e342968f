/*
 * Builds groups of map pins and draws them with GPU instancing. CreateEntityFromMapMarker turns a
 * marker into a GroupPinData with its own material copy and one matrix per coordinate, and
 * CreatePin stores it. RefreshTexture, ChangeColor and DestroyEntityPin find a group by the
 * marker's TempId. Each Update sets every material's _Size from camera altitude and draws all pins
 * in batches. Awake needs a GroupPinResourceHandler in the scene, because it supplies the mesh,
 * base material, textures and scales.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;
using Altevel.MetropolisConnect.GroupPin.Data;
using Altevel.MetropolisConnect.ScriptableData;

namespace Altevel.MetropolisConnect.GroupPin
{
    public class GroupPinFactory : MonoBehaviour
    {
        private List<GroupPinData> instantiatedEntities = new List<GroupPinData>();

        private GroupPinResourceHandler handler;

        private Mesh mesh;
        private Material material;

        /// <summary>
        /// Graphics.DrawMeshInstanced draws at most 1023 instances per call, so pins are drawn in
        /// slices of this size.
        /// </summary>
        private int maxSliceCount = 1023;

        /// <summary>
        /// This is static, so every factory shares the ids. CreatePin advances it after
        /// CreateEntityFromMapMarker has taken the current value as the new group's Id.
        /// </summary>
        private static int entityIdCache = 0;
        
        private static int ShaderSizePropertyId = Shader.PropertyToID("_Size");
        private static int ShaderColorPropertyId = Shader.PropertyToID("_Color");
        private static int ShaderTexturePropertyId = Shader.PropertyToID("_MainTex");

        private void Awake()
        {
            handler = FindObjectOfType<GroupPinResourceHandler>();
            mesh = handler.PinMesh;
            material = handler.PinMaterial;
        }

        private void OnDestroy()
        {
            DestroyPins();
        }

        /// <summary>
        /// Each group owns a material made with new Material, which Unity does not free on its own.
        /// The materials are therefore destroyed before the list is cleared.
        /// </summary>
        public void DestroyPins()
        {
            for (int i = 0; i < instantiatedEntities.Count; i++)
            {
                Destroy(instantiatedEntities[i].Material);
            }
            instantiatedEntities.Clear();
        }

        public void CreatePin(GroupPinData entity)
        {
            instantiatedEntities.Add(entity);
            entityIdCache++;
        }
        
        public void DestroyEntityPin(MapMarkerData marker)
        {
            for (int i = 0; i < instantiatedEntities.Count; i++)
            {
                if (instantiatedEntities[i].Id == marker.TempId)
                {
                    Destroy(instantiatedEntities[i].Material);
                    instantiatedEntities.Remove(instantiatedEntities[i]);
                }
            }
        }

        /// <summary>
        /// GroupPinData is a struct, so the list holds copies, and the updated value is built and
        /// written back at index i. The material is one shared object, so its texture change takes
        /// effect at once. Only the first matching group is updated.
        /// </summary>
        public void RefreshTexture(MapMarkerData marker)
        {
            for (int i = 0; i < instantiatedEntities.Count; i++)
            {
                if (instantiatedEntities[i].Id == marker.TempId)
                {
                    var defaultData = instantiatedEntities[i];
                    GroupPinData entity = new GroupPinData
                    {
                        Pins = defaultData.Pins,
                        Color = marker.Color,
                        IconData = marker.IconData,
                        Id = defaultData.Id,
                        Material = defaultData.Material
                    };

                    entity.Material.SetTexture(ShaderTexturePropertyId, handler.GetTextureById(marker));

                    instantiatedEntities[i] = entity;

                    break;
                }
            }

            EventManager.OnAltitudeChanged?.Invoke(OtomatikBoyut.MarkerScaleRatio);
        }

        /// <summary>
        /// Uses the same rebuild-and-write-back as RefreshTexture. Here every group with the id is
        /// updated, and only the shader color changes on the material.
        /// </summary>
        public void ChangeColor(MapMarkerData marker)
        {
            for (int i = 0; i < instantiatedEntities.Count; i++)
            {
                if (instantiatedEntities[i].Id == marker.TempId)
                {
                    var defaultData = instantiatedEntities[i];
                    GroupPinData entity = new GroupPinData
                    {
                        Pins = defaultData.Pins,
                        Color = marker.Color,
                        IconData = marker.IconData,
                        Id = defaultData.Id,
                        Material = defaultData.Material
                    };

                    entity.Material.SetColor(ShaderColorPropertyId, marker.Color);

                    instantiatedEntities[i] = entity;
                }
            }
        }

        public GroupPinData CreateEntityFromMapMarker(MapMarkerData marker)
        {
            // The marker keeps this id so later calls can find its group. For example, with
            // entityIdCache at 4 the group gets Id 4, and CreatePin then moves the cache to 5.
            marker.TempId = entityIdCache;

            GroupPinData entity = default(GroupPinData);
            entity.Id = marker.TempId;
            entity.Color = marker.Color;
            entity.IconData = marker.IconData;
            entity.Pins = new Pin[marker.Coordinates.Count];
            
            // Uses a copy of the handler's base material, so each group can have its own color,
            // texture and size without changing the shared material.
            Material markerMaterial = new Material(material);
            markerMaterial.color = marker.Color;
            markerMaterial.SetTexture(ShaderTexturePropertyId, handler.GetTextureById(marker));
            entity.Material = markerMaterial;
            
            GroupTextureData groupTextureData = handler.GetTextureData(marker);
            // Rotates about the X axis only, using Angle when Static.IsEditor is true and
            // PresenterAngle otherwise. For a Vehicles marker with no group texture, that gives 90
            // degrees in the editor and 40 degrees elsewhere.
            Quaternion angle = Quaternion.Euler(new Vector3(Static.IsEditor ? groupTextureData.Angle : groupTextureData.PresenterAngle,0,0));

            for (int i = 0; i < marker.Coordinates.Count; i++)
            {
                // Each 2D coordinate becomes a ground-plane position, with x going to X and y
                // going to Z at height 0. Scale stays at one because size comes from the shader's
                // _Size.
                entity.Pins[i] = new Pin
                {
                    TransformMatrix = Matrix4x4.TRS(
                        new Vector3(marker.Coordinates[i].x, 0, marker.Coordinates[i].y),
                        angle,
                        Vector3.one)
                };
            }

            CreatePin(entity);
            return entity;
        }

        Transform GetAltitudeTransform()
        {
            Transform transform = null;

            if (Static.IsEditor)
            {
                if (SingletonBase<EditorCamera>.Instance != null)
                {
                    transform = SingletonBase<EditorCamera>.Instance.AltitudeTransform;
                }
            }
            else
            {
                if (SingletonBase<PresentCamera>.Instance != null)
                {
                    transform = SingletonBase<PresentCamera>.Instance.AltitudeTransform;
                }
            }

            return transform;
        }

        private bool altitudeGathered = false;
        private Transform AltitudeComponent;
        void Update()
        {
            // The altitude transform is looked up every frame until one is found, then cached for
            // the rest of this component's life. Nothing is drawn before then.
            if(!altitudeGathered) 
            {
                AltitudeComponent = GetAltitudeTransform();
                if (AltitudeComponent != null)
                {
                    altitudeGathered = true;   
                }
                else
                {
                    return;
                }
            }

            
            // Pin size grows with the altitude transform's local height. With y at 1000 and
            // UserMarkerScaleRatio 1, alt is 4.4, and a Vehicles group with scale 2 gets _Size
            // 8.8.
            float alt = 0.0044f * AltitudeComponent.localPosition.y * OtomatikBoyut.UserMarkerScaleRatio;
            for (int i = 0; i < instantiatedEntities.Count; i++)
            {
                float scaleRatio = handler.GetScaleForCategory(instantiatedEntities[i].IconData.Category);
                instantiatedEntities[i].Material.SetFloat(ShaderSizePropertyId, alt * scaleRatio);
            }
            
            for (int i = 0; i < instantiatedEntities.Count; i++)
            {
                for (int j = 0; j < instantiatedEntities[i].Pins.Length;)
                {
                    // With 2500 pins the slices are 1023, 1023 and 454 long. j advances by
                    // maxSliceCount each pass, and the last slice takes only what is left.
                    int sliceLength = math.min(instantiatedEntities[i].Pins.Length - j, maxSliceCount);
                    Matrix4x4[] matrices = new Matrix4x4[sliceLength];
                    for (int k = 0; k < sliceLength; k++)
                    {
                        matrices[k] = instantiatedEntities[i].Pins[k+j].TransformMatrix;
                    }

                    Graphics.DrawMeshInstanced(
                        mesh,
                        0,
                        instantiatedEntities[i].Material,
                        matrices,
                        sliceLength);
                    j += maxSliceCount;
                }
            }
        }
    }
}
