/*
 * Creates map elements from a prefab table keyed by element type and tracks them in one static
 * list shared by every factory. Create reuses an element whose marker data matches, or
 * instantiates a new one anchored to a target under the markers container. Camera events switch
 * pending elements on with staggered delays. Scene changes destroy elements that no longer match
 * the current markers. Update drives OnUpdate on the active elements every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Maps one element type to the prefab that Create and CreateLejant instantiate for it.
/// </summary>
[Serializable]
public class MapFactoryPair
{
	public MapElement Element;
	public MapElementType ElementType;
}

public class MapFactory : MonoBehaviour
{
	[SerializeField]
	protected List<MapFactoryPair> Elements = new List<MapFactoryPair>();

	[SerializeField]
	protected GameObject Content;

	/// <summary>
	/// Static, so all factory instances share it, and disabling any one of them empties it for all.
	/// </summary>
	private static List<MapElement> mapElements = new List<MapElement>();

	private void Start()
	{
		EventManager.OnSceneChanged += OnSceneChanged;
		EventManager.OnCameraTargetInViewport += CreateMapElements;
		EventManager.OnCameraMovementStop += ActiveMovementStopElements;
	}

	private void CreateMapElements()
	{
		StartCoroutine(ActivateMapElementsWithAnimation());
	}

	private void ActiveMovementStopElements()
	{
		StartCoroutine(ActiveMovementStopElementsCoroutine());
	}

	private IEnumerator ActivateMapElementsWithAnimation()
	{
		for (var i = 0; i < mapElements.Count; i++)
		{
			var mapPoint = mapElements[i];

			// Only elements that neither start active nor wait for a camera stop are switched on
			// here, in list order.
			if (!mapPoint.StartActive && !mapPoint.OnCameraStop && mapPoint)
			{
				// Scaled time: five pending elements finish about 0.5 s after the event, and the
				// wait stops while the time scale is 0.
				yield return new WaitForSeconds(0.1f);
				mapPoint.gameObject.SetActive(true);
			}
		}
	}

	private IEnumerator ActiveMovementStopElementsCoroutine()
	{
		for (var i = 0; i < mapElements.Count; i++)
		{
			var mapPoint = mapElements[i];

			if (mapPoint.OnCameraStop)
			{
				yield return new WaitForSeconds(0.1f);
				// Each element gets its own coroutine, so its marker delay adds to the stagger:
				// the third camera-stop element with Delay 2 appears about 2.3 s after the event.
				StartCoroutine(EnableMapElement(mapPoint));
			}
		}
	}

	private IEnumerator EnableMapElement(MapElement mapElement)
	{
		var time = mapElement.MapMarkerData.Delay;

		// Realtime wait, so marker delays still run out while the game time is paused.
		yield return new WaitForSecondsRealtime(time);
		mapElement.gameObject.SetActive(true);
	}

	private void OnSceneChanged()
	{
		if (SceneListView.ActiveScene == null)
			return;

		// Cancels pending staggered activations, which could otherwise target elements destroyed
		// below.
		StopAllCoroutines();

		// Elements not flagged DestroyOnTitleChanged survive every scene change.
		var mapPoints = mapElements.Where(t => !t.DestroyOnTitleChanged).ToArray();

		var mapElementsToKeep = new List<MapElement>();
		var currentMarkers = SceneListView.ActiveScene.MapData.MapMarkers;
		// Each current marker keeps only the first element with equal marker data that is neither
		// custom content nor a path. A second element with the same marker is destroyed.
		for (var i = 0; i < currentMarkers.Count; i++)
		{
			foreach (var mapElement in mapElements)
			{
				if (mapElement.MapMarkerData.Equals(currentMarkers[i]) && !mapElement.CustomContent && mapElement.MapMarkerData.MarkerType != MarkerType.Path)
				{
					mapElementsToKeep.Add(mapElement);
					break;
				}
			}
		}

		// What remains after removing survivors and matches is destroyed: element, target and list
		// entry.
		var destroyableMapPoints = mapElements.Except(mapPoints).Except(mapElementsToKeep).ToArray();


		foreach (var destroyableMapPoint in destroyableMapPoints)
		{
			// Unity's null check skips entries whose objects are already destroyed.
			if (destroyableMapPoint)
			{
				if (destroyableMapPoint.Target != null)
					Destroy(destroyableMapPoint.Target.gameObject);

				mapElements.Remove(destroyableMapPoint);
				Destroy(destroyableMapPoint.gameObject);
			}
		}
	}

	public void Create(Vector3 originatedPosition, MapElementData mapElementData)
	{
		foreach (var mapElement in mapElements)
		{
			// The reuse test reads the incoming type: line points and overlays always create a new
			// element, while any other type refreshes the existing one in place.
			if (mapElement.MapMarkerData.Equals(mapElementData.MapMarkerData) && mapElementData.Type != MapElementType.LinePoint && mapElementData.Type != MapElementType.LinePointLeft && mapElementData.Type != MapElementType.Overlay)
			{
				mapElement.SetContext(mapElementData);

				return;
			}

		}

		// An overlay is created only if it has a title, is legend-visible, and no legend-visible
		// element already has its color. A second red overlay is dropped.
		if (mapElementData.Type == MapElementType.Overlay)
		{
			if (string.IsNullOrEmpty(mapElementData.Title) || !mapElementData.MapMarkerData.VisibleInLejant)
			{
				return;
			}

			for (int j = 0; j < mapElements.Count; j++)
			{
				if (mapElements[j].MapMarkerData.VisibleInLejant)
				{
					if (mapElements[j].MapMarkerData.Color == mapElementData.Color)
					{
						return;
					}
				}
			}
		}

		// SingleOrDefault throws if two pairs share a type. A type with no pair creates nothing.
		var p = Elements.SingleOrDefault(t => t.ElementType == mapElementData.Type);

		if (p != null)
		{
			CreateMapElement(originatedPosition, mapElementData, p);
		}
	}

	/// <summary>
	/// Unlike Create, this skips the reuse and overlay checks and always creates when the type has
	/// a prefab.
	/// </summary>
	public void CreateLejant(Vector3 originatedPosition, MapElementData mapElementData)
	{
		var p = Elements.SingleOrDefault(t => t.ElementType == mapElementData.Type);

		if (p != null)
		{
			CreateMapElement(originatedPosition, mapElementData, p);
		}
	}

	private void CreateMapElement(Vector3 originatedPosition, MapElementData mapPointData, MapFactoryPair p)
	{
		// Custom-content prefabs go under their own Content transform; every other prefab goes
		// under the factory's Content.
		var instantiate = Instantiate(p.Element, (p.Element.CustomContent) ? p.Element.Content : Content.transform);
		instantiate.MapMarkerData = mapPointData.MapMarkerData;
		// The target is a separate object positioned locally in the markers container and assigned
		// to the element. The element's destruction on scene change removes it too.
		var target = new GameObject("MapFactoryMapElementTarget");
		target.transform.SetParent(Single.SingletonBase<SunumHaritaModulu>.Instance.MapMarkersContainer);
		target.transform.localPosition = originatedPosition;
		instantiate.Target = target.transform;
		instantiate.SetContext(mapPointData);
		// Runs once immediately, because Update only drives active elements and this one may start
		// inactive.
		instantiate.OnUpdate();
		instantiate.gameObject.SetActive(instantiate.StartActive);

		mapElements.Add(instantiate);
	}

	public void Update()
	{
		for (int i = 0; i < mapElements.Count; i++)
		{
			if (mapElements[i].gameObject.activeSelf)
			{
				mapElements[i].OnUpdate();
			}
		}
	}

	private void OnDestroy()
	{
		// The events are static; without unsubscribing, a destroyed factory would still receive
		// them.
		EventManager.OnSceneChanged -= OnSceneChanged;
		EventManager.OnCameraTargetInViewport -= CreateMapElements;
		EventManager.OnCameraMovementStop -= ActiveMovementStopElements;
	}

	protected virtual void OnDisable()
	{
		// Only forgets the elements; their objects are not destroyed here.
		mapElements.Clear();
	}
}
