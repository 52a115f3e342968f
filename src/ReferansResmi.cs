/*
 * Lets the user change the reference image's opacity by holding Alt and scrolling: each frame with
 * scroll input moves it by 0.05, kept between 0.01 and 1.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ReferansResmi : MonoBehaviour
{
    public ReferansDuzlemi duzlem;
    public MeshRenderer resim;

    private float alpha = 0.25f;

    void Update()
    {
        if (Input.GetKey(KeyCode.LeftAlt) && Input.mouseScrollDelta.y != 0)
        {
            alpha = Mathf.Clamp(alpha + Mathf.Sign(Input.mouseScrollDelta.y) * 0.05f, 0.01f, 1);
            resim.material.color = new Color(1, 1, 1, alpha);
        }
    }
}
