/*
 * Persistent singleton owning the open context menu. Show replaces any open menu with a new
 * ContextViewContainer filled from a ContextContainer's entries, and Hide destroys it.
 * ContextContainer reads the static ActiveContextContainer for outside clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Single;

public class ContextMenu : SingletonBase<ContextMenu>
{
    public static ContextViewContainer ActiveContextContainer;

    public Canvas Canvas;
    public ContextViewContainer ContextViewContainer;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Show(ContextContainer contextContainer, Vector3 position)
    {
        // Closing first keeps at most one menu alive.
        Hide();
        var contextContainerTransform = contextContainer.CustomContent == null ? Canvas.transform : contextContainer.CustomContent;

        ActiveContextContainer = Instantiate(ContextViewContainer, contextContainerTransform, true);
        // ignoreLayout stops a layout group on a custom parent from positioning the menu.
        ActiveContextContainer.gameObject.AddComponent<LayoutElement>().ignoreLayout = true;
        ActiveContextContainer.AddRange(contextContainer.ContextDatas);
        ActiveContextContainer.Show(position);
    }

    public void Hide()
    {
        // Unity's object check treats a destroyed menu as false, so repeated Hide calls do nothing
        // once it is gone.
        if (ActiveContextContainer)
        {
            Destroy(ActiveContextContainer.gameObject);
        }
    }
}
