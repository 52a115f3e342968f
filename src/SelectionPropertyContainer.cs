/*
 * Builds a panel of action buttons for the map markers currently selected in GostergeSecimModulu.
 * Start subscribes to its selection event, each change rebuilds the panel from scratch, and each
 * button calls back into the same module. A selection of only group markers gets Delete and Copy.
 * Other selections get Copy and Convert to POI when no POI is selected, Duplicate and Move for a
 * single Point or POI, and a Delete that is disabled unless the scene and presentation are owned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

public class SelectionPropertyContainer : MonoBehaviour
{
    public Transform PropertyContent;

    List<MapMarkerData> ActiveSelections = new List<MapMarkerData>();


    public GostergeSecimModulu GostergeSecimModulu;
    public ISelectionController SelectionController;
    private List<Vector3> screenCords;

    void Start()
    {
        // GostergeSecimModulu serves as the ISelectionController, so it must be assigned before
        // Start runs.
        SelectionController = GostergeSecimModulu;
        SelectionController.OnSelectionChanged.AddListener(OnSelectionChanged);
    }

    public void OnSelectionChanged()
    {
        if (SelectionController.GetActiveSelections().Count < 0) return;
        // Each selection is cast to MapMarkerData, so an entry of another type makes the cast
        // throw.
        ActiveSelections = SelectionController.GetActiveSelections().ConvertAll(t => (MapMarkerData)t);
        screenCords = new List<Vector3>(ActiveSelections.Count);
        InitializePropertyPanel(ActiveSelections);
    }

    public float max(float[] array)
    {
        float max = 0f;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] > max)
                max = array[i];
        }
        return max;
    }

    public float min(float[] array)
    {
        // Reads array[0] first, so the array must not be empty.
        float min = array[0];
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] < min)
                min = array[i];
        }
        return min;
    }

    private void InitializePropertyPanel(List<MapMarkerData> activeSelections)
    {
        // Removes the previous buttons before drawing a new set.
        foreach (Transform child in PropertyContent)
        {
            Destroy(child.gameObject);
        }

        if (activeSelections.Count == 0)
        {
            PropertyContent.gameObject.SetActive(false);
            return;
        }
        PropertyContent.gameObject.SetActive(true);

        // Only a selection made up entirely of group markers takes this branch; a mixed selection
        // falls through to the marker buttons. The group delete also raises OnSceneChanged after
        // confirmation.
        if (activeSelections.TrueForAll(t => t.IsGroupMarker))
        {
            // One item gives a plain title, while three give "(3)" in red before the Delete text.
            string deleteButtonTitle = (activeSelections.Count == 1) ? STR.Delete : $"<color=red>({activeSelections.Count})</color> {STR.Delete}";
            RuntimeInspectEditor.Instance.Draw<InspectButton>(PropertyContent)
                .Set(deleteButtonTitle, () =>
                {
                    Tools.ConfirmPromptV1(string.Format(STR.AskUserIfWantsToRemoveThisAmounthOfGroup, activeSelections.Count), () =>
                    {
                        GostergeSecimModulu.tiklandi_sil();
                        EventManager.OnSceneChanged?.Invoke();
                    }, null);
                });
            string copyButtonTitle = (activeSelections.Count == 1) ? STR.Copy : $"({activeSelections.Count}) {STR.Copy}";
            RuntimeInspectEditor.Instance.Draw<InspectButton>(PropertyContent)
                .Set(copyButtonTitle, () =>
                {
                    GostergeSecimModulu.tiklandi_kopyala();
                });
            return;
        }

        // Editing needs an active scene that is owned and an owned presentation; with no active
        // scene the buttons are read-only.
        bool isEditable = SceneListView.ActiveScene != null && SceneListView.ActiveScene.IsOwned && Static.ActivePresent.IsOwned;

        if (activeSelections.FirstOrDefault(t => t.MarkerType == MarkerType.POI) == null)
        {
            string copyButtonTitle = (activeSelections.Count == 1) ? STR.Copy : $"({activeSelections.Count}) {STR.Copy}";
            RuntimeInspectEditor.Instance.Draw<InspectButton>(PropertyContent)
                .Set(copyButtonTitle, () =>
                {
                    GostergeSecimModulu.tiklandi_kopyala();
                });

            // With three markers selected, two of them Points, the title becomes "(2)" followed by
            // the convert text. A single selection shows no count.
            if (activeSelections.FirstOrDefault(t => t.MarkerType == MarkerType.Point) != null)
            {
                string markerTitle = STR.ConvertToPOI;
                if (activeSelections.Count != 1)
                {
                    markerTitle = $"({activeSelections.Count(t => t.MarkerType == MarkerType.Point)}){markerTitle}";
                }

                RuntimeInspectEditor.Instance.Draw<InspectButton>(PropertyContent)
                   .Set(markerTitle, () =>
                   {
                       GostergeSecimModulu.tiklandi_sabitle();
                   })
                   .SetInteractable(isEditable);
            }
        }

        if (activeSelections.Count == 1)
        {
            if (activeSelections[0].MarkerType == MarkerType.Point || activeSelections[0].MarkerType == MarkerType.POI)
            {
                RuntimeInspectEditor.Instance.Draw<InspectButton>(PropertyContent)
                    .Set(STR.Duplicate, () =>
                    {
                        GostergeSecimModulu.onclick_duplicate();
                    })
                    .SetInteractable(isEditable);

                InspectButton inspectButton = RuntimeInspectEditor.Instance.Draw<InspectButton>(PropertyContent);
                inspectButton.SetInteractable(isEditable);
                // The state is read from the marker's first point. With a move handler, the button
                // offers DragCancel in teal; otherwise it offers Move in grey. Each click toggles
                // the handler and repaints the button to match.
                var moveHandler = activeSelections[0].MapMarker.Points[0].MoveHandler;
                string moveText = (moveHandler != null) ? STR.DragCancel : STR.Move;
                inspectButton.Set(moveText, () =>
                {
                    Nokta selectedPoint = activeSelections[0].MapMarker.Points[0];
                    if (selectedPoint.MoveHandler != null)
                    {
                        activeSelections[0].MapMarker.Points[0].DestroyMoveHandler();
                    }
                    else
                    {
                        activeSelections[0].MapMarker.Points[0].CreateMoveHandler();
                    }
                    inspectButton.SetText(selectedPoint.MoveHandler != null ? STR.DragCancel : STR.Move);
                    inspectButton.Color = (selectedPoint.MoveHandler != null) ? new Color(0.2f, 0.7f, 0.7f) : new Color(0.3f, 0.3f, 0.3f);
                });
                inspectButton.Color = (moveHandler != null) ? new Color(0.2f, 0.7f, 0.7f) : new Color(0.3f, 0.3f, 0.3f);
            }
        }


        // Reached for every selection that is not all group markers, after any Point or POI
        // buttons.
        string title = (activeSelections.Count == 1) ? STR.Delete : $"<color=red>({activeSelections.Count})</color> {STR.Delete}";
        var deleteButton = RuntimeInspectEditor.Instance.Draw<InspectButton>(PropertyContent)
           .Set(title, () =>
           {
               Tools.ConfirmPromptV1(string.Format(STR.AskUserIfWantsToRemoveThisAmountOfMarker, activeSelections.Count), () =>
               {
                   GostergeSecimModulu.tiklandi_sil();
               }, null);
           });

        deleteButton.HighlightColor = Color.red;
        deleteButton.SetInteractable(isEditable);
    }
}
