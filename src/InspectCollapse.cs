/*
 * Collapsible section that shows or hides its container and rotates a dropdown icon to match. It
 * remembers the open state in PlayerPrefs, keyed by the section title. SetContext restores the
 * stored state, and Toggle flips it and saves it.
 */
using UnityEngine;

public class InspectCollapse : InspectContext<CollapseDataView, CollapseData>
{
    public bool IsOn;
    public CollapseData collapseData;

    public bool TryGetHistory(CollapseData data)
    {
        // Reads the stored flag, where 1 means open; with no stored value the data's StartValue is
        // used. Sections with the same Title share one stored value.
        return PlayerPrefs.GetInt(data.Title, (data.StartValue ? 1 : 0)) == 1;
    }
    
    private void SaveHistory(bool isOn)
    {
        PlayerPrefs.SetInt(collapseData.Title, (isOn ? 1 : 0));
    }

    public override void SetContext(CollapseData viewData)
    {
        // Stored before Show or Hide so that later Toggle calls save under this title.
        collapseData = viewData;

        if (TryGetHistory(viewData))
        {
            Show();
        }
        
        else
        {
            Hide();
        }
        
        SetProperty(View.Title, viewData.Title);
        SetProperty(View.CollapseButton, viewData.OnClicked);
    }

    public void Toggle()
    {
        if (IsOn)
        {
            Hide();
        }
        
        else
        {
            Show();
        }
        
        // Saved after the state has changed, so the stored value matches what is shown.
        SaveHistory(IsOn);
    }

    /// <summary>
    /// Applies the IsOn value edited in the inspector to the icon and the container.
    /// </summary>
    public void OnValidate()
    {
        if (IsOn)
        {
            Show();
        }
        
        else
        {
            Hide();
        }
    }
    
    public void Show()
    {
        IsOn = true;
        View.DropDownIcon.transform.localEulerAngles = Vector3.zero;
        Container.gameObject.SetActive(true);
    }

    public void Hide()
    {
        IsOn = false;
        View.DropDownIcon.transform.localEulerAngles = Vector3.forward * 90;
        Container.gameObject.SetActive(false);
    }
}
