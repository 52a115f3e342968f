/*
 * Pointer tool that selects the object under the cursor and clears the selection on clicks in
 * empty space. Other tools also call ValidateSelection on a left press; when it selects something,
 * it switches the toolbox to this tool at the end of the frame.
 */
using System.Collections;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class CursorSelectionTool : BaseSelectableTool
    {
        private readonly ISelectionHandler selectionHandler;
        private Vector3 lastClickPosition;

        public CursorSelectionTool(IToolbox toolbox, ResourceProvider resourceProvider, ISelectionHandler singleSelectionHandler) : base(toolbox, resourceProvider)
        {
            selectionHandler = singleSelectionHandler;
        }

        public override string GetName()
        {
            return STR.SelectionTool;
        }

        protected override Sprite GetIcon()
        {
            return ResourceProvider.GetPointerIcon();
        }

        public bool ValidateSelection()
        {
            ISelectable selectable = null;
            
            // Holding Left Ctrl, or pressing Right Ctrl this frame, switches to the near-cursor
            // search instead of the exact hit.
            if(Input.GetKey(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
            {
                if(!selectionHandler.FindSelectableAtNearCursorPosition(out var selection))
                    return false;
                selectable = selection;
            }
            else
            {
                if (!selectionHandler.FindSelectableAtCursorPosition(out var selection))
                    return false;
                selectable = selection;
            }
            
            if (selectable != null && selectionHandler.CanSelect())
            {
                selectable.Select();
                // Deferred to the end of the frame so the tool switch happens after the calling
                // tool's OnUpdate has finished.
                Toolbox.BeginCoroutine(SelectToolEndOfFrameCorroutine());
                return true;
            }

            return false;
        }

        private IEnumerator SelectToolEndOfFrameCorroutine()
        {
            yield return new WaitForEndOfFrame();
            Select();
        }

        public override void OnUpdate()
        {
            if (Input.GetMouseButtonDown(1))
            {
                selectionHandler.TryLeavingSelection();
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Only a press that hits nothing records a position for the release check below.
                if (!selectionHandler.FindSelectableAtCursorPosition(out var anySelectables))
                {
                    lastClickPosition = Input.mousePosition;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A release within 3 pixels of the recorded press counts as a click. For example,
                // a press at (100,100) and a release at (102,101) are about 2.2 apart, so the
                // selection is cleared. A release at (110,100) is 10 away, counts as a drag and
                // keeps the selection.
                if(Vector3.Distance(Input.mousePosition, lastClickPosition) <= 3f)
                    selectionHandler.TryLeavingSelection();
            }

        }
    }
}
