/*
 * Shows a context menu at the mouse position for one presentation box, and passes each menu choice
 * to that box after hiding the menu. ShowContextMenu must run first, because every click handler
 * uses the box it stores.
 */
using UnityEngine;

public class PresentationContextMenu : MonoBehaviour
{
    /// <summary>
    /// ShowContextMenu sets this, and every Clicked_ handler reuses it. It stays null until the
    /// menu has been shown once.
    /// </summary>
    private PresentBox relatedPresentationBox;

    public void ShowContextMenu(PresentBox relatedTitle)
    {
        transform.position = Input.mousePosition;
        relatedPresentationBox = relatedTitle;

        // Near the bottom of the screen the menu is raised by 225 units, so a click at y 120
        // places it at y 345.
        if (transform.position.y < 300)
        {
            transform.position += new Vector3(0, 225);
        }

        gameObject.SetActive(true);
    }

    public void Clicked_DuplicatePresentation()
    {
        CloseContextMenu();
        relatedPresentationBox.DuplicatePresentation();
    }

    public void Clicked_StartWithRecording()
    {
        // Calls PlayWithPDF, and Clicked_PlayAndPDFsave calls RecordWithPlay, so the handler names
        // differ from the methods they call.
        CloseContextMenu();
        relatedPresentationBox.PlayWithPDF();
    }

    public void Clicked_PlayAuto()
    {
        CloseContextMenu();
        relatedPresentationBox.PlayAuto();
    }

    public void Clicked_RecordWithPlayAndAuto()
    {
        CloseContextMenu();
        relatedPresentationBox.RecordWithPlayAndAuto();
    }

    public void Clicked_PlayAndPDFsave()
    {
        CloseContextMenu();
        relatedPresentationBox.RecordWithPlay();
    }

    public void Clicked_DeletePresentation()
    {
        CloseContextMenu();
        relatedPresentationBox.DeletePresentation();
    }

    public void Clicked_ExportPresentation()
    {
        CloseContextMenu();
        relatedPresentationBox.ExportPresentation();
    }

    public void CloseContextMenu()
    {
        gameObject.SetActive(false);
    }
}
