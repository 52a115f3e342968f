/*
 * Returns the distance from a camera to the first collider hit by a physics ray cast toward the
 * planar transform of the active editor or presentation camera singleton.
 */
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using UnityEngine;

public static class CameraExtensions
{
    public static float GetDistanceToTarget(this Camera kamera)
    {
        // The editor branch wins whenever it applies. PresentCamera is only tried outside the
        // editor or when no EditorCamera instance exists.
        if (Static.IsEditor && SingletonBase<EditorCamera>.Instance != null)
        {
            if (!Physics.Raycast(new Ray(kamera.transform.position, (SingletonBase<EditorCamera>.Instance.PlanarTransform.position - kamera.transform.position)), out RaycastHit hit))
                return 0f;

            return hit.distance;
        }
        else if (SingletonBase<PresentCamera>.Instance != null)
        {
            if (!Physics.Raycast(new Ray(kamera.transform.position, (SingletonBase<PresentCamera>.Instance.PlanarTransform.position - kamera.transform.position)), out RaycastHit hit))
                return 0f;

            return hit.distance;
        }

        return 0;
    }
}
