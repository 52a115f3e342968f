/*
 * Pre-downloads the map tiles that a presentation's scenes will show, in a chain of coroutines run
 * through XProgress. CollectTransformProcess turns every scene into a camera stop and can record
 * the map icons visible there. ScanProcess then flies the scan camera through those stops and adds
 * the tile IDs it sees, keyed by zoom level, to allTiles. CacheAllTiles and CacheZoomTiles then
 * fetch tiles that are not on disk, keeping at most a set number of CacheTile coroutines running,
 * counted in cacheProcessCount. Failed tiles gather in skippedTiles and can be retried after a
 * prompt. OnTileCacheCompleted marks the presentation as cached only when none of them remain.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TileScanner : SingletonBase<TileScanner>
{
	public Altevel.MapStreamer mapStreamer;
	public Camera ScanCamera;
	public Transform AltitudeTransform;
	public Transform PlanarTransform;
	public bool TestMode;
	public float ScanAngle;
	public EditorCamera editorCamera;
	public Tweener planarTweener;

	/// <summary>
	/// Visible tiles keyed by zoom level. CollectTilesInViewport fills it, and it is recreated at
	/// the start of every ScanProcess.
	/// </summary>
	private Dictionary<int, HashSet<TileIdentifier>> allTiles;
	/// <summary>
	/// Tiles whose download callback reported failure. It is cleared at the start of each
	/// CacheZoomTiles pass, and if it is not empty at completion the presentation is not marked as
	/// cached.
	/// </summary>
	private List<TileIdentifier> skippedTiles = new List<TileIdentifier>();
	/// <summary>
	/// Ordered camera stops that ScanProcess flies through, built at the end of
	/// CollectTransformProcess.
	/// </summary>
	private List<MapTileVector3> targetCameraTransforms;
	private AnimationCurve altitudeToZoom;
	/// <summary>
	/// Built in StartScan as the inverse of altitudeToZoom, with each key's time and value swapped.
	/// </summary>
	private AnimationCurve zoomToAltitude;
	/// <summary>
	/// Captured when the scan starts, so the completion callbacks report the presentation that was
	/// actually scanned.
	/// </summary>
	private int scanningPresentationID;

	/// <summary>
	/// Number of CacheTile coroutines in flight. CacheZoomTiles subtracts it from the parallel
	/// limit to find free slots, and waits for it to drop to zero.
	/// </summary>
	private int cacheProcessCount = 0;

	#region STATIC
	/// <summary>
	/// When this is not empty, the collect pass also stores the icons visible from each scene's
	/// camera.
	/// </summary>
	public static List<MapIconData> SelectedMapIcons = new List<MapIconData>();
	public static bool isScanning = false;
    #endregion

    /// <summary>
    /// Same as StartScan, except it first releases unused assets and garbage and sets isScanning.
    /// </summary>
    public void StartCompleteScan()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
		isScanning = true;
		StartScan();
	}

	/// <summary>
	/// Entry point of the coroutine chain: CollectTransformProcess, then ScanProcess, then
	/// CacheAllTiles, then OnTileCacheCompleted.
	/// </summary>
	public void StartScan()
	{
		scanningPresentationID = Static.ActivePresent.Id;

		altitudeToZoom = mapStreamer.ratios;
		zoomToAltitude = new AnimationCurve();

		for (int i = 0; i < altitudeToZoom.length; i++)
		{
			// Swaps axes: a key at time 1000 with value 12 becomes a key at time 12 with value
			// 1000.
			Keyframe key = new Keyframe(altitudeToZoom.keys[i].value, altitudeToZoom.keys[i].time);
			zoomToAltitude.AddKey(key);
		}

		XProgress.Run(CollectTransformProcess());
	}

	/// <summary>
	/// Collects one camera stop per scene across three levels of nested groups and then orders the
	/// stops for the flight. It yields a frame after each batch of scenes so the progress screen
	/// keeps updating.
	/// </summary>
	IEnumerator CollectTransformProcess()
	{
		if (TestMode)
			XProgress.Begin(STR.ScanningMap, true, OnTileCacheAborted);
		else
			XProgress.BeginFullScreen(STR.ScanningMap, true, OnTileCacheAborted);
		XProgress.SetInfo(STR.CollectingMapMarkers);
		Static.ActivePresent.StackScenes();
		targetCameraTransforms = new List<MapTileVector3>();
		List<MapTileVector3> allCameraTransforms = new List<MapTileVector3>();
		// The presentation start camera is always the first stop. A zero vector means no start
		// camera was set, so the configured default is used instead.
		if (Static.ActivePresent.StartCam == Vector3.zero)
			allCameraTransforms.Add(new MapTileVector3(Tools.GetUserConfig().DefaultStartCamera, Static.ActivePresent.Properties.StartRotation, Static.ActivePresent.Properties.MapType));
		else
			allCameraTransforms.Add(new MapTileVector3(Static.ActivePresent.StartCam, Static.ActivePresent.Properties.StartRotation, Static.ActivePresent.Properties.MapType));
		bool scanIcons = SelectedMapIcons.Count > 0;
		// Icon capture moves the scan rig directly to each scene, so the editor camera is disabled
		// here. The streamer is disabled as well, except in test mode.
		if (scanIcons)
		{
			editorCamera.enabled = false;
			PlanarTransform.localEulerAngles = new Vector3(ScanAngle, Static.ActivePresent.Properties.StartRotation, 0);
			if (!TestMode)
				mapStreamer.enabled = false;
			else
			{
				mapStreamer.refresh_speed = 2;
				ScanCamera.enabled = true;
			}
		}
        // Each nesting level repeats the same per-scene logic. Scenes with markers use the camera
        // position computed from those markers, and all other scenes use their ForcedCamera.
        foreach (GroupData groupData in Static.ActivePresent.RootGroup.Groups)
        {
            foreach (var subGroupGroupData in groupData.Groups)
            {
                foreach (var subGroup in subGroupGroupData.Groups)
                {
                    foreach (SceneData scene in subGroup.Scenes)
                    {
                        if (scene.MapData.MapMarkers.Count > 0)
                        {
                            Vector3 cameraTransformForScene = SingletonBase<EditorHaritaModulu>.Instance.GetCameraTransformForScene(scene);

                            allCameraTransforms.Add(new MapTileVector3(cameraTransformForScene, scene.MapData.CameraRotation, scene.MapData.MapType));
                            if (scanIcons)
                            {
                                // Clamping keeps the rig inside the same altitude range the editor
                                // camera allows.
                                float altitude = Mathf.Clamp(cameraTransformForScene.y, SingletonBase<EditorCamera>.Instance.MinimumAltitude, SingletonBase<EditorCamera>.Instance.MaximumAltitude);
                                Vector2 planar = new Vector2(cameraTransformForScene.x, cameraTransformForScene.z);

                                AltitudeTransform.SetLocalY(altitude);
                                PlanarTransform.SetLocalPlanarPosition(planar);
                                PlanarTransform.localEulerAngles = new Vector3(ScanAngle, scene.MapData.CameraRotation, 0);

                                // Keeps the visible icons, capped at MaxMapIconsPerScene. With 40
                                // visible icons, the first 15 in set enumeration order are stored.
                                if (mapStreamer.GetMapIconsInViewport(out HashSet<MapIconData> scannedMapIcons))
                                    scene.MapData.MapIcons = scannedMapIcons.ToList().GetRange(0, Mathf.Min(MaxMapIconsPerScene, scannedMapIcons.Count));
                            }
                        }
                        else
                            allCameraTransforms.Add(new MapTileVector3(scene.MapData.ForcedCamera, scene.MapData.CameraRotation, scene.MapData.MapType));

                        // Advances the progress counter once per scene.
                        XProgress.RemoveProcess();
                    }
                    yield return new WaitForEndOfFrame();
                }

                foreach (SceneData scene in subGroupGroupData.Scenes)
                {
                    if (scene.MapData.MapMarkers.Count > 0)
                    {
                        Vector3 cameraTransformForScene = SingletonBase<EditorHaritaModulu>.Instance.GetCameraTransformForScene(scene);

                        allCameraTransforms.Add(new MapTileVector3(cameraTransformForScene, scene.MapData.CameraRotation, scene.MapData.MapType));
                        if (scanIcons)
                        {
                            float altitude = Mathf.Clamp(cameraTransformForScene.y, SingletonBase<EditorCamera>.Instance.MinimumAltitude, SingletonBase<EditorCamera>.Instance.MaximumAltitude);
                            Vector2 planar = new Vector2(cameraTransformForScene.x, cameraTransformForScene.z);

                            AltitudeTransform.SetLocalY(altitude);
                            PlanarTransform.SetLocalPlanarPosition(planar);
                            PlanarTransform.localEulerAngles = new Vector3(ScanAngle, scene.MapData.CameraRotation, 0);

                            if (mapStreamer.GetMapIconsInViewport(out HashSet<MapIconData> scannedMapIcons))
                                scene.MapData.MapIcons = scannedMapIcons.ToList().GetRange(0, Mathf.Min(MaxMapIconsPerScene, scannedMapIcons.Count));
                        }
                    }
                    else
                        allCameraTransforms.Add(new MapTileVector3(scene.MapData.ForcedCamera, scene.MapData.CameraRotation, scene.MapData.MapType));

                    XProgress.RemoveProcess();
                }
                yield return new WaitForEndOfFrame();
            }

            foreach (SceneData scene in groupData.Scenes)
            {
                if (scene.MapData.MapMarkers.Count > 0)
                {
                    Vector3 cameraTransformForScene = SingletonBase<EditorHaritaModulu>.Instance.GetCameraTransformForScene(scene);

                    allCameraTransforms.Add(new MapTileVector3(cameraTransformForScene, scene.MapData.CameraRotation, scene.MapData.MapType));
                    if (scanIcons)
                    {
                        float altitude = Mathf.Clamp(cameraTransformForScene.y, SingletonBase<EditorCamera>.Instance.MinimumAltitude, SingletonBase<EditorCamera>.Instance.MaximumAltitude);
                        Vector2 planar = new Vector2(cameraTransformForScene.x, cameraTransformForScene.z);

                        AltitudeTransform.SetLocalY(altitude);
                        PlanarTransform.SetLocalPlanarPosition(planar);
                        PlanarTransform.localEulerAngles = new Vector3(ScanAngle, scene.MapData.CameraRotation, 0);

                        if (mapStreamer.GetMapIconsInViewport(out HashSet<MapIconData> scannedMapIcons))
                            scene.MapData.MapIcons = scannedMapIcons.ToList().GetRange(0, Mathf.Min(MaxMapIconsPerScene, scannedMapIcons.Count));
                    }
                }
                else
                    allCameraTransforms.Add(new MapTileVector3(scene.MapData.ForcedCamera, scene.MapData.CameraRotation, scene.MapData.MapType));

                XProgress.RemoveProcess();
            }
            yield return new WaitForEndOfFrame();
            
        }
        // Saves the presentation only when icons were written into scenes.
        if (scanIcons)
            Static.ActivePresent.Save(true);

        if (!EditorHaritaModulu.ScanMapLinear)
			XProgress.SetInfo(STR.CalculatingTransitions);
		XProgress.ClearProcess();

		// In non-linear mode, each stop i is followed by every other stop. Stops A, B, C become A
		// B C B A C C A B, so n stops give n² entries and the flight covers a path between every
		// pair of stops.
		if (!EditorHaritaModulu.ScanMapLinear)
		{
			for (int i = 0; i < allCameraTransforms.Count; i++)
			{
				targetCameraTransforms.Add(allCameraTransforms[i]);

				for (int j = 0; j < allCameraTransforms.Count; j++)
				{
					if (i != j)
						targetCameraTransforms.Add(allCameraTransforms[j]);
				}
			}
		}
		else
			targetCameraTransforms = allCameraTransforms;
		
		// After this frame, control passes to the tile flight.
		yield return new WaitForEndOfFrame();
		
		XProgress.Run(ScanProcess());
	}

	/// <summary>
	/// Flies the scan rig through targetCameraTransforms and gathers visible tiles. It ticks one
	/// progress step per stop outside test mode.
	/// </summary>
	IEnumerator ScanProcess()
	{
		editorCamera.enabled = false;
		if (!TestMode)
        {
			mapStreamer.enabled = false;
			XProgress.SetInfo(STR.CollectingMapTiles);
			XProgress.AddProcess(targetCameraTransforms.Count);
		}
        else
		{
			mapStreamer.refresh_speed = 2;
			ScanCamera.enabled = true;
		}
		allTiles = new Dictionary<int, HashSet<TileIdentifier>>();
		for (int i = 0; i < targetCameraTransforms.Count; i++)
		{
			float altitude = Mathf.Clamp(targetCameraTransforms[i].Position.y, SingletonBase<EditorCamera>.Instance.MinimumAltitude, SingletonBase<EditorCamera>.Instance.MaximumAltitude);
			Vector2 planar = new Vector2(targetCameraTransforms[i].Position.x, targetCameraTransforms[i].Position.z);
			int mapType = targetCameraTransforms[i].MapType;

			// The first stop is jumped to directly and sampled once. Every later stop is flown to
			// from the previous rig position, sampling tiles all along the path.
			if (i == 0)
			{
				AltitudeTransform.SetLocalY(altitude);
				PlanarTransform.SetLocalPlanarPosition(planar);
				PlanarTransform.localEulerAngles = new Vector3(ScanAngle, targetCameraTransforms[i].Rotation, 0);
				CollectTilesInViewport(mapType);
			}
			else
			{
				yield return ScanTowardsTarget (targetCameraTransforms[i].Position, targetCameraTransforms[i].Rotation, mapType);
			}
			if (!TestMode)
				XProgress.RemoveProcess();
		}

		XProgress.Run(CacheAllTiles());
	}

	/// <summary>
	/// Altitude over normalised flight progress from 0 to 1 for the current leg. It is rebuilt on
	/// every ScanTowardsTarget call.
	/// </summary>
	public AnimationCurve CalculatedZoomCurve;
	/// <summary>
	/// Moves the rig from its current pose to the target in 51 sampled steps, mirroring each step
	/// onto the editor camera, and collects tiles at every sample.
	/// </summary>
	IEnumerator ScanTowardsTarget (Vector3 targetCameraTransform, int rotation, int mapType)
	{
		float targetAltitude = Mathf.Clamp(targetCameraTransform.y, editorCamera.MinimumAltitude, editorCamera.MaximumAltitude);
		Vector2 targetPlanar = new Vector2(targetCameraTransform.x, targetCameraTransform.z);
		
		// The floor of 1 keeps very short hops from producing a zero distance.
		float pathDistance = Mathf.Max (Vector2.Distance(targetPlanar, new Vector2 (PlanarTransform.localPosition.x, PlanarTransform.localPosition.z)), 1);

		// Peak height of the arc. With a distance of 1000, a current altitude of 100 and a target
		// altitude of 300, the peak is max(500, 200, 600) = 600.
		float peakAltitude = Mathf.Max (new float[] {
			pathDistance * 0.5f,
			AltitudeTransform.localPosition.y * 2,
			targetAltitude * 2
		});

		CalculatedZoomCurve = new AnimationCurve();
			
		// When the target projects outside the 0..1 viewport rectangle, the leg arcs through the
		// peak using four keys. Otherwise it goes straight from the current altitude to the target
		// altitude. Keys reuse the times, tangents and weights of editorCamera.ZoomCurve, which
		// must have at least four keys.
		Vector3 pointOnScreen = ScanCamera.WorldToViewportPoint(mapStreamer.Origin.TransformPoint(new Vector3(targetPlanar.x, 0, targetPlanar.y)));
		if (!new Rect (0, 0, 1, 1).Contains (pointOnScreen))
		{
			CalculatedZoomCurve.AddKey(new Keyframe(editorCamera.ZoomCurve.keys[0].time, AltitudeTransform.localPosition.y, editorCamera.ZoomCurve.keys[0].inTangent, editorCamera.ZoomCurve.keys[0].outTangent, editorCamera.ZoomCurve.keys[0].inWeight, editorCamera.ZoomCurve.keys[0].outWeight));
			CalculatedZoomCurve.AddKey(new Keyframe(editorCamera.ZoomCurve.keys[1].time, peakAltitude * editorCamera.ZoomCurve.keys[1].value, editorCamera.ZoomCurve.keys[1].inTangent, editorCamera.ZoomCurve.keys[1].outTangent, editorCamera.ZoomCurve.keys[1].inWeight, editorCamera.ZoomCurve.keys[1].outWeight));
			CalculatedZoomCurve.AddKey(new Keyframe(editorCamera.ZoomCurve.keys[2].time, peakAltitude * editorCamera.ZoomCurve.keys[2].value, editorCamera.ZoomCurve.keys[2].inTangent, editorCamera.ZoomCurve.keys[2].outTangent, editorCamera.ZoomCurve.keys[2].inWeight, editorCamera.ZoomCurve.keys[2].outWeight));
			CalculatedZoomCurve.AddKey(new Keyframe(editorCamera.ZoomCurve.keys[3].time, targetAltitude, editorCamera.ZoomCurve.keys[3].inTangent, editorCamera.ZoomCurve.keys[3].outTangent, editorCamera.ZoomCurve.keys[3].inWeight, editorCamera.ZoomCurve.keys[3].outWeight));
		}
		else
		{
			CalculatedZoomCurve.AddKey(new Keyframe(editorCamera.ZoomCurve.keys[0].time, AltitudeTransform.localPosition.y, editorCamera.ZoomCurve.keys[0].inTangent, editorCamera.ZoomCurve.keys[0].outTangent, editorCamera.ZoomCurve.keys[0].inWeight, editorCamera.ZoomCurve.keys[0].outWeight));
			CalculatedZoomCurve.AddKey(new Keyframe(editorCamera.ZoomCurve.keys[3].time, targetAltitude, editorCamera.ZoomCurve.keys[3].inTangent, editorCamera.ZoomCurve.keys[3].outTangent, editorCamera.ZoomCurve.keys[3].inWeight, editorCamera.ZoomCurve.keys[3].outWeight));
		}

		// The tween has a duration of 1 and is paused, so Goto(alpha) puts the rig exactly at
		// fraction alpha of the eased path.
		planarTweener = PlanarTransform
			.DOLocalMove(new Vector3(targetPlanar.x, PlanarTransform.localPosition.y, targetPlanar.y), 1)
			.SetEase(editorCamera.MovementCurve)
			.Pause();
		
		// Samples alpha at 0, 0.02, and so on up to 1, giving 51 positions per leg. The tween is
		// killed after the last sample.
		for (int i = 0; i <= 50; i++)
		{
			float alpha = i * 0.02f;

			planarTweener.Goto(alpha);
			editorCamera.PlanarTransform.localPosition = PlanarTransform.localPosition;

			float altitude = CalculatedZoomCurve.Evaluate(alpha);
			AltitudeTransform.SetLocalY(altitude);
			editorCamera.AltitudeTransform.SetLocalY(altitude);

			// Each step turns yaw towards the target rotation by the elapsed fraction of the
			// remaining angle. When the percentage reaches 1, the yaw lands exactly on the target
			// rotation.
			PlanarTransform.localEulerAngles = new Vector3(PlanarTransform.localEulerAngles.x, Mathf.LerpAngle(PlanarTransform.localEulerAngles.y, rotation, planarTweener.ElapsedPercentage()), PlanarTransform.localEulerAngles.z);
			editorCamera.PlanarTransform.localEulerAngles = PlanarTransform.localEulerAngles;

			if (TestMode)
				yield return new WaitForSeconds(0.5f);

			CollectTilesInViewport(mapType);

			if (alpha >= 1)
				planarTweener.Kill();
		}

		yield return null;
	}

    /// <summary>
    /// Cap on the icons stored per scene during the collect pass.
    /// </summary>
    public int MaxMapIconsPerScene = 15;

    /// <summary>
    /// Registers the presentation as cached only when every tile was obtained. It still fires the
    /// completion event, ends the progress display and unloads the editor.
    /// </summary>
    void OnTileCacheCompleted()
	{
		if (skippedTiles.Count == 0)
			MapCacheData.Get().AddCachedPresentationID(scanningPresentationID);

		EventManager.OnScanCompleted?.Invoke(scanningPresentationID);

		Debug.Log("Tile caching completed!");
		XProgress.End();
		Static.UnloadEditor();
	}

	/// <summary>
	/// Passed to XProgress as the abort callback when scanning begins.
	/// </summary>
	void OnTileCacheAborted()
	{
		Static.UnloadEditor();
	}

	void OnTileCacheError()
	{
		Tools.WarningMessage(STR.ErrorOccuredWhileMapScanning, null);

		Static.UnloadEditor();
	}

	/// <summary>
	/// A zoom level of -1 from the streamer means nothing is recorded. Otherwise tiles are merged
	/// into that zoom level's set, so tiles seen from many samples are counted once.
	/// </summary>
	void CollectTilesInViewport(int mapType)
	{
		int zoomLevel = mapStreamer.GetTilesInViewport(out HashSet<TileIdentifier> tilesInViewport, mapType);

		if (zoomLevel != -1)
		{
			if (allTiles.ContainsKey(zoomLevel))
				allTiles[zoomLevel].UnionWith(tilesInViewport);
			else
				allTiles.Add(zoomLevel, new HashSet<TileIdentifier>(tilesInViewport));
		}
	}

	/// <summary>
	/// Flattens allTiles from the streamer's minimum zoom to its maximum. Tiles at zoom levels
	/// outside that range are not downloaded.
	/// </summary>
	IEnumerator CacheAllTiles()
	{
		List<TileIdentifier> tiles = new List<TileIdentifier>();
		for (int i = Altevel.MapStreamer.min_zoom_level; i <= Altevel.MapStreamer.max_zoom_level; i++)
		{
			if (allTiles.ContainsKey(i))
				tiles.AddRange(allTiles[i]);
		}

		XProgress.SetInfo(STR.DownloadingMapTiles);
		XProgress.AddProcess(tiles.Count);
		
		yield return CacheZoomTiles(tiles, Tools.GetInitConfig().ParallelDownloadLimit);
		OnTileCacheCompleted();
	}

	// Retries caching smaller amount of tiles, in parallel if parameters are changed
	IEnumerator CacheZoomTiles(List<TileIdentifier> tilesLooper, int maxParallelProcessCount)
    {
		Resources.UnloadUnusedAssets();

		int clearCountdown = 0;
		skippedTiles.Clear();
        while (tilesLooper.Count > 0)
        {
			XProgress.SetInfo(STR.DownloadingMapTiles + Environment.NewLine + $"Kalan: {tilesLooper.Count}");
			// With a limit of 8, 3 tiles in flight and 20 tiles queued, 5 tiles start and 15
			// remain. When the count in flight reaches the limit, the slots are zero or negative
			// and this frame starts nothing.
			int availableSlots = maxParallelProcessCount - cacheProcessCount, tilesToProcessCount;
			if (availableSlots > 0 && ConnectionStatus.DataServerConnection)
			{
				tilesToProcessCount = Mathf.Min(tilesLooper.Count, availableSlots);
				for (int i = 0; i < tilesToProcessCount; i++)
                {
					XProgress.Run(CacheTile(tilesLooper[i]));
				}
				tilesLooper.RemoveRange(0, tilesToProcessCount);

				// Releases unused assets after every 51 batches that start downloads.
				if (++clearCountdown > 50)
				{
					Resources.UnloadUnusedAssets();
					clearCountdown = 0;
				}
			}
			yield return new WaitForEndOfFrame();
		}

		// Waits for every in-flight download, so skippedTiles is complete before it is checked.
		yield return new WaitUntil(() => cacheProcessCount == 0);

		bool waitingForPrompt = false;
		bool tryAgain = false;

		if (skippedTiles.Count > 0)
		{
			waitingForPrompt = true;

			// Groups failures by map type and names the provider with the most failed tiles in the
			// prompt.
			string mapName = MapsConfig.GetCustomTileProvider(skippedTiles.GroupBy(t => t.MapType).OrderByDescending(t => t.Count()).ToList()[0].Key).Name;

			Tools.ConfirmPromptV1($"Çoğunluğu <color=#00FAFF>{mapName}</color> haritasına ait <color=#00FAFF>{skippedTiles.Count}</color> adet harita karesi indirilemedi! Tekrar denemek ister misiniz?",

				() =>
				{
					tryAgain = true;
					waitingForPrompt = false;
				},

				() =>
				{
					XProgress.End();
					waitingForPrompt = false;
				});
		}
		
		// Waits until either prompt button has been chosen. Declining ends progress, and
		// CacheAllTiles then still calls OnTileCacheCompleted.
		yield return new WaitUntil(() => !waitingForPrompt);
		if (tryAgain)
			yield return CacheZoomTiles(skippedTiles.ToList(), Mathf.Max(5, Mathf.RoundToInt(maxParallelProcessCount / 2)));
	}

	/// <summary>
	/// Counts itself in cacheProcessCount for its whole lifetime. A tile whose folder and file
	/// already exist only ticks the progress counter.
	/// </summary>
	IEnumerator CacheTile(TileIdentifier tile)
    {
		cacheProcessCount++;
		if (!FileManager.IsDirectoryExist(tile.GetFolderPath()) || !FileManager.IsFileExist(tile.GetFilePath()))
		{
			yield return DownloadAndSaveTile(tile);
		}
        else
		{
			XProgress.RemoveProcess();
		}
		cacheProcessCount--;
	}

	/// <summary>
	/// Polls the busy flag until either callback fires. Success ticks progress, and failure records
	/// the tile in skippedTiles for the retry prompt.
	/// </summary>
	IEnumerator DownloadAndSaveTile(TileIdentifier tile)
    {
		bool busy = true;
		tile.GetTileTexture2D(delegate (TileIdentifier t, Texture2D texture)
		{
			busy = false;
			XProgress.RemoveProcess();
		},
		delegate (TileIdentifier failedTile)
		{
			skippedTiles.Add(failedTile);
			busy = false;
		});

		while (busy)
			yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// One camera stop: a world position whose y is the altitude, a yaw rotation in degrees, and
	/// the map type whose tiles are collected there.
	/// </summary>
	private class MapTileVector3
	{
		public Vector3 Position;
		public int Rotation;
		public int MapType;

		public MapTileVector3(Vector3 position, int rotation, int mapType)
		{
			Position = position;
			Rotation = rotation;
			MapType = mapType;
		}
	}
}
