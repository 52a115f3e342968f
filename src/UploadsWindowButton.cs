/*
 * Opens or closes the uploads window, or shows a warning instead on standard accounts. When the
 * button is destroyed, it closes the window if one exists.
 */
using UnityEngine;

public class UploadsWindowButton : MonoBehaviour
{

    public void OnClicked()
    {
        if (Static.IsStandart)
        {
            Tools.WarningMessage(STR.ThisFeatureIsNotAvailableOnStandardAccount);
            return;
        }

        UploadsWindow.Instance.Toggle();
    }

    private void OnDestroy()
    {
        if(UploadsWindow.Instance != null)
        UploadsWindow.Instance.OnClicked_Close();
    }

}
