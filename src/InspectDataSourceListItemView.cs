/*
 * Binds a data source row's data to its view: click handlers, highlight color, texts, icon and an
 * optional filter button. When the row has a filter, UniRx frame polling tracks the source's
 * IsFiltered value and this component's PointerStay value. These recolor the filter button and
 * show the description only while the pointer stays. The outline icon is shown unless the source
 * disables polygon fill; this is read on each SetContext and whenever
 * RefreshDataSourcePolygonFillIcon is called again.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InspectDataSourceListItemView : InspectContext<DataSourceListItemView, DataSourceListItemData>
{
    #region Overrides of InspectContext<DataSourceListItemView,DataSourceListItemData>

    /// <summary>
    /// Subscription to the source's IsFiltered changes. It is disposed in OnDestroy so the polling
    /// stops with the row.
    /// </summary>
    private IDisposable _filteredDisposable;
    private IsOutlinedDataSourceValidator _sourceValidator;
    private DataSourceListItemData _sourceData;

    /// <summary>
    /// Keeps the data for later icon refreshes, then pushes every field onto the view. Source is
    /// read only inside the filter branch, which runs only when Filter is true.
    /// </summary>
    public override void SetContext(DataSourceListItemData viewData)
    {
        _sourceData = viewData;
        SetProperty(View.Button, viewData.OnClick);
        SetProperty(View.Button, View.Button.colors.ChangeHighlightedColor(viewData.HighlightColor));
        SetProperty(View.Title, viewData.Title);
        SetProperty(View.Description, viewData.Description);
        SetProperty(View.Icon, viewData.Icon);
        SetProperty(View.FilterButton, viewData.OnFilterClick);
        SetActiveBy(View.FilterButton, viewData.Filter);
        if (viewData.Filter)
        {
            // On filter rows, where the filter button is active, this shifts the description 45
            // units to the left of its anchor.
            View.Description.rectTransform.anchoredPosition = new Vector2(-45f, 0f);
            // Sets the colors from the current state right away. Later changes arrive through
            // OnFilterValueChanged.
            SetFilterButtonColors(viewData.Source.IsFiltered);
            this.ObserveEveryValueChanged(t => t.PointerStay).Subscribe(OnPointerStay);
            _filteredDisposable =
                viewData.Source.ObserveEveryValueChanged(t => t.IsFiltered).Subscribe(OnFilterValueChanged);
        }

        RefreshDataSourcePolygonFillIcon();
    }

    public void RefreshDataSourcePolygonFillIcon()
    {
        if (View != null && View.OutlineIcon != null &&
            _sourceData != null && _sourceData.Source != null)
        {
            // The outline icon is visible exactly when polygon fill is enabled; for example,
            // DisablePolygonFill true hides it.
            View.OutlineIcon.enabled = !_sourceData.Source.DisablePolygonFill;
            return;
        }

        Debug.LogWarning("An innocent null reference exception has been suppressed by temporary null checks. Please fix the code here.");
    }

    public void OnFilterValueChanged(bool filtered)
    {
        SetFilterButtonColors(filtered);
    }

    private void SetFilterButtonColors(bool filtered)
    {
        // Filtered gives a green body with a 45% opaque green highlight; otherwise the body is
        // gray with a white highlight.
        if (filtered)
        {
            var color = Color.green;
            var highLightColor = new Color(0f, 1f, 0, 0.45f);
            SetFilterButtonColors(color, highLightColor);
        }
        else
        {
            var color = Color.gray;
            var highLightColor = Color.white;
            SetFilterButtonColors(color, highLightColor);
        }
    }

    /// <summary>
    /// ColorBlock is a struct, so each change must be written back to the button's colors property
    /// to take effect.
    /// </summary>
    private void SetFilterButtonColors(Color color, Color highlightColor)
    {
        View.FilterButton.colors = View.FilterButton.colors.ChangeColor(color);
        View.FilterButton.colors = View.FilterButton.colors.ChangeHighlightedColor(highlightColor);
    }

    public void OnPointerStay(bool enter)
    {
        View.Description.gameObject.SetActive(enter);
    }

    private void OnDestroy()
    {
        _filteredDisposable?.Dispose();
    }

    #endregion
}
