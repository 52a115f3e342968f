/*
 * Sends only the dropped .kml paths to a newly created importer; when none match, no importer is
 * created.
 */
using System.Linq;

public class MapDataDragHandler : DragFromOutsideBehaviour
{
	public override void OnDropFromOutside(string[] paths)
	{
		var kmlFilePath = paths.Where(t => t.EndsWith(".kml"));
		if (kmlFilePath.Any())
			Single.SingletonBase<FileToolbar>.Instance.CreateMapDataImporter().OnFilesSelected(kmlFilePath.ToList());
	}
}
