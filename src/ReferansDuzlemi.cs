/*
 * Loads an image from a URL onto a reference plane and fits it to the area marked by four named
 * screen anchors. Hazirla must store the URL before Start runs the download coroutine, and Awake
 * looks up the anchors. When the texture arrives it is applied to the ReferansResmi material. Rays
 * from the camera through the anchors then give world points, and the image is centred and scaled
 * there, with its two corner pivots placed to face each other.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class ReferansDuzlemi : MonoBehaviour
{
    public ReferansResmi referans_resmi;
    public TransformPivot bot_left_pivot;
    public TransformPivot top_right_pivot;

    private string image_url;

    public const string Key_bcv64 = "KEY_PLACEHOLDER";

    public void Hazirla(string url)
    {
        image_url = url;
    }

    private RectTransform REF_Bot_Left;
    private RectTransform REF_Top_Center;
    private RectTransform REF_Bot_Right;
    private RectTransform REF_Center;

    void Awake()
    {
        // GameObject.Find returns null for a missing or inactive object, which makes the
        // GetComponent call throw.
        REF_Bot_Left = GameObject.Find("ref_bot_left").GetComponent<RectTransform>();
        REF_Top_Center = GameObject.Find("ref_top_center").GetComponent<RectTransform>();
        REF_Bot_Right = GameObject.Find("ref_bot_right").GetComponent<RectTransform>();
        REF_Center = GameObject.Find("ref_center").GetComponent<RectTransform>();
    }

    void Start()
    {
        StartCoroutine(Yukleyici(image_url));
    }

    IEnumerator Yukleyici(string path)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(path.PrepareAsURL());

        yield return www.SendWebRequest();

        // When the request fails, a warning names the path and no texture or placement is applied.
        if (!string.IsNullOrEmpty(www.error))
        {
            Tools.WarningMessage(string.Format(STR.AnErrorOccuredWhileLoadingImage, path), null);
            yield break;
        }

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        Texture2D doko = DownloadHandlerTexture.GetContent(www);
        referans_resmi.resim.material.mainTexture = doko;

        // Placement needs all three rays to hit a collider. If any ray misses, the texture stays
        // applied but the plane keeps its old position and scale.
        if (Physics.Raycast(EditorCamera.Instance.Camera.ScreenPointToRay(REF_Top_Center.position), out RaycastHit worldPositionInfo))
        {
            Vector3 worldTopCenter = worldPositionInfo.point;
            if (Physics.Raycast(EditorCamera.Instance.Camera.ScreenPointToRay(REF_Bot_Right.position), out worldPositionInfo))
            {
                Vector3 worldBorRight = worldPositionInfo.point;
                if (Physics.Raycast(EditorCamera.Instance.Camera.ScreenPointToRay(REF_Bot_Left.position), out worldPositionInfo))
                {
                    Vector3 worldBotLeft = worldPositionInfo.point;
                    // The centre keeps this object's height, takes x from the bottom edge and
                    // takes z from the left edge.
                    Vector3 worldCenter = new Vector3((worldBotLeft.x + worldBorRight.x) * 0.5f, transform.position.y, (worldBotLeft.z + worldTopCenter.z) * 0.5f);
                    float x = worldBotLeft.x - worldBorRight.x;
                    float z = worldBotLeft.z - worldTopCenter.z;

                    float ratio;
                    // The shorter side is derived from the longer one so the image keeps its
                    // aspect. For a 200x100 texture the ratio is 0.5, z becomes half of x, and the
                    // centre comes from the REF_Center ray if it hits. For 100x200, x becomes half
                    // of z. A square image keeps both measured sizes.
                    if (doko.width > doko.height)
                    {
                        ratio = (float)doko.height / doko.width;
                        z = x * ratio;

                        if (Physics.Raycast(EditorCamera.Instance.Camera.ScreenPointToRay(REF_Center.position), out worldPositionInfo))
                        {
                            worldCenter = worldPositionInfo.point;
                        }
                    }
                    else if (doko.height > doko.width)
                    {
                        ratio = (float)doko.width / doko.height;
                        x = z * ratio;
                    }

                    referans_resmi.transform.position =
                        new Vector3(worldCenter.x, transform.position.y, worldCenter.z);
                    // Scale y holds the z extent, so the pivots below use localScale.y for their
                    // world z offset.
                    referans_resmi.transform.localScale = new Vector3(x, z, 1);

                    // The two pivots sit at opposite corners, half a scale away from the centre on
                    // each axis.
                    bot_left_pivot.transform.position = new Vector3(referans_resmi.transform.position.x + referans_resmi.transform.localScale.x * 0.5f, referans_resmi.transform.position.y,
                        referans_resmi.transform.position.z + referans_resmi.transform.localScale.y * 0.5f);
                    top_right_pivot.transform.position = new Vector3(referans_resmi.transform.position.x - referans_resmi.transform.localScale.x * 0.5f,
                        referans_resmi.transform.position.y,
                        referans_resmi.transform.position.z - referans_resmi.transform.localScale.y * 0.5f);

                    bot_left_pivot.transform.LookAt(top_right_pivot.transform, Vector3.up);
                    top_right_pivot.transform.LookAt(bot_left_pivot.transform, Vector3.up);
                }
            }
        }
    }
}
