/*
 * Drives the editor map camera from mouse and keyboard input, and from calls that fly it to
 * markers, bounds or saved positions. The rig is split into PlanarTransform, which holds x/z
 * position and yaw, and AltitudeTransform, which holds height; moves mirror both onto the scanner
 * transforms. Update turns a left-button press on a collider tagged Map into a per-frame drag,
 * handles wheel or keypad zoom and double-click zoom toward the cursor, and keeps the map streamer
 * origin opposite this transform. Animated moves use one DOTween tween at a time, driven by a
 * coroutine that waits for the tween to be killed and then requests a LANVETIA preview.
 */
using DG.Tweening;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using Altevel.MetropolisConnect.Toolbox;

public class EditorCamera : SingletonBase<EditorCamera>
{
	private const string MouseX = "Mouse X";
	private const string MouseY = "Mouse Y";

	/// <summary>
	/// Static switches shared by every instance: CameraDraggable gates drag, zoom and double-click
	/// handling in Update, while LockCam makes IsMouseFree report false.
	/// </summary>
	public static bool CameraDraggable = true;
	public static bool LockCam = false;

	public Camera Camera;
	public Transform AltitudeTransform;
	public Transform PlanarTransform;
	public Transform ScannerPlanarTransform;
	public Transform ScannerAltitudeTransform;
	/// <summary>
	/// Two screen-space references whose ground hits let RefreshHorizontalDistance measure how wide
	/// the visible map is.
	/// </summary>
	public RectTransform REF_Center_Left;
	public RectTransform REF_Center_Right;
	public AnimationCurve MovementCurve;
	public AnimationCurve ZoomCurve;
	public Transform TargetCompass;
	public float MinimumAltitude;
	public float MaximumAltitude;
	public float TransitionSeconds;
	public float MinimumTransitionSeconds;
	public float MaximumTransitionSeconds;

	public float VerticalOffsetRatio = 1f;

	private bool Dragging = false;
	private bool one_click = false;
	private float HorizontalDistance;
	private float SpeedMultiplier = 1;
	/// <summary>
	/// Time of the first press of a pending double click; delay is the 0.2 s window after which
	/// that press is forgotten.
	/// </summary>
	private float timer_for_double_click = 0.1f;
	private float delay = 0.2f;
	/// <summary>
	/// Target yaw in degrees, applied instantly by JumpToTarget and eased toward by the movement
	/// tween.
	/// </summary>
	private int Rotation = 0;
	/// <summary>
	/// Mouse position from the previous drag frame, so each Drag step moves by only that frame's
	/// delta.
	/// </summary>
	private Vector2 dragOrigin;
	private List<RaycastResult> results;
	private ToolBoxBehaviour toolBoxBehaviour;
	private PointerEventData m_pointerEventData;
	/// <summary>
	/// Per-flight altitude profile built from ZoomCurve's keys; it is only filled for moves that
	/// are not input-driven.
	/// </summary>
	private UnityEngine.AnimationCurve CalculatedZoomCurve;
	/// <summary>
	/// The single active flight tween; StopMovement kills it before any new jump, move or drag
	/// step.
	/// </summary>
	private DG.Tweening.Tweener planarTweener;

	private void Awake()
	{
		toolBoxBehaviour = FindObjectOfType<ToolBoxBehaviour>();
		// Publishes this camera as the map's active camera; the fit calculations read its aspect
		// ratio from there.
		Harita.ActiveCamera = Camera;
	}

	private void Start()
	{
		// Start yaw comes from the active scene, else from the active present's StartRotation,
		// else stays 0.
		if (SceneListView.ActiveScene != null)
		{
			Rotation = SceneListView.ActiveScene.MapData.CameraRotation;
		}
		// this means startCamera coming from ScanMap.
		else if (Static.ActivePresent != null)
		{
			Rotation = Static.ActivePresent.Properties.StartRotation;
		}

		// Start position priority: a stored preview-return position, then the present's StartCam,
		// then the user's default; Vector3.zero counts as unset, so an exact zero position falls
		// through to the next source.
		if (!EditorHaritaModulu.ScanMapOnStart)
		{
			if (XCache.FromPreviewReturn == Vector3.zero)
			{
				if (Static.ActivePresent.StartCam == Vector3.zero)
				{
					JumpToTarget(Tools.GetUserConfig().DefaultStartCamera);
				}
				else
				{
					JumpToTarget(Static.ActivePresent.StartCam);
				}
			}
			else
			{
				// The preview-return position is used once, because editor caches are reset right
				// after the jump.
				JumpToTarget(XCache.FromPreviewReturn);
				XCache.ResetEditorCaches();
				OtomatikBoyut.boyutuYenile();
			}
		}
		UpdateCompass();
	}

	private void Update()
	{
		// While LeftShift is held the whole frame is skipped, including the periodic resize and
		// the origin sync at the end.
		if (Input.GetKey(KeyCode.LeftShift))
		{
			return;
		}
		if (IsMouseFree() && CameraDraggable)
		{
			if (!Dragging)
			{
				if (Input.GetMouseButton(0)) //LMB on Map will trigger Dragging, we check "IsMouseFree()" because of the expansion windows
				{
					// Dragging only starts when the press hits a collider tagged Map; presses on
					// other colliders or on empty space are ignored.
					if (Physics.Raycast(Instance.Camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
					{
						if (hit.collider.CompareTag("Map"))
						{
							dragOrigin = Input.mousePosition;
							Dragging = true;
						}
					}
				}
			}

			// Zoom runs on every free frame, even in the middle of a drag.
			ZoomInOutUpdate();

			if (Dragging)
			{
				if (!Input.GetMouseButton(0))
				{
					StopDrag(); //we release mouseKey LMB we have to release Drag
				}
				else
				{
					Drag();
				}
			}
			else
			{
				DoubleClickDetectionUpdate();
			}

		}


		// Every tenth frame (frame counts 0, 10, 20 and so on) the automatic sizing is refreshed.
		if (Time.frameCount % 10 == 0)
		{
			OtomatikBoyut.boyutuYenile();
		}

		//Make origin go to same direction as camera.
		Altevel.MapStreamer.Instance.Origin.localPosition = -transform.localPosition;
	}

	/// <summary>
	/// Packs the rig into one vector: planar x, altitude as y, planar z, which is the form
	/// JumpToTarget and MoveToTarget take.
	/// </summary>
	public Vector3 GetCameraTransform()
	{
		return new Vector3(PlanarTransform.localPosition.x, AltitudeTransform.localPosition.y, PlanarTransform.localPosition.z);
	}

	/// <summary>
	/// Cancels any flight, then places the rig instantly: altitude clamped to the min/max range,
	/// yaw set to Rotation, and the scanner transforms copied so they match.
	/// </summary>
	public void JumpToTarget(Vector3 targetCameraTransform)
	{
		StopMovement();
		AltitudeTransform.SetLocalY(Mathf.Clamp(targetCameraTransform.y, MinimumAltitude, MaximumAltitude));
		PlanarTransform.SetLocalPlanarPosition(new Vector2(targetCameraTransform.x, targetCameraTransform.z));
		PlanarTransform.localEulerAngles = new Vector3(PlanarTransform.localEulerAngles.x, Rotation, 0);

		ScannerPlanarTransform.localPosition = PlanarTransform.localPosition;
		ScannerPlanarTransform.localEulerAngles = PlanarTransform.localEulerAngles;
		ScannerAltitudeTransform.localPosition = AltitudeTransform.localPosition;
	}

	public void MoveToMapMarkers(List<MapMarkerData> targetMapMarkers, bool jump = false)
	{
		// An empty list does nothing.
		if (targetMapMarkers.Count > 0)
		{
			/* we calculate the bounds of the bunch of mapMarkers and decide camera position according to it. */
			Vector3[] vertices = targetMapMarkers.GetVertices();

			// With several vertices the camera fits their bounding box; the wider horizontal
			// extent decides whether screen width or screen height sets the altitude.
			if (vertices.Length > 1)
			{
				Bounds middle = GeometryUtility.CalculateBounds(vertices, Matrix4x4.identity);
				if (middle.extents.x > middle.extents.z)
				{
					// Altitude = extent × (screen width / marker-zone width) × 1.4; for example,
					// width 1920 over a 960 zone gives 2, so an x-extent of 100 needs 280.
					float pixel_size_to_meter = UnityEngine.Screen.width / SingletonBase<MapMarkerZone>.Instance.GetWidth();
					float required_altitude = middle.extents.x * pixel_size_to_meter * 1.4f;

					if (jump)
					{
						JumpToTarget(middle.center.x, middle.center.z, required_altitude);
					}
					else
					{
						MoveToTarget(middle.center.x, middle.center.z, required_altitude);
					}
				}
				else
				{
					// The z case also multiplies by the camera aspect: height 1080 over a 540 zone
					// gives 2, so extent 100 at aspect 1.78 needs about 498.
					float pixel_size_to_meter = UnityEngine.Screen.height / SingletonBase<MapMarkerZone>.Instance.GetHeight();
					float required_altitude = middle.extents.z * pixel_size_to_meter * Harita.ActiveCamera.aspect * 1.4f;

					if (jump)
					{
						JumpToTarget(middle.center.x, middle.center.z, required_altitude);
					}
					else
					{
						MoveToTarget(middle.center.x, middle.center.z, required_altitude);
					}
				}
			}
			else
			{
				// With at most one vertex, the camera targets the first marker's first coordinate,
				// whose y is the map z, at the fixed single-pin altitude.
				var target = targetMapMarkers[0];

				if (jump)
				{
					JumpToTarget(target.Coordinates[0].x, target.Coordinates[0].y, MapSettings.SinglePinCameraViewAltitude);
				}
				else
				{
					MoveToTarget(target.Coordinates[0].x, target.Coordinates[0].y, MapSettings.SinglePinCameraViewAltitude);
				}
			}
		}
	}

	/// <summary>
	/// Fits the camera to the bounds of 2D points using the same altitude rule as MoveToMapMarkers,
	/// always animated.
	/// </summary>
	public void MoveToBoundPosition(Vector2[] allPoints)
	{
		Bounds middle = GeometryUtility.CalculateBounds(allPoints.VectorsToVectors3D(), Matrix4x4.identity);
		if (middle.extents.x > middle.extents.z)
		{
			float pixel_size_to_meter = UnityEngine.Screen.width / SingletonBase<MapMarkerZone>.Instance.GetWidth();
			float required_altitude = middle.extents.x * pixel_size_to_meter * 1.4f;

			MoveToTarget(middle.center.x, middle.center.z, required_altitude);
		}
		else
		{
			float pixel_size_to_meter = UnityEngine.Screen.height / SingletonBase<MapMarkerZone>.Instance.GetHeight();
			float required_altitude = middle.extents.z * pixel_size_to_meter * Harita.ActiveCamera.aspect * 1.4f;

			MoveToTarget(middle.center.x, middle.center.z, required_altitude);
		}
	}

	/// <summary>
	/// Measures the ground distance between the two reference points; if either ray misses, the
	/// previous value is kept.
	/// </summary>
	private void RefreshHorizontalDistance()
	{
		if (Physics.Raycast(Instance.Camera.ScreenPointToRay(REF_Center_Left.position), out RaycastHit hit))
		{
			Vector3 worldcoords_Left = hit.point;
			if (Physics.Raycast(Instance.Camera.ScreenPointToRay(REF_Center_Right.position), out hit))
			{
				HorizontalDistance = Vector3.Distance(worldcoords_Left, hit.point);
			}
		}
	}

	private void RefreshSpeedMultiplier()
	{
		RefreshHorizontalDistance();
		float ScaleFactor = 1920f / Screen.width;//Screen.width yaptığımız gibi 1920x1080 Monitore göre scale etmededi kullandığımız rezolüyona göre scaleliyor
		// For example, a visible ground width of 2000 on a 1920-pixel screen gives 2000 × 0.00075
		// × 1 = 1.5, and on a 3840-pixel screen gives 0.75.
		SpeedMultiplier = HorizontalDistance * 0.00075f * ScaleFactor;
	}

	private void Drag()
	{
		// Screen-space delta since the last frame, with screen y mapped to z.
		Vector3 directionToArrow = new Vector3(dragOrigin.x - Input.mousePosition.x, 0, dragOrigin.y - Input.mousePosition.y);
		// On the press frame dragOrigin equals the mouse position, so the delta is zero and the
		// else branch can still catch the button-down for double-click detection.
		if (directionToArrow.magnitude > 0)
		{
			StopMovement(); //Stop our journay if we in one
			RefreshSpeedMultiplier();

			// Moves in PlanarTransform's own space, so panning follows the current yaw; for
			// example, the mouse 10 px right of the origin moves the rig 10 × SpeedMultiplier ×
			// kaydirma_hiz_carpani along local +x.
			PlanarTransform.Translate(-directionToArrow * SpeedMultiplier * EditorAyarlari.Instance.kaydirma_hiz_carpani, PlanarTransform);
			ScannerPlanarTransform.localPosition = PlanarTransform.localPosition;
			ScannerPlanarTransform.localEulerAngles = PlanarTransform.localEulerAngles;
			// Resetting the origin makes the next frame's delta relative to this one.
			dragOrigin = Input.mousePosition;

			// A new LANVETIA preview is requested only while the mouse actually moved this frame.
			if (Mathf.Abs(Input.GetAxis(MouseX)) > 0 || Mathf.Abs(Input.GetAxis(MouseY)) > 0)
			{
				SingletonBase<EditorLANVETIAController>.Instance.TryGetLanvetiaPreview();
			}

		}
		else
		{
			DoubleClickDetectionUpdate(); //we have to check double clicks manually while we drag.
		}
	}

	public void StopDrag()
	{
		Dragging = false;
	}

	private bool RaycastToMouse(out Vector3 hitPoint)
	{
		if (Physics.Raycast(Camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
		{
			hitPoint = hit.point;
			return true;
		}

		hitPoint = Vector3.zero;
		return false;
	}

	private void ZoomInOutUpdate()
	{
		// Holding LeftControl or LeftAlt suppresses all zooming; the wheel takes precedence, and
		// the keypad is only read on frames with no scroll.
		if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.LeftAlt))
		{
			float scroll_change = Input.mouseScrollDelta.y;

			if (scroll_change != 0)//Mouse Scroll Wheel
			{
				if (scroll_change > 0)
				{
					ZoomIn();
				}
				else
				{
					ZoomOut();
				}
			}
			else //Keyboard
			{
				if (Input.GetKeyDown(KeyCode.KeypadPlus))
				{
					ZoomIn();
				}
				else if (Input.GetKeyDown(KeyCode.KeypadMinus))
				{
					ZoomOut();
				}
			}
		}
	}

	/// <summary>
	/// Returns true while the camera is not locked, the mouse is not over any UI element and no window is open.
	/// </summary>
	/// <returns></returns>
	public bool IsMouseFree()
	{
		if (LockCam)
		{
			return false;
		}
		m_pointerEventData = new PointerEventData(SingletonBase<EditorHaritaModulu>.Instance.eventSystem);         //Set up the new Pointer Event
		m_pointerEventData.position = Input.mousePosition;         //Raycast using the Graphics Raycaster and mouse click position
		results = new List<RaycastResult>();
		SingletonBase<EditorHaritaModulu>.Instance.graphicRaycaster.Raycast(m_pointerEventData, results);
		return results.Count == 0 && InspectWindow.TotalWindowCount == 0;
	}

	private void AlignViewToMouse()
	{
		// The ground hit is converted into the map streamer origin's space, where planar
		// coordinates live, because Update keeps that origin shifted opposite this transform.
		if (RaycastToMouse(out Vector3 lookTarget))
		{
			//Get relative position compared to MapStreamer's origin
			Vector3 relative = Altevel.MapStreamer.Instance.Origin.InverseTransformPoint(lookTarget);
			float currentAltitude = AltitudeTransform.localPosition.y;
			// Halves the altitude and flies as an input move, so altitude and yaw lerp straight to
			// the target without the rise-and-fall profile.
			Vector3 target = new Vector3(relative.x, currentAltitude * 0.5f, relative.z);
			MoveToTarget(target, true);
		}
	}

	/// <summary>
	/// Ground points under the viewport corners in top-left, top-right, bottom-right, bottom-left
	/// order; a corner whose ray misses is left out, so the list holds zero to four points.
	/// </summary>
	public List<Vector3> GetViewPolygon3D()
	{
		List<Vector3> coordinates = new List<Vector3>();

		if (Physics.Raycast(Camera.ViewportPointToRay(CONST.Viewport_Top_Left), out RaycastHit hit))
		{
			coordinates.Add(hit.point);
		}
		if (Physics.Raycast(Camera.ViewportPointToRay(CONST.Viewport_Top_Right), out hit))
		{
			coordinates.Add(hit.point);
		}
		if (Physics.Raycast(Camera.ViewportPointToRay(CONST.Viewport_Bottom_Right), out hit))
		{
			coordinates.Add(hit.point);
		}
		if (Physics.Raycast(Camera.ViewportPointToRay(CONST.Viewport_Bottom_Left), out hit))
		{
			coordinates.Add(hit.point);
		}
		return coordinates;
	}

	/// <summary>
	/// World x/z under the viewport centre, or Vector2.zero when the ray misses; GetMouseTarget
	/// does the same under the cursor.
	/// </summary>
	public Vector2 GetViewCenter()
	{
		if (Physics.Raycast(Camera.ViewportPointToRay(CONST.Viewport_Center), out RaycastHit hit))
		{
			return new Vector2(hit.point.x, hit.point.z);
		}

		return Vector2.zero;
	}

	public Vector2 GetMouseTarget()
	{
		if (Physics.Raycast(Camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
		{
			return new Vector2(hit.point.x, hit.point.z);
		}

		return Vector2.zero;
	}

	/// <summary>
	/// Ground length of the view's top edge in x/z, or 0 if either corner ray misses.
	/// </summary>
	public float GetViewSize()
	{
		if (Physics.Raycast(Camera.ViewportPointToRay(CONST.Viewport_Top_Left), out RaycastHit hit))
		{
			Vector2 topleft = new Vector2(hit.point.x, hit.point.z);
			if (Physics.Raycast(Camera.ViewportPointToRay(CONST.Viewport_Top_Right), out hit))
			{
				return Vector2.Distance(new Vector2(hit.point.x, hit.point.z), topleft);
			}
		}

		return 0;
	}

	/// <summary>
	/// Clamps altitude here; the coroutine clamps again, so every flight ends within range.
	/// </summary>
	public void MoveToTarget(float x, float z, float altitude, bool isInput = false)
	{
		Vector3 target = new Vector3(x, Mathf.Clamp(altitude, MinimumAltitude, MaximumAltitude), z);
		MoveToTarget(target, isInput);
	}

	/// <summary>
	/// Stopping first keeps a single tween: killing the old one ends its coroutine through OnKill,
	/// and that coroutine still requests a preview.
	/// </summary>
	public void MoveToTarget(Vector3 targetCameraTransform, bool isInput = false)
	{
		StopMovement();
		StartCoroutine(MoveToTargetCoroutine(targetCameraTransform, isInput)); //we record the journey
	}

	/// <summary>
	/// Changes only yaw: the flight targets the current position and altitude, and as an input move
	/// it eases yaw toward the new Rotation.
	/// </summary>
	public void RotateToTarget(int rotation)
	{
		Rotation = rotation;
		MoveToTarget(GetCameraTransform(), true);
	}

	public void JumpToTarget(float x, float z, float altitude)
	{
		Vector3 target = new Vector3(x, Mathf.Clamp(altitude, MinimumAltitude, MaximumAltitude), z);
		JumpToTarget(target);
	}

	public void ZoomIn()
	{
		// LeftShift gives a gentler step: altitude 1000 becomes 850 instead of 500; ZoomOut
		// mirrors this with 1150 or 2000.
		float multiplier = Input.GetKey(KeyCode.LeftShift) ? 0.85f : 0.5f;
		MoveToTarget(new Vector3(PlanarTransform.localPosition.x, AltitudeTransform.localPosition.y * multiplier, PlanarTransform.localPosition.z), isInput: true);
	}

	public void ZoomOut()
	{
		float multiplier = Input.GetKey(KeyCode.LeftShift) ? 1.15f : 2.0f;
		MoveToTarget(new Vector3(PlanarTransform.localPosition.x, AltitudeTransform.localPosition.y * multiplier, PlanarTransform.localPosition.z), isInput: true);
	}

	private void DoubleClickDetectionUpdate()
	{
		// A first press arms one_click and stamps the time; a second press while armed flies
		// toward the cursor.
		if (Input.GetMouseButtonDown(0))
		{
			if (one_click == false)
			{
				one_click = true;
				timer_for_double_click = Time.time;
			}
			else
			{
				one_click = false;
				AlignViewToMouse();
			}

		}
		// The window only expires on frames where this method runs; for example, a press at 1.00 s
		// followed by a second at 1.15 s aligns, while waiting past 1.20 s disarms.
		if (one_click && (Time.time - timer_for_double_click) > delay)
		{
			one_click = false;
		}
	}

	/// <summary>
	/// Killing the tweener fires OnKill, which ends the waiting coroutine. That coroutine then
	/// still requests a LANVETIA preview.
	/// </summary>
	public void StopMovement()
	{
		if (planarTweener != null)
		{
			planarTweener.Kill();
			planarTweener = null;
		}
	}

	private IEnumerator MoveToTargetCoroutine(Vector3 targetCameraTransform, bool isInput)
	{
		// finished flips in OnKill; with DOTween's default auto-kill, that happens both on
		// completion and on StopMovement.
		bool finished = false;
		float clampedTargetAltitude = Mathf.Clamp(targetCameraTransform.y, MinimumAltitude, MaximumAltitude);
		Vector2 targetPlanarPosition = new Vector2(targetCameraTransform.x, targetCameraTransform.z);
		// Planar distance is floored at 1 so the timing and height calculations never work with
		// zero.
		float distance = Mathf.Max(Vector2.Distance(targetPlanarPosition, new Vector2(PlanarTransform.localPosition.x, PlanarTransform.localPosition.z)), 1);
		// Peak height for an off-screen flight: for example, distance 400, current altitude 300
		// and target 500 give max(200, 600, 1000) = 1000.
		float maxAltitude = Mathf.Max(distance * 0.5f, AltitudeTransform.localPosition.y * 2f, clampedTargetAltitude * 2f);
		// Duration grows with the square root of distance: distance 400 and TransitionSeconds 10
		// give 20 / 10 = 2 s before clamping to the min/max.
		float transitionTime = Mathf.Clamp(Mathf.Max(Mathf.Sqrt(distance), 1) / TransitionSeconds, MinimumTransitionSeconds, MaximumTransitionSeconds);

		CalculatedZoomCurve = new AnimationCurve();
		// Input moves skip the profile and lerp altitude directly; other moves read ZoomCurve keys
		// 0 to 3, so it needs at least four keys.
		if (!isInput)
		{
			//Check if our target is in the viewport
			Vector3 targetInView = Camera.WorldToViewportPoint(Altevel.MapStreamer.Instance.Origin.TransformPoint(new Vector3(targetPlanarPosition.x, 0, targetPlanarPosition.y)));
			if (!new Rect(0, 0, 1, 1).Contains(targetInView))
			{
				/*
				* If target is not in the viewport, camera has to go far up in the sky
				* and get down over the target. To hide the artefacts caused by distance,
				* we need to hold the camera at far altitude for a while, until the target
				* comes into the camera view.
				*/

				CalculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[0].time, AltitudeTransform.localPosition.y, ZoomCurve.keys[0].inTangent, ZoomCurve.keys[0].outTangent, ZoomCurve.keys[0].inWeight, ZoomCurve.keys[0].outWeight));
				// Keys 1 and 2 take their times and tangents from ZoomCurve but scale its values
				// by maxAltitude; key 0 starts at the current height and key 3 ends at the target
				// height.
				CalculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[1].time, maxAltitude * ZoomCurve.keys[1].value, ZoomCurve.keys[1].inTangent, ZoomCurve.keys[1].outTangent, ZoomCurve.keys[1].inWeight, ZoomCurve.keys[1].outWeight));
				CalculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[2].time, maxAltitude * ZoomCurve.keys[2].value, ZoomCurve.keys[2].inTangent, ZoomCurve.keys[2].outTangent, ZoomCurve.keys[2].inWeight, ZoomCurve.keys[2].outWeight));
				CalculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[3].time, clampedTargetAltitude, ZoomCurve.keys[3].inTangent, ZoomCurve.keys[3].outTangent, ZoomCurve.keys[3].inWeight, ZoomCurve.keys[3].outWeight));
			}
			else
			{
				/*
				* If target is in the view range, we can go straight to the target
				* skipping the rising part of the curve.
				*/

				CalculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[0].time, AltitudeTransform.localPosition.y, ZoomCurve.keys[0].inTangent, ZoomCurve.keys[0].outTangent, ZoomCurve.keys[0].inWeight, ZoomCurve.keys[0].outWeight));
				CalculatedZoomCurve.AddKey(new Keyframe(ZoomCurve.keys[3].time, clampedTargetAltitude, ZoomCurve.keys[3].inTangent, ZoomCurve.keys[3].outTangent, ZoomCurve.keys[3].inWeight, ZoomCurve.keys[3].outWeight));
			}
		}

		bool onTargetInViewportCalled = false;
		bool onCameraCloseCalled = false;

		// Only x and z are tweened, keeping PlanarTransform's own y; altitude and yaw are driven
		// in OnUpdate by the elapsed fraction.
		planarTweener = PlanarTransform.DOLocalMove(new Vector3(targetPlanarPosition.x, PlanarTransform.localPosition.y, targetPlanarPosition.y), transitionTime, false)
			.SetEase(MovementCurve)
			.OnUpdate(() =>
			{
				if (isInput)
				{
					// Lerps from the current value on each update, so the gap shrinks faster than
					// linearly and closes at fraction 1: altitude 1000 toward 500 at fraction 0.1
					// gives 950.
					AltitudeTransform.SetLocalY(Mathf.Lerp(AltitudeTransform.localPosition.y, clampedTargetAltitude, planarTweener.ElapsedPercentage(true)));
				}
				else
				{
					// The profile is evaluated on the 0–1 elapsed fraction, so ZoomCurve key times
					// are read on that scale.
					AltitudeTransform.SetLocalY(CalculatedZoomCurve.Evaluate(planarTweener.ElapsedPercentage(true)));
				}
				// Yaw eases toward Rotation the same way, with LerpAngle taking the shorter way
				// round.
				PlanarTransform.localEulerAngles = new Vector3(PlanarTransform.localEulerAngles.x, Mathf.LerpAngle(PlanarTransform.localEulerAngles.y, Rotation, planarTweener.ElapsedPercentage(true)), 0);
				ScannerPlanarTransform.localEulerAngles = PlanarTransform.localEulerAngles;
				UpdateCompass();

				ScannerPlanarTransform.SetLocalPlanarPosition(new Vector2(PlanarTransform.localPosition.x, PlanarTransform.localPosition.z));
				ScannerAltitudeTransform.SetLocalY(AltitudeTransform.localPosition.y);

				// Each of the two events fires at most once per flight, guarded by its own flag.
				if (!onTargetInViewportCalled)
				{
					//Check when the target is in the viewport
					Vector3 targetInView = Camera.WorldToViewportPoint(Altevel.MapStreamer.Instance.Origin.TransformPoint(new Vector3(targetPlanarPosition.x, 0, targetPlanarPosition.y)));
					if (new Rect(0, 0, 1, 1).Contains(targetInView))
					{
						EventManager.OnCameraTargetInViewport?.Invoke();
						onTargetInViewportCalled = true;
					}
				}

				if (!onCameraCloseCalled)
				{
					// Close-to-markers fires once 90% of the duration has elapsed.
					if (planarTweener.ElapsedPercentage(true) > 0.9f)
					{
						EventManager.OnCameraCloseToMarkers?.Invoke();
						onCameraCloseCalled = true;
					}
				}

			})
			.OnComplete(() =>
			{
				// Stop fires only on natural completion, not when StopMovement kills the tween.
				EventManager.OnCameraMovementStop?.Invoke();
			})
			.OnKill(() =>
			{
				finished = true;
			});

		// Start fires after the tween is created, for every flight including input moves.
		EventManager.OnCameraMovementStart?.Invoke();

		yield return new WaitUntil(() => finished);

		// Update Drag preview LANVETIA

		SingletonBase<EditorLANVETIAController>.instance.TryGetLanvetiaPreview();
	}

	private void UpdateCompass()
	{
		// Copies the rig's yaw onto the compass z rotation; skipped while the compass is null or
		// inactive in the hierarchy.
		if (TargetCompass != null && TargetCompass.gameObject.activeInHierarchy)
		{
			TargetCompass.localEulerAngles = new Vector3(TargetCompass.localEulerAngles.x,
					 TargetCompass.localEulerAngles.y, PlanarTransform.localEulerAngles.y);
		}
	}

	public bool IsDragging()
	{
		return Dragging;
	}
}
