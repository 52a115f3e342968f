/*
 * Adds dropped PNG and JPEG files as pictures, only when an active scene exists and allows
 * editing.
 */
using System;
using System.Linq;

public class GalleryFileDragHandler : DragFromOutsideBehaviour
{
	public override void OnDropFromOutside(string[] paths)
	{
		if (SceneListView.ActiveScene == null)
			return;

		if (!SceneListView.ActiveScene.TryToEdit)
			return;

		// EndsWith is case-sensitive here, so "a.PNG" is skipped while "a.png" is kept.
		MediaBoxFactory.CreateMediasFromPaths(paths.Where(t => t.EndsWith(".png") || t.EndsWith(".jpg") || t.EndsWith(".jpeg")).ToArray(), MediaType.Picture);
	}
}
