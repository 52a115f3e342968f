/*
 * Selection panel for map markers, path points and POIs. It collects the current selections,
 * re-raises a selection-changed event on refresh, and passes button clicks to EditorHaritaModulu,
 * showing a short popup after copy and delete. It also opens an inspector window listing the
 * user's grouping-polygon and map-marker data sources. When the scene is a data source, adding a
 * source there is checked against the type of the last source it already has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect.Popup;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

public class GostergeSecimModulu: SingletonBase<GostergeSecimModulu>, ISelectionController
{
    private Color currentSelectedColor;
    private Color currentSelectedOutlineColor;

    private UnityEvent onSelectionChanged;
    /// <summary>
    /// Created on first access, so the getter never returns null and the invoke in onRefresh always
    /// fires.
    /// </summary>
    public UnityEvent OnSelectionChanged 
    { 
        get 
        { 
            if (onSelectionChanged == null)
            {
                onSelectionChanged = new UnityEvent();
            }
            return onSelectionChanged;
        }
    }

    private InspectWindow dataSourcesWindow;



    /// <summary>
    /// Builds a new list each call in a fixed order: markers, then path points, then POIs.
    /// </summary>
    public List<ISelectable> GetActiveSelections()
    {
        var full = new List<ISelectable>();
        full.AddRange(Static.ActiveMapMarkerSelections);
        full.AddRange(Static.ActivePathPointSelections);
        full.AddRange(Static.ActivePOISelections);

        return full;
    }

    public override void onRefresh()
    {
        OnSelectionChanged?.Invoke();
    }

    public void ShowDataSourceWindow()
    {
        var windowTitle = STR.DataSourcesTitle;
        // The window position is looked up from InspectWindowUtils under the key
        // DataSourcesWindow.
        var hasPosition = InspectWindowUtils.GetTargetLocation("DataSourcesWindow", out var windowPos);
        dataSourcesWindow = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(windowTitle, windowPos, false);
        dataSourcesWindow.Width = 1000;

        dataSourcesWindow.OnExit.AddListener(OnDataSourceWindowExit);

        // Only grouping-polygon and map-marker sources are requested. The success callback builds
        // the drawer, and the error callback writes a failure label.
        Static.GetMyDataSources(new List<DataSourceType> { DataSourceType.GroupingPolygons, DataSourceType.MapMarkers },
            dataSourceList =>
        {
            if (dataSourceList.Count > 0)
            {
                var drawer = new DataSourceWindowDrawer(dataSourcesWindow, SceneListView.ActiveScene, dataSourceList);

                // Rules apply only to data-source scenes and compare the new source with the last
                // one. A grouping source after a marker source is rejected. A marker after a
                // marker is allowed, with a notice that it will be processed into the last source.
                // A grouping after a grouping is allowed, with a six-second warning about size
                // order. Any other case is allowed.
                drawer.OnBeforeAddDataSourceConfirmed += dataSource =>
                {
                    if (SceneListView.ActiveScene.IsDataSource)
                    {
                        var last = SceneListView.ActiveScene.ExtraData.DataSources.Last();
                        var lastType = last.Type;
                        var newType = dataSource.Type;
                        if (lastType == DataSourceType.MapMarkers)
                        {
                            if (newType == DataSourceType.GroupingPolygons)
                            {
                                Popup.Pop("Bir gösterge kaynağının ardına bir gruplama kaynağı eklenemez.", Popup.ErrorColor, 2);
                                return false;
                            }
                            else if (newType == DataSourceType.MapMarkers)
                            {
                                Popup.Pop("Eklediğiniz gösterge kaynağı \"" + last.Name + "\" kaynağına işlenecek", Popup.SuccessColor, 2);
                                return true;
                            }
                        }
                        else if (lastType == DataSourceType.GroupingPolygons && newType == DataSourceType.GroupingPolygons)
                        {
                            Popup.Pop("Gruplama poligonlarını büyükten küçüğe sıraladığınıza emin olunuz", Popup.WarningColor, 6);
                            return true;
                        }
                    }
                    return true;
                };

                // Removal is always allowed.
                drawer.OnBeforeRemoveDataSourceConfirmed += dataSource =>
                {
                    return true;
                };

                // Any change in the drawer saves the active scene straight away.
                drawer.OnChanged.AddListener(() =>
                {
                    SceneListView.ActiveScene.Save();
                });

                drawer.Draw();
            }
            else
            {
                // An empty list shows a label instead of a drawer.
                dataSourcesWindow.Add<InspectLabel>().Set("Eklenebilir veri kaynağı bulunamadı.");
            }
        },
        _ => {
            dataSourcesWindow.Add<InspectLabel>().Set("Veri kaynakları yüklenemedi.");
        }
        );

        void OnDataSourceWindowExit()
        {
            
        }
    }

    public void tiklandi_gorunurluk(bool isPrior)
    {
        EditorHaritaModulu.Instance.SetPriorityPOI(isPrior);
    }

    public void tiklandi_sabitle()
    {
        EditorHaritaModulu.Instance.sabitle();
    }

    public void tiklandi_kopyala()
    {
        EditorHaritaModulu.Instance.kopyala();
        // A green popup confirms the copy for one second.
        Altevel.MetropolisConnect.Popup.Popup.New().Background(Altevel.MetropolisConnect.Popup.Popup.SuccessColor).Icon(Single.SingletonBase<RuntimeAssets>.Instance.Success).Text(STR.Copied).Time(1).Pop();
    }

    public void onclick_duplicate()
    {
        EditorHaritaModulu.instance.duplicate();
    }

    public void tiklandi_sil()
    {
        EditorHaritaModulu.Instance.sil();
        Altevel.MetropolisConnect.Popup.Popup.New().Background(Altevel.MetropolisConnect.Popup.Popup.ErrorColor).Icon(Single.SingletonBase<RuntimeAssets>.Instance.Success).Text("Silindi").Time(1).Pop();
    }
}
