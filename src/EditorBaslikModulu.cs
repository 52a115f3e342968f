/*
 * Clears shared selection state when the component wakes, then refreshes the scene-dependent
 * editor panels, and does so again on every EventManager.OnSceneChanged while enabled. Awake
 * empties caches, active groups and marker and scene selections before refreshing, so panels
 * rebuild without stale selections. onRefresh updates six singleton modules, then the marker list,
 * then POI visibility.
 */
using UnityEngine;

public class EditorBaslikModulu : SingletonBase<EditorBaslikModulu>
{
	public ResimOnizlemePaneli resimOnizlemePaneli;

	private void Awake()
	{
		XCache.ResetShortTermCaches();
		GroupListView.ClearActiveGroups();
		Static.ActiveMapMarkerSelections.Clear();
		SceneListView.ActiveSceneSelections.Clear();//Deleting selected scenes node
		GroupListView.ActiveGroup = null;
		SceneListView.ActiveScene = null;

		Refresh();
	}

	private void OnEnable()
	{
		EventManager.OnSceneChanged += onRefresh;
	}

	private void OnDisable()
	{
		EventManager.OnSceneChanged -= onRefresh;
	}

	public override void onRefresh()
	{
		SingletonBase<SceneNameModule>.Refresh();
		SingletonBase<EditorHaritaModulu>.Refresh();
		SingletonBase<EditorGaleriModulu>.Refresh();
		SingletonBase<SceneDescriptionModule>.Refresh();
		SingletonBase<GostergeModulu>.Refresh();
		SingletonBase<SceneNotesModule>.Refresh();

		MarkerListView.Instance.UpdateView();

		// With no active scene, POI visibility is left as it is.
		if (SceneListView.ActiveScene != null)
		{
			SetPOIVisibility(SceneListView.ActiveScene.ExtraData.POIVisibility);
		}

		// The LANVETIA controller is refreshed after the other panels and the marker list.
		SingletonBase<EditorLANVETIAController>.Refresh();
	}


	public void SetPOIVisibility(bool visible)
	{
		EditorHaritaModulu.ActivePOIs.ForEach(t => t.SetVisibility(visible));
	}
}
