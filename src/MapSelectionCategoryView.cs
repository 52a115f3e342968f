/*
 * A collapsible category header for a map selection list. SetContext shows the category name and
 * forwards button clicks to OnClicked, and setting Visible turns the dropdown icon to show whether
 * the category is open.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

[Serializable]
public class MapSelectionCategoryData
{
    public string Name;
}

public class MapSelectionCategoryView : MonoBehaviour, IDataContext<MapSelectionCategoryData>
{
    [NonSerialized]
    public UnityEvent OnClicked = new UnityEvent();

    [NonSerialized]
    public List<GameObject> Childs = new List<GameObject>();

    [SerializeField]
    TMP_Text NameLabel;

    [SerializeField]
    Button ToggleVisibilityButton;

    [SerializeField]
    Image DropdownIcon;

    public bool Visible
    {
        set
        {
            // The icon rotates over 0.1 seconds to 0 degrees when shown and to -90 degrees on z
            // when hidden.
            if (value == true)
            {
                DropdownIcon.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f);
            }
            else
            {
                DropdownIcon.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.1f);
            }
        }
    }

    public void SetContext(MapSelectionCategoryData data)
    {
        NameLabel.text = data.Name;
        // Each call adds one more listener to the button.
        ToggleVisibilityButton.onClick.AddListener(() => OnClicked?.Invoke());
    }
}
