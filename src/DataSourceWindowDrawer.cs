/*
 * Shows two side-by-side lists of data sources in an inspector window: the sources that can still
 * be added to the current provider and the ones already added, each row with an add or remove
 * button. Each add or remove first goes through an optional veto callback, then updates the
 * provider, rebuilds the whole window from scratch and raises OnChanged. Rows of added sources
 * also get a filter button that fetches the source's available filters and overlays the ones
 * already active on them. It then opens a filter window whose edits are applied to the source when
 * that window closes. Sources held by the active scene also get a settings button for toggling
 * polygon fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;


 public class DataSourceWindowDrawer : InspectWindowDrawer
 {
     /// <summary>
     /// Optional veto hooks: when one is set and returns false for a source, the add or remove is
     /// dropped before the provider is touched.
     /// </summary>
     public Func<DataSource, bool> OnBeforeAddDataSourceConfirmed;
     public Func<DataSource, bool> OnBeforeRemoveDataSourceConfirmed;
     /// <summary>
     /// Raised after each add or remove that goes through, once the window has been rebuilt.
     /// </summary>
     public UnityEvent OnChanged = new UnityEvent();

     /// <summary>
     /// Full candidate list; a source is hidden from the addable column when the provider already
     /// holds a source with the same SceneId.
     /// </summary>
     private readonly List<DataSource> _dataSources;
     private readonly IDataSourceProvider _currentProvider;
     private InspectHeader _addableDataSourcesHeader;
     private InspectHeader _currentDataSourcesHeader;
     private InspectHorizontalLayout _horizontalLayout;
     private InspectHorizontalLayout _labelLayout;

     public DataSourceWindowDrawer(InspectWindow window, IDataSourceProvider currentProvider, List<DataSource> dataSources) : base(window)
     {
         _dataSources = dataSources;
         _currentProvider = currentProvider;
     }

     public override void Draw()
     {
         RefreshUi();
     }

     /// <summary>
     /// Rebuilds everything from an empty window: headers go into the first horizontal row and list
     /// views into the second, so the order of the AddHeader and Draw calls decides which header
     /// sits over which column (addable first, added second). Both layouts must be created before
     /// those calls, because AddHeader and DrawDataSourceListView add into them.
     /// </summary>
     private void RefreshUi()
     {
         window.Clear();
         _labelLayout = window.Add<InspectHorizontalLayout>();
         _horizontalLayout = window.Add<InspectHorizontalLayout>();

         _addableDataSourcesHeader = AddHeader(STR.AddableDataSources);
         InspectListView addableDataSources = DrawAddableDataSources();

         _currentDataSourcesHeader = AddHeader(STR.AddedDataSources);
         InspectListView currentDataSources = DrawCurrentDataSources();

         addableDataSources.Height = 500;
         currentDataSources.Height = 500;

         // After each rebuild the active scene's view is updated as well, but only when there is
         // an active scene that has a scene box.
         if (SceneListView.ActiveScene != null && SceneListView.ActiveScene.SceneBox != null)
             SceneListView.ActiveScene.SceneBox.UpdateView();
     }

     private InspectHeader AddHeader(string title)
     {
         InspectHeader label = _labelLayout.Add<InspectHeader>();
         label.Set(title);
         return label;
     }

     /// <summary>
     /// The veto hook runs first. A filtered source then needs the user to confirm, and cancelling
     /// leaves it in place. An unfiltered source is removed at once.
     /// </summary>
     private void RemoveDataSource(DataSource dataSource)
     {
         if (OnBeforeRemoveDataSourceConfirmed != null && !OnBeforeRemoveDataSourceConfirmed(dataSource)) return;
         if (dataSource.IsFiltered)
             Tools.ConfirmPromptV1(STR.AreYouSureYouWantToRemoveThisDataSourceQuestion,
                                   () => { RemoveTheDataSource(dataSource); }, delegate { });
         else
             RemoveTheDataSource(dataSource);
     }

     private void RemoveTheDataSource(DataSource dSource)
     {
         _currentProvider.RemoveDataSource(dSource);
         RefreshUi();
         OnChanged?.Invoke();
     }

     /// <summary>
     /// Public, so it can be called from outside as well as by the addable list's buttons; it
     /// follows the same order as removal: veto, provider update, rebuild, then OnChanged.
     /// </summary>
     public void AddDataSource(DataSource source)
     {
         if (OnBeforeAddDataSourceConfirmed != null)
             if (!OnBeforeAddDataSourceConfirmed(source))
                 return;

         _currentProvider.AddDataSource(source);
         RefreshUi();
         OnChanged?.Invoke();
     }

     private InspectListView DrawAddableDataSources()
     {
         InspectListView currentSources = DrawDataSourceListView(GetAddableDataSources(), false, new Color(0, 0.58f, 0.58f), 
                                                                 STR.Add, AddDataSource);
         // A placeholder label is added when nothing is addable, so the column is not left blank.
         if (currentSources.ChildCount == 0) currentSources.Add<InspectLabel>().Set(STR.NoDataSources);
         return currentSources;
     }

     private InspectListView DrawCurrentDataSources()
     {
         // filter is passed as true here, so only rows of sources already added get a filter
         // button.
         InspectListView currentSources = DrawDataSourceListView(_currentProvider.GetDataSources(), true, new Color(0.44f, 0f, 0f), 
                                                                 STR.Remove, RemoveDataSource);
         if (currentSources.ChildCount == 0) currentSources.Add<InspectLabel>().Set(STR.NoDataSourceAdded);
         return currentSources;
     }

     /// <summary>
     /// Adds one list view to the second row. Each source becomes a row whose main button calls
     /// onClicked with that source, and filter decides whether a filter button is wired up as well.
     /// </summary>
     private InspectListView DrawDataSourceListView(List<DataSource> dataSources, 
                                                    bool filter,
                                                    Color color, 
                                                    string description, 
                                                    Action<DataSource> onClicked)
     {
         InspectListView dataSourceListView = _horizontalLayout.Add<InspectListView>();

         foreach (var dataSource in dataSources)
         {
             var horizontalLayOut = dataSourceListView.Add<InspectHorizontalLayout>();
             // Declared before the settings button so that the toggle callback can capture it and
             // refresh this row's fill icon; it is assigned once the row view is created below.
             InspectDataSourceListItemView view = null;

             // Only sources that the active scene already holds get the settings button. It opens
             // a small window at the mouse with a polygon-fill toggle whose value is written
             // straight to the source.
             if (SceneListView.ActiveScene.GetDataSources().Contains(dataSource))
             {
                 var btn = horizontalLayOut.Add<InspectIconButton>().Set("", RuntimeAssets.Instance.SettingsIcon,
                     () =>
                     {
                         var win = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.OtherSettings);
                         win.Width = 350;
                         win.transform.position = Input.mousePosition;
                         var disablePolygonFill = win.Add<InspectToggle>()
                                                     .Set(STR.DisablePolygonFill, dataSource.DisablePolygonFill);
                         disablePolygonFill.OnToggleChanged.AddListener(newB =>
                                                                        {
                                                                            dataSource.DisablePolygonFill = newB;
                                                                            view?.RefreshDataSourcePolygonFillIcon();
                                                                        });
                     });
                 btn.Color = Color.black;
                 btn.Width = 45;
             }

             view = horizontalLayOut.Add<InspectDataSourceListItemView>();

             var listItemData = new DataSourceListItemData
             {
                 Source = dataSource,
                 Title = dataSource.Name,
                 Icon = RuntimeAssets.Instance.GetEmptySpriteForType(dataSource.Type),
                 HighlightColor = color,
                 Filter = filter
             };
             if (filter)
             {
                 listItemData.OnFilterClick.AddListener(() =>
                 {
                     // The loading indicator started here is ended by OnFilterClicked once the
                     // filters arrive.
                     XProgress.Begin(STR.Loading);

                     // Empties XCache.DataSourceScenes before fetching, so scene data cached for
                     // data sources is dropped.
                     XCache.ResetShortTermCaches();

                     // Filters arrive through a callback; on failure the error is logged and progress ended.
                     dataSource.GetAvailableFilters(delegate (
                     List<DateFilter> dateFilters, 
                     List<NumberFilter> numberFilters, 
                     List<TextFilter> textFilters) 
                                                        {
                                                            OnFilterClicked(dataSource,
                                                                            dateFilters,
                                                                            numberFilters,
                                                                            textFilters);
                                                        }, 
                                                                    delegate (string error)
                                                                    {
                                                                        Debug.Log("Get Lanvetia Conditions Failed: " + error);
                                                                        XProgress.End();
                                                                    });
                 });
             }

             listItemData.Description = description;
             listItemData.OnClick.AddListener(() =>
                                              {
                                                  // The row's main button runs the add or remove
                                                  // action supplied by the caller, with this row's
                                                  // source.
                                                  onClicked.Invoke(dataSource);
                                              });
             view.SetContext(listItemData);
         }

         return dataSourceListView;
     }


     /// <summary>
     /// Edits the fetched lists in place and matches by Name. For example, fetched date filters A
     /// and B with an active filter named A leave the list as [active A, fetched B], so limits
     /// chosen earlier show up in the window.
     /// </summary>
     private void OnFilterClicked(DataSource source, List<DateFilter> dateFilters, List<NumberFilter> numberFilters, List<TextFilter> textFilters)
     {
         //cache de filtreli data source varsa gelen filtreler cache daki filtrelerle değiştiriliyor
         if (source.ActiveDateFilters.Count > 0)
         {
             for (int i = 0; i < dateFilters.Count; i++)
             {
                 DateFilter cacheFilter = source.ActiveDateFilters.FirstOrDefault(it => it.Name == dateFilters[i].Name);
                 if (cacheFilter != null)
                     dateFilters[i] = cacheFilter;
             }


         }
         if (source.ActiveNumberFilters.Count > 0)
         {
             for (int i = 0; i < numberFilters.Count; i++)
             {
                 NumberFilter cacheFilter = source.ActiveNumberFilters.FirstOrDefault(it => it.Name == numberFilters[i].Name);
                 if (cacheFilter != null)
                     numberFilters[i] = cacheFilter;
             }

         }
         if (source.ActiveTextFilters.Count > 0)
         {
             for (int i = 0; i < textFilters.Count; i++)
             {
                 TextFilter cacheFilter = source.ActiveTextFilters.FirstOrDefault(it => it.Name == textFilters[i].Name);
                 if (cacheFilter != null)
                     textFilters[i] = cacheFilter;
             }

         }
         // The window opens at the location stored under "FilterWindow". The drawer receives these
         // same list objects and edits their filters in place.
         XProgress.End();
         InspectWindowUtils.GetTargetLocation("FilterWindow", out Vector3 pos);
         var win = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.Filters,pos,false);
         win.Width = 1000;


         var drawer = new LANVETIAFilterWindowDrawer(win,  dateFilters,  numberFilters,  textFilters);//girilen data şekli filterWindow da gösterilsin diye data filterWindowDrawer constructor una verildi

         drawer.Draw();

         // Filters reach the source only when the filter window closes, using whatever the
         // drawer's lists hold at that moment.
         win.OnExit.AddListener(() =>
                                {
                                    source.ApplyFilters(drawer.GetDateFilters(),
                                                        drawer.GetNumberFilters(),
                                                        drawer.GetTextFilters());
                                });
     }

     /// <summary>
     /// Matches by SceneId rather than by reference. With candidates whose SceneIds are 1, 2 and 3
     /// and a provider holding a source with SceneId 2, the result is the sources with 1 and 3, in
     /// candidate order.
     /// </summary>
     private List<DataSource> GetAddableDataSources()
     {
         List<DataSource> currentSources = _currentProvider.GetDataSources();
         List<DataSource> addable = new List<DataSource>();

         foreach (DataSource source in _dataSources)
         {
             if (!currentSources.Exists(t => t.SceneId == source.SceneId))
                 addable.Add(source);
         }

         return addable;
     }
 }
