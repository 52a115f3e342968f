/*
 * A toggle box for one icon category. Init stores the category value and shows its display name,
 * and each click flips IsOn, which colors the image green when on and white when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapIconCategoryBox : MonoBehaviour
{
    public string CategoryValue;

    public Text CategoryName;

    public Image ColorImage;

    private bool _IsOn;
    public bool IsOn { 
        get => _IsOn; 
        set {
            if(_IsOn != value)
            {
                _IsOn = value;
                UpdateColor();
            }
        }
    }


    public MapIconCategoryBox Init(string categoryValue)
    {
        CategoryValue = categoryValue;
        CategoryName.text = STR.IconCategoryName[categoryValue];
        return this;
    }

    public void OnClicked_Toggle()
    {
        IsOn = !IsOn;
    }

    void UpdateColor()
    {
        ColorImage.color = IsOn ? Color.green : Color.white;
    }
}
