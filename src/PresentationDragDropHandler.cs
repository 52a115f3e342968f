/*
 * Singleton that lets drag code show and hide the presentation drop zone without holding a
 * reference to its CanvasGroupDragHelper.
 */
using Single;
using UnityEngine;
using UnityEngine.UI;

public class PresentationDragDropHandler : SingletonBase<PresentationDragDropHandler>
{
    public CanvasGroupDragHelper DragHelper;

    public void Show()
    {
        DragHelper.Show();
    }
    public void Hide()
    {
        DragHelper.Hide();
    }
}
