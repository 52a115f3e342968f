/*
 * Represents one map tile: a mesh placed and scaled for its grid index and zoom, which requests
 * its texture from the scene's tile provider when it starts and fades the texture in once it
 * arrives. Tiles register themselves in MapStreamer.Instance.tile_matrix. Removal normally goes
 * through DestroyFaded, which fades a tile out before destroying it, while a failed load
 * unregisters and destroys the tile at once. isMarkedForDestroy stops callbacks that arrive late
 * from acting on a tile that is being torn down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Altevel
{
    public class MeshStreamer : MonoBehaviour
    {
        public MeshStreamer parent_mesh_streamer;
        public MeshRenderer mesh_renderer;

        public Vector2Int osm_tile_coord;
        public Vector2Int unity_tile_coord;

        int zoom_level;

        List<string> layerUrls = new List<string>();

        private static readonly Color invisible = new Color(1, 1, 1, 0);

        private float scale;

        public bool IsLoading = false;
        private bool isMarkedForDestroy = false;

        public MeshStreamer Initialize(Vector2Int unity_tile_coord_param, Vector2Int osm_tile_coord_param, int zoom_level)
        {
            scale = MapStreamer.Scales[zoom_level];
            osm_tile_coord = osm_tile_coord_param;
            unity_tile_coord = unity_tile_coord_param;
            this.zoom_level = zoom_level;
            // Finer zooms draw on top: zoom 18 gets -12 and zoom 1 gets -29.
            mesh_renderer.sortingOrder = zoom_level - 30;

            try
            {
                MapStreamer.Instance.tile_matrix[zoom_level].Add(unity_tile_coord, this);
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                Debug.Log(e.Message + "=> Zoom Level:" + zoom_level);
            }

            // Centres the tile in its cell: x spans x*scale to (x+1)*scale, and z spans
            // (y-1)*scale to y*scale.
            transform.localPosition = new Vector3(unity_tile_coord.x * scale + scale * 0.5f, 0, unity_tile_coord.y * scale - scale * 0.5f);
            transform.localScale = new Vector3(transform.localScale.x * scale, transform.localScale.y * scale, transform.localScale.z);
            return this;
        }

        public void ReloadTile()
        {
            IsLoading = true;
            MapsConfig.GetSceneTileProvider()
                .GetTileTexture2D(
                    Tools.GetInitConfig().TileResolution,
                    zoom_level,
                    osm_tile_coord.x,
                    osm_tile_coord.y,
                    OnTextureLoaded, OnGetTexture2DFailed, false);
        }

        private void Start()
        {
            ReloadTile();
        }

        public bool IsVisibleBy(Camera activeCamera)
        {
            if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(activeCamera), mesh_renderer.bounds))
            {
                return true;
            }
            return false;
        }

        IEnumerator FadeTo(float targetAlpha, float inSeconds, System.Action onComplete)
        {
            float alpha = mesh_renderer.material.color.a;

            // MoveTowards lands exactly on the target, so the loop ends; a step of
            // deltaTime/inSeconds makes a full 0-to-1 fade last inSeconds.
            while (alpha != targetAlpha)
            {
                alpha = Mathf.MoveTowards(alpha, targetAlpha, Time.deltaTime / inSeconds);
                mesh_renderer.material.color = new Color(1, 1, 1, alpha);
                yield return new WaitForEndOfFrame();
            }
            onComplete?.Invoke();
        }

        void OnGetTexture2DFailed()
        {
            // Removes the entry only if it still points at this tile, since DestroyZoomLevel may
            // have cleared the level and a newer tile may have taken the key.
            if (MapStreamer.Instance.tile_matrix[zoom_level].TryGetValue(unity_tile_coord, out var registered) && registered == this)
            {
                MapStreamer.Instance.tile_matrix[zoom_level].Remove(unity_tile_coord);
            }

            if(this != null && isMarkedForDestroy == false)
            {
                Destroy(gameObject);
                isMarkedForDestroy = true;
            }
        }

        void OnTextureLoaded(Texture2D loaded_texture)
        {
            // Unity's destroyed-object check on this drops textures that arrive after destruction,
            // and a view that has since moved to a coarser zoom leaves the texture unapplied.
            if (this != null && gameObject != null && isMarkedForDestroy == false)
            {
                IsLoading = false;
                if (MapStreamer.Instance.currentZoomLevel >= zoom_level)
                {
                    loaded_texture.filterMode = FilterMode.Bilinear;
                    loaded_texture.wrapMode = TextureWrapMode.Clamp;
                    mesh_renderer.material.mainTexture = loaded_texture;
                    mesh_renderer.material.color = invisible;
                    StartCoroutine(FadeTo(1, 0.25f, null));
                }
            }
        }



        public static void DestroyZoomLevel(int zoom_level)
        {
            if (MapStreamer.Instance.tile_matrix.ContainsKey(zoom_level))
            {
                foreach (var mesh in MapStreamer.Instance.tile_matrix[zoom_level].Values)
                {
                    mesh.DestroyFaded();
                }
                // Clearing at once frees every key for new tiles while the old ones are still
                // fading.
                MapStreamer.Instance.tile_matrix[zoom_level].Clear();
            }
        }

        public void DestroyFaded()
        {
            if (isMarkedForDestroy) {
                return;
            }
            isMarkedForDestroy = true;
            // Each tile's fade lasts between 1 and 1.5 seconds.
            float inSecond = 1 + UnityEngine.Random.Range(0f, 0.5f);
            StartCoroutine(FadeTo(0, inSecond, () => Destroy(gameObject)));
        }

        private void OnDestroy()
        {
            isMarkedForDestroy = true;
            if (mesh_renderer != null)
            {
                // Reading .material gives the renderer its own copy, which is not freed along with
                // the object, so it is destroyed here.
                Destroy(mesh_renderer.material);
            }
        }
    }
}
