/*
 * On each group change, rebuilds one scene box per scene of the active group, or hides the list
 * when that group is null or empty.
 */
using UnityEngine;

public class PlayerSceneListView : SceneListView
{
	public override void OnGroupChanged()
	{
		
		foreach (SceneBox sb in SceneBoxes)
		{
			if (sb != null)
			{
				// Deactivating first hides the box at once, since Destroy only takes effect at the
				// end of the frame.
				sb.gameObject.SetActive(false);
				Destroy(sb.gameObject);
			}
		}
		SceneBoxes.Clear();
		if (GroupListView.ActiveGroup!=null && GroupListView.ActiveGroup.Scenes.Count > 0)
		{
			foreach (SceneData scene in GroupListView.ActiveGroup.Scenes)
			{
				AddExistingScene(scene, GroupListView.ActiveGroup, -1);
				
			}
			this.gameObject.SetActive(true);
			UpdateViews();
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
}
