/*
 * Builds a presentation creation form at runtime inside MainContent using the Inspect UI helpers.
 * The form holds a name input, a share toggle, and a collapsible section with a scene-creation
 * toggle and three text inputs. The order of the Draw calls sets the order of the controls in the
 * container. Only the name input and a toggle are kept in fields for later access.
 */
using DG.Tweening;
using Single;
using UnityEngine;
using UnityEngine.UI;

public class PresenterCreationWizard : MonoBehaviour
{
    [SerializeField]
    Transform MainContent;
    InspectInputText NameInput;
    InspectToggle ShareToggle;
    private void Start()
    {
        DrawMainContent(MainContent);
    }

    void DrawMainContent(Transform content)
    {
        var inspectContainer = InspectExtensions.ToInspectContainer(content);
        // Sets 10 units of padding on every side of the container's layout group.
        inspectContainer.LayoutGroup.padding = new RectOffset(10, 10, 10, 10);
        DrawInspectNameInput(inspectContainer);
        DrawShareToggle(inspectContainer);
        DrawExpandablePresentSettings(inspectContainer);
    }
    void DrawExpandablePresentSettings(InspectContainer iContainer)
    {
        var expandableContainer = iContainer.Add<InspectCollapse>();
        expandableContainer.SetContext(new CollapseData() { StartValue = false, Title = "Diğer" });
        DrawCreateSceneToggle(expandableContainer);
        // These three inputs are not stored in fields, and each starts empty. They pass null as
        // the third argument, where the share toggle passes an icon.
        expandableContainer.Add<InspectInputText>().Set("Kurum Adı", "", null);
        expandableContainer.Add<InspectInputText>().Set("Sunan", "", null);
        expandableContainer.Add<InspectInputText>().Set("Ünvan", "", null);
    }

    void DrawShareToggle(InspectContainer iContainer)
    {
        ShareToggle = iContainer.Add<InspectToggle>();
        // The share toggle starts off and shows the runtime share icon.
        ShareToggle.Set("Paylaş", false, RuntimeAssets.Instance.ShareIcon);
    }
    void DrawCreateSceneToggle(InspectContainer iContainer)
    {
        ShareToggle = iContainer.Add<InspectToggle>();
        ShareToggle.Set("Grup/Sahne Oluştur", false, null);
    }

    void DrawInspectNameInput(InspectContainer container)
    {
        NameInput = container.Add<InspectInputText>();
        NameInput.Set("Sunum Adı", "", null);
    }
}
