using UnityEngine;

/// <summary>
/// Opens a small window beside a newly drawn text, shape or picture element, so its text, shape or
/// picture can be chosen at once. Every change is saved with the active scene.
/// </summary>
public class PinCreationHelper : MonoBehaviour
{
    public void CreateHelperView(MapMarkerData data)
    {
        InspectWindow window;
        if (data.IsTextElement)
        {
            window = RuntimeInspectEditor.Instance.DrawWindow(STR.TextTool);
            var input = window.Add<InspectInputText>();
            input.Set(STR.MarkerName, data.Name, newName =>
            {
                data.Name = newName;
                data.MapMarker.noktalarin_yazisini_guncelle();
            });
            input.AddOnEndEditListener(_ => SceneListView.ActiveScene.Save());
            input.Focus();
        }
        else if (data.IsShapeElement)
        {
            window = RuntimeInspectEditor.Instance.DrawWindow(STR.Shape);
            var picker = window.Add<InspectIconPicker>();
            picker.ApplyData(new IconPickerData { SelectedIcon = data.IconData, Title = STR.Shape });
            picker.OnIconSelected += iconData =>
            {
                // A ShapeId of -1 switches the shape onto the picked icon.
                data.ShapeId = -1;
                data.IconData = iconData;
                data.MapMarker.noktalarin_seklini_guncelle();
                SceneListView.ActiveScene.Save();
            };
        }
        else if (data.IsImageElement)
        {
            window = RuntimeInspectEditor.Instance.DrawWindow(STR.AddPicture);
            var selector = window.Add<InspectMediaSelector>();
            selector.Set(STR.AddPicture, data.Icon, FileFormat.png);
            selector.OnXFileChanged.AddListener(xFile =>
            {
                data.Icon = xFile;
                data.MapMarker.noktalarin_resmini_guncelle();
                SceneListView.ActiveScene.Save();
            });
        }
        else
        {
            return;
        }

        // The element was drawn where the pointer is, so the window opens beside it.
        window.transform.position = Input.mousePosition;
    }
}
