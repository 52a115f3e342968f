/*
 * Shows a hover highlight on a scene box when its scene is the active scene and selection mode is
 * on; it is set before the base view update.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerSceneBox : SceneBox
{

	[SerializeField] private Image SelectionHoverImage;

	public bool SelectionHover
	{
		get { return SelectionHoverImage.IsActive(); }
		set { SelectionHoverImage.gameObject.SetActive(value); }
	}
	
	public override void UpdateView()
	{

		SelectionHover = SceneListView.ActiveScene == SceneData && PresenterUIController.SelectionMode;
		base.UpdateView();

	}
}
