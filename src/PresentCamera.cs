/*
 * Drives the presentation camera through two transforms: PlanarTransform holds the ground position
 * and yaw, and AltitudeTransform holds the height. Awake and Start read the settings, choose a
 * starting rotation and jump to the start camera. When rotation animation is enabled, they also
 * start an endless tween that sways the yaw between 0 and -5 degrees. Each frame, Update applies
 * Rotation plus that sway, refreshes marker sizes, and moves the map origin opposite to this
 * object's local position. Moves go through MoveToTarget, which cancels any running planar tween
 * and starts a coroutine that tweens position, blends rotation and follows a zoom curve, raising
 * camera events along the way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Altevel;

public class PresentCamera : SingletonBase<PresentCamera>
{
    public Camera Camera;
    public Transform AltitudeTransform;
    public Transform PlanarTransform;

    public AnimationCurve MovementCurve;
    public AnimationCurve ZoomCurve;
    public float MinimumTransitionSeconds;

    private AnimationCurve calculatedZoomCurve;

    /// <summary>
    /// Altitude limits applied by hedefe_git and by MoveToTargetCoroutine.
    /// </summary>
    private float minimumAltitude = 1f;
    private float maximumAltitude = 118800f;

    private float cameraSpeed = 5f;
    private float maximumTransitionSeconds = 5f;

    private Tweener rotationTweener;
    private float rotationTweenerRelativeAngle;
    private Tweener planarTweener;

    private bool cameraRotationAnimation;

    /// <summary>
    /// Rotation is the applied yaw before the sway is added; TargetRotation is where the current
    /// move ends.
    /// </summary>
    private float Rotation;
    private float TargetRotation;

    private void Awake()
    {
        Harita.ActiveCamera = Camera;
        maximumTransitionSeconds = MapSettings.MaxCameraDuration;
        cameraRotationAnimation = MapSettings.CameraRotate;

        if (!cameraRotationAnimation)
        {
            // Rotation and the sway are both still 0 at this point, so without rotation animation
            // this object's yaw is set to 0.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, Rotation + rotationTweenerRelativeAngle,
                transform.eulerAngles.z);
        }

    }

    private void Start()
    {
        cameraSpeed = Static.ActivePresent.Properties.CameraSpeed;
        // The active scene's camera rotation takes precedence over the presentation's
        // StartRotation.
        if (SceneListView.ActiveScene != null)
        {
            Rotation = SceneListView.ActiveScene.MapData.CameraRotation;

        }
        else if (Static.ActivePresent != null)
        {
            Rotation = Static.ActivePresent.Properties.StartRotation;
        }


        // A zero StartCam counts as unset and falls back to the user config's default camera.
        if (Static.ActivePresent.StartCam == Vector3.zero)
        {
            JumpToTarget(Tools.GetUserConfig().DefaultStartCamera);
        }
        else
        {
            JumpToTarget(Static.ActivePresent.StartCam);
        }
        if (cameraRotationAnimation)
        {
            // Loops of -1 repeat forever; Yoyo runs from 0 to -5 and back, with each leg lasting 5
            // seconds under sine easing.
            rotationTweener = DOVirtual.Float(0, -5, 5, (rotValue) =>
            {
                rotationTweenerRelativeAngle = rotValue;
            }).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }
    }

    

    private void Update()
    {
        if (cameraRotationAnimation)
        {
            // Restarts the sway whenever it is not playing, including right after
            // MoveToTargetCoroutine pauses it.
            if (!rotationTweener.IsPlaying())
            {
                rotationTweener.Play();
            }
        }

        PlanarTransform.eulerAngles = new Vector3(PlanarTransform.eulerAngles.x, Rotation + rotationTweenerRelativeAngle, PlanarTransform.eulerAngles.z);
        OtomatikBoyut.boyutuYenile();
        MapStreamer.Instance.Origin.localPosition = -transform.localPosition;
    }

    public void hedefe_git(float x, float z, float yukseklik_deger)
    {
        // Only the altitude is clamped; x and z pass through unchanged, and the move keeps the
        // current TargetRotation.
        Vector3 camtargetpos = new Vector3(x, Mathf.Clamp(yukseklik_deger, minimumAltitude, maximumAltitude), z);
        MoveToTarget(camtargetpos, TargetRotation);
    }

    public void JumpToTarget(Vector3 targetCameraTransform)
    {
        AltitudeTransform.SetLocalY(targetCameraTransform.y);
        PlanarTransform.eulerAngles = new Vector3(PlanarTransform.eulerAngles.x, Rotation + rotationTweenerRelativeAngle, PlanarTransform.eulerAngles.z);
        PlanarTransform.SetLocalPlanarPosition(new Vector2(targetCameraTransform.x, targetCameraTransform.z));
    }

    public float MapFloat(float x, float in_min, float in_max, float out_min, float out_max)
    {
        // Linear map of x from [in_min, in_max] to [out_min, out_max]; e.g. 5 in [0, 10] mapped to
        // [100, 200] gives 150.
        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }

    public void MoveToMapMarkers(MapData mapData)
    {
        TargetRotation = mapData.CameraRotation;

        // With several vertices, the camera frames their bounds. With one vertex or fewer, it
        // flies to the first marker's first coordinate at the single-pin altitude. With no
        // markers, it keeps its position and altitude but still turns to the scene's rotation.
        if (mapData.MapMarkers.Count > 0)
        {
            Vector3[] vertexCollection = mapData.MapMarkers.GetVertices();
            if (vertexCollection.Length > 1)
            {
                Bounds bounds = GeometryUtility.CalculateBounds(vertexCollection, Matrix4x4.identity);
                // The wider axis of the bounds sets the altitude: its half extent times the
                // screen-to-marker-zone size ratio, times 1.8, with the z branch also multiplying
                // by the camera aspect. E.g. an x extent of 100, screen width 1920 and zone width
                // 960 give 100 × 2 × 1.8 = 360.
                if (bounds.extents.x > bounds.extents.z)
                {
                    float xMapToScreenNormalized = Screen.width / SingletonBase<MapMarkerZone>.Instance.GetWidth();
                    float xScreenToMapMult = bounds.extents.x * xMapToScreenNormalized * 1.8f;
                    hedefe_git(bounds.center.x, bounds.center.z, xScreenToMapMult);
                }
                else
                {
                    float zMapToScreenNormalized = Screen.height / SingletonBase<MapMarkerZone>.Instance.GetHeight();
                    float zScreenToMapMult = bounds.extents.z * zMapToScreenNormalized * Harita.ActiveCamera.aspect * 1.8f;
                    hedefe_git(bounds.center.x, bounds.center.z, zScreenToMapMult);
                }
                
            }
            else
            {
                hedefe_git(mapData.MapMarkers.First().Coordinates[0].x, mapData.MapMarkers.First().Coordinates[0].y, MapSettings.SinglePinCameraViewAltitude);
            }
        }
        else
        {
            hedefe_git(PlanarTransform.localPosition.x, PlanarTransform.localPosition.z, AltitudeTransform.localPosition.y);
        }
    }


    public void MoveToTarget(Vector3 targetCameraTransform, float targetRotation)
    {
        // Killing the previous tween fires its OnKill, which ends that move's coroutine before the
        // new one starts.
        StopMovement();

        TargetRotation = targetRotation;
        StartCoroutine(MoveToTargetCoroutine(targetCameraTransform));
    }

    private void StopMovement()
    {
        if (planarTweener != null)
        {
            planarTweener.Kill();
            planarTweener = null;
        }
    }

    private IEnumerator MoveToTargetCoroutine(Vector3 targetCameraTransform)
    {
        bool finished = false;

        float targetAltitude = Mathf.Clamp(targetCameraTransform.y, minimumAltitude, maximumAltitude);
        Vector2 targetPlanarPosition = new Vector2(targetCameraTransform.x, targetCameraTransform.z);

        // Planar distance to the target, kept at least 1 so the square root and altitude terms
        // below stay positive.
        float distanceDifference = Mathf.Max(
            Vector2.Distance(targetPlanarPosition, new Vector2(PlanarTransform.localPosition.x, PlanarTransform.localPosition.z)),
            1f);

        // Peak altitude is the largest of half the distance, twice the start altitude and twice
        // the target altitude; e.g. distance 1000, current 100 and target 50 give max(500, 200,
        // 100) = 500.
        float transitionAltitude = Mathf.Max(
            distanceDifference * 0.5f,
            AltitudeTransform.localPosition.y * 2f,
            targetAltitude * 2f);

        // Duration is the square root of distance divided by cameraSpeed, clamped to the min and
        // max seconds; e.g. distance 400 at speed 5 gives 20 / 5 = 4 s before clamping.
        float transitionSecond = Mathf.Clamp(
            Mathf.Max(Mathf.Sqrt(distanceDifference), 1f) / cameraSpeed,
            MinimumTransitionSeconds,
            maximumTransitionSeconds);

        // For near-pure zooms, a quarter of log2 of the altitude change is added after the clamp,
        // so the total can exceed maximumTransitionSeconds. E.g. a change of 1024 adds 10 / 4 =
        // 2.5 s; changes of 1 or less add nothing because of the floor at 0.
        if (distanceDifference <= 1f) 
        {
            float extraSecond = Mathf.Max(Mathf.Log(Mathf.Abs(targetAltitude - AltitudeTransform.localPosition.y), 2) / 4f, 0f);
            transitionSecond += extraSecond;
        }

        calculatedZoomCurve = new AnimationCurve();
        Vector3 viewportPointOfTarget = Camera.WorldToViewportPoint(MapStreamer.Instance.Origin.TransformPoint(new Vector3(targetPlanarPosition.x, 0f, targetPlanarPosition.y)));
        bool isTargetInViewport = new Rect(0f, 0f, 1f, 1f).Contains(viewportPointOfTarget);
        // ZoomCurve needs at least four keys. Off-screen targets get a curve that starts at the
        // current altitude, rises to transitionAltitude scaled by the two middle keys' values, and
        // ends at the target. Visible targets get a direct two-key curve instead.
        if (!isTargetInViewport)
        {
            calculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[0].time, AltitudeTransform.localPosition.y, ZoomCurve.keys[0].inTangent, ZoomCurve.keys[0].outTangent, ZoomCurve.keys[0].inWeight, ZoomCurve.keys[0].outWeight));
            calculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[1].time, transitionAltitude * ZoomCurve.keys[1].value, ZoomCurve.keys[1].inTangent, ZoomCurve.keys[1].outTangent, ZoomCurve.keys[1].inWeight, ZoomCurve.keys[1].outWeight));
            calculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[2].time, transitionAltitude * ZoomCurve.keys[2].value, ZoomCurve.keys[2].inTangent, ZoomCurve.keys[2].outTangent, ZoomCurve.keys[2].inWeight, ZoomCurve.keys[2].outWeight));
            calculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[3].time, targetAltitude, ZoomCurve.keys[3].inTangent, ZoomCurve.keys[3].outTangent, ZoomCurve.keys[3].inWeight, ZoomCurve.keys[3].outWeight));
        }
        else
        {
            calculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[0].time, AltitudeTransform.localPosition.y, ZoomCurve.keys[0].inTangent, ZoomCurve.keys[0].outTangent, ZoomCurve.keys[0].inWeight, ZoomCurve.keys[0].outWeight));
            calculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[3].time, targetAltitude, ZoomCurve.keys[3].inTangent, ZoomCurve.keys[3].outTangent, ZoomCurve.keys[3].inWeight, ZoomCurve.keys[3].outWeight));
        }

        bool onTargetInViewportCalled = false;
        bool onCameraCloseCalled = false;

        if (cameraRotationAnimation)
        {
            rotationTweener.Pause();
        }

        EventManager.OnCameraMovementStart?.Invoke();

        float camRotStart = Rotation;
        // The y stays at the current local height; altitude lives on AltitudeTransform and is set
        // on each update from the zoom curve.
        planarTweener = PlanarTransform
            .DOLocalMove(new Vector3(targetPlanarPosition.x, PlanarTransform.localPosition.y, targetPlanarPosition.y), transitionSecond, false)
            .SetEase(MovementCurve)
            .OnUpdate(() =>
            {
                // Altitude and rotation follow the tween's elapsed fraction rather than its eased
                // value, so MovementCurve shapes only the planar motion.
                AltitudeTransform.SetLocalY(calculatedZoomCurve.Evaluate(planarTweener.ElapsedPercentage()));
                Rotation = Mathf.LerpAngle(camRotStart, TargetRotation, planarTweener.ElapsedPercentage());

                // OnCameraTargetInViewport and OnCameraCloseToMarkers each fire at most once per
                // move; the second fires after 90% of the duration.
                if (!onTargetInViewportCalled)
                {
                    viewportPointOfTarget = Camera.WorldToViewportPoint(MapStreamer.Instance.Origin.TransformPoint(new Vector3(targetPlanarPosition.x, 0f, targetPlanarPosition.y)));
                    isTargetInViewport = new Rect(0f, 0f, 1f, 1f).Contains(viewportPointOfTarget);
                    if (isTargetInViewport)
                    {
                        EventManager.OnCameraTargetInViewport?.Invoke();
                        onTargetInViewportCalled = true;
                    }
                }

                if (!onCameraCloseCalled && planarTweener.ElapsedPercentage() > 0.9f)
                {
                    EventManager.OnCameraCloseToMarkers?.Invoke();
                    onCameraCloseCalled = true;
                }
            })
            .OnComplete(() =>
            {
                // Only a completed move unloads unused assets and raises the stop event; a move
                // cut short by StopMovement does neither.
                Resources.UnloadUnusedAssets();
                EventManager.OnCameraMovementStop?.Invoke();
            })
            .OnKill(() =>
            {
                finished = true;
            });
        // The coroutine ends only when the tween is killed, either by DOTween's default auto-kill
        // after completion or early by StopMovement.
        yield return new WaitUntil(() => finished);
    }
}
