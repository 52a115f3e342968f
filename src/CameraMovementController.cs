/*
 * Moves a camera rig every frame from held keys. R and F scale the local height of the Altitude
 * transform. W, A, S and D pan the Planar transform along its local X and Z axes.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class CameraMovementController : MonoBehaviour
{
    public float Speed;

    public Transform Planar;

    public Transform Altitude;

    private void Update()
    {
        if(Input.GetKey(KeyCode.F))
        {
            // Height changes by a fraction of itself, so with Speed 1 and a 0.02 s frame, a height
            // of 10 drops to 9.8. A height of exactly 0 never changes.
            Altitude.localPosition = new Vector3(Altitude.localPosition.x, Altitude.localPosition.y - Speed * Time.deltaTime * Altitude.localPosition.y, Altitude.localPosition.z);
        }
        if(Input.GetKey(KeyCode.R))
        {
            Altitude.localPosition = new Vector3(Altitude.localPosition.x, Altitude.localPosition.y + Speed * Time.deltaTime * Altitude.localPosition.y, Altitude.localPosition.z);
        }

        if(Input.GetKey(KeyCode.W))
        {
            // Pan steps are scaled by the current Altitude height, so the same key moves farther
            // when the rig is higher, and panning stops at height 0.
            Planar.localPosition = new Vector3(Planar.localPosition.x, Planar.localPosition.y, Planar.localPosition.z + Speed * Time.deltaTime * Altitude.localPosition.y);
        }

        if(Input.GetKey(KeyCode.A))
        {
            Planar.localPosition = new Vector3(Planar.localPosition.x  - Speed * Time.deltaTime * Altitude.localPosition.y, Planar.localPosition.y, Planar.localPosition.z);
        }
        if(Input.GetKey(KeyCode.D))
        {
            Planar.localPosition = new Vector3(Planar.localPosition.x + Speed * Time.deltaTime * Altitude.localPosition.y, Planar.localPosition.y, Planar.localPosition.z);
        }
        if(Input.GetKey(KeyCode.S))
        {
            Planar.localPosition = new Vector3(Planar.localPosition.x, Planar.localPosition.y, Planar.localPosition.z - Speed * Time.deltaTime * Altitude.localPosition.y);
        }
    }
}
