/*
 * Builds and maintains an inspector for the current map marker selection, rebuilding it each time
 * the selection controller raises its change event. Start connects the controller and creates four
 * vertical panels once. OnSelectionChanged clears the panels, casts the selection to MapMarkerData
 * and shows or hides the selection tab. It fills panel 0 with name and coordinate inputs and
 * leaves panels 1 to 3 to CreatePropertiesPanel, which picks controls by marker type and element
 * kind. Control callbacks write into the selected markers, refresh their visuals and save the
 * active scene or present, and some toggles rebuild the property panels. Controls end up
 * non-interactive unless the active scene is owned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect.GroupPin;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

public class SelectionPropertyDrawer : MonoBehaviour
{
  #region Fields

  /// <summary>
  /// Hosts the four vertical panels; Show and Hide toggle its inner Container game object.
  /// </summary>
  public InspectContainer Container;

  /// <summary>
  /// Start assigns this to SelectionController, so it must implement ISelectionController.
  /// </summary>
  public GostergeSecimModulu GostergeSecimModulu;

  public GroupPinResourceHandler pinHandler;

  /// <summary>
  /// Used for group markers only: recolouring their pins and refreshing their texture after an icon
  /// change.
  /// </summary>
  public GroupPinFactory pinFactory;

  /// <summary>
  /// The tab that was on before Show switched to SelectionTab; Hide turns it back on when the
  /// selection empties.
  /// </summary>
  private Toggle lastActiveToggle;
  /// <summary>
  /// Index meaning is fixed by the order of creation: 0 holds name and coordinates, 1 general
  /// colours and toggles, 2 and 3 type-specific pickers and inputs. Every builder indexes this list
  /// directly, so it needs all four entries first.
  /// </summary>
  public List<InspectVerticalPanel> Panels =new List<InspectVerticalPanel>();

  public Transform PropertyContent;

  /// <summary>
  /// Overwritten in Start from GostergeSecimModulu, so any value set before Start is replaced.
  /// </summary>
  public ISelectionController SelectionController;

  /// <summary>
  /// Shown only while something is selected; its toggle group supplies the tab to restore.
  /// </summary>
  public Toggle SelectionTab;

  private List<ISelectable> selections;

  /// <summary>
  /// Callbacks built in OnSelectionChanged read this field when they fire, so they act on whatever
  /// selection it holds at that moment.
  /// </summary>
  private List<MapMarkerData> activeSelections;

  /// <summary>
  /// True for more than one selection; it suppresses the marker icon and the coordinate inputs.
  /// </summary>
  private bool multiSelect;
  #endregion

  #region Properties

  /// <summary>
  /// Each of these holds the control created by the latest panel build and is replaced on every
  /// rebuild; PointIconPicker pushes colour changes back through ColorPicker.
  /// </summary>
  [NonSerialized]
  public InspectColorPicker ColorPicker;

  [NonSerialized]
  public InspectInputText NameInput;

  [NonSerialized]
  public InspectFloatInput ShapeSizeInput;

  [NonSerialized]
  public InspectFloatInput AngleSizeInput;

  [NonSerialized]
  public InspectFloatInput FontSizeInput;

  [NonSerialized]
  public InspectIconPicker IconPicker;

  #endregion

  #region Methods

  /// <summary>
  /// The listener is registered before the panels exist, and OnSelectionChanged indexes Panels[0]
  /// to Panels[3], so no change event may arrive between these two steps.
  /// </summary>
  private void Start()
  {
    SelectionController = GostergeSecimModulu;
    SelectionController.OnSelectionChanged.AddListener(OnSelectionChanged);
    InitializeGeneralPanels();
  }

  /// <summary>
  /// The order of these four Add calls fixes the panel indices used by all builders.
  /// </summary>
  private void InitializeGeneralPanels()
  {
    Panels.Add(Container.Add<InspectVerticalPanel>()); // General properties
    Panels.Add(Container.Add<InspectVerticalPanel>()); // Property panel
    Panels.Add(Container.Add<InspectVerticalPanel>()); // Property panel 2
    Panels.Add(Container.Add<InspectVerticalPanel>()); // Property panel 3
  }

  private void OnSelectionChanged()
  {
    // Clearing first means an empty selection leaves no stale controls behind when Hide returns
    // early.
    foreach (InspectVerticalPanel panel in Panels)
    {
      panel.Clear();
    }


    selections = SelectionController.GetActiveSelections();
    // On an empty selection, activeSelections keeps its previous value; only the tab and container
    // are hidden.
    if (selections.Count == 0)
    {
      Hide();
      return;
    }

    // The explicit cast throws InvalidCastException if any selection is not a MapMarkerData.
    activeSelections = selections.ConvertAll(t => (MapMarkerData)t);

    Show();
    multiSelect = activeSelections.Count > 1;
    string selectionName = GetSelectionsName(activeSelections);

    #region General Information

    // Builds panel 0: marker icon, name input and, for a single selection, the x and y coordinate
    // inputs.
    Action generalInformation = delegate
    {
      InspectVerticalPanel panel = Panels[0];
      panel.Clear();

      InspectHorizontalLayout horizontalLayout = panel.Add<InspectHorizontalLayout>();
      horizontalLayout.GetHorizontalLayout().padding = new RectOffset(0, 5, 0, 0);

      // Added before the name input so the icon sits to its left in the row.
      beginHorizontal(horizontalLayout);
      NameInput = horizontalLayout.Add<InspectInputText>();
      panel.LayoutElement.minWidth = 350f;
      // Each keystroke renames every selected marker and refreshes its label through
      // noktalarin_yazisini_guncelle.
      NameInput.Set(STR.MarkerName, selectionName, newName =>
      {
        foreach (MapMarkerData markerData in activeSelections)
        {
          markerData.Name = newName;
          Debug.Log("markerData.Name " + markerData.Name);
          markerData.MapMarker.noktalarin_yazisini_guncelle();
        }
      });
      // On end edit, Environment.NewLine sequences become spaces. On Windows "a\r\nb" becomes "a
      // b", and the cleaned text is written back without notification so the rename callback does
      // not fire again. The name is then passed to onaylandi_adlandir even when empty.
      NameInput.AddOnEndEditListener(newName =>
      {
        if (!string.IsNullOrEmpty(newName))
        {
          newName = newName.Replace(Environment.NewLine, " ");
          NameInput.SetTextWithoutNotify(newName);
        }
        EditorHaritaModulu.Instance.onaylandi_adlandir(newName);
      });
      NameInput.SetInputContentType(InputField.ContentType.Standard);

      // The row is always added, but stays empty when several markers are selected.
      InspectHorizontalLayout horizontalTextRotation = panel.Add<InspectHorizontalLayout>();
      MapMarkerData selection = activeSelections[0];
      if (!multiSelect)
      {
        deneme(horizontalTextRotation, selection);
      }
    };

    #endregion

    generalInformation();

    CreatePropertiesPanel(activeSelections);

    // Only elements that are interactable at this point are switched, so inputs disabled earlier,
    // such as coordinates of non-Point markers, stay disabled. The rest follow the ownership of
    // the active scene, and become read-only when there is none.
    foreach (InspectVerticalPanel panel in Panels)
    {
      bool isOwned = SceneListView.ActiveScene != null && SceneListView.ActiveScene.IsOwned;
      foreach (InspectElement element in panel.GetAllChildren())
      {
        Interactable interactable = element as Interactable;
        if (interactable != null && interactable.IsInteractable())
        {
          interactable.SetInteractable(isOwned);
        }
      }
    }
  }

  #endregion

  /// <summary>
  /// Returns the first selected marker of the given type, or null if none has it.
  /// </summary>
  private MapMarkerData GetMarkerDataByMarkerType(MarkerType markerType)
  {
    return activeSelections.FirstOrDefault(t => t.MarkerType == markerType);
  }

  /// <summary>
  /// Returns the first marker whose type differs from the argument, so null means every selection
  /// has that type.
  /// </summary>
  private MapMarkerData GetMarkerDataByMarkerTypeSecond(MarkerType type)
  {
    return activeSelections.FirstOrDefault(t => t.MarkerType != type);
  }

  /// <summary>
  /// Most control callbacks end here, so each edit persists the whole active scene.
  /// </summary>
  private void SaveChangedProperties()
  {
    SceneListView.ActiveScene.Save();
  }

  private void Show()
  {
    // Remembers the previous tab only when SelectionTab is not already on, so repeated Show calls
    // cannot store SelectionTab itself.
    if (!SelectionTab.isOn)
      lastActiveToggle = SelectionTab.group.ActiveToggles().FirstOrDefault();

    SelectionTab.gameObject.SetActive(true);
    Container.Container.gameObject.SetActive(true);
    SelectionTab.isOn = true;
  }

  private void Hide()
  {
    SelectionTab.gameObject.SetActive(false);
    Container.Container.gameObject.SetActive(false);
    // The previous tab is restored only if the selection tab was the visible one.
    if (SelectionTab.isOn)
    {
      SelectionTab.isOn = false;
      if (lastActiveToggle != null)
      {
        lastActiveToggle.isOn = true;
      }
    }
  }

  #region Selectıon Name Rules

  /// <summary>
  /// With one marker this returns its name. With several, allNull means every name is empty, and
  /// name and type are compared against the first entry. The cases are tried in order: all unnamed,
  /// then same type, then same name, then a generic count. For example, three Polygons named "A",
  /// "" and "B" give "3 {STR.diff} {Polygon type name}", because allSameType wins before
  /// allSameName is checked.
  /// </summary>
  private string GetSelectionsName(IList<MapMarkerData> activeSelections)
  {
    if (activeSelections.Count > 1)
    {
      bool allSameType = true;
      bool allSameName = true;
      bool allNull = true;

      MapMarkerData first = null;
      for (int i = 0; i < activeSelections.Count; i++)
      {
        if (allNull && !activeSelections[i].Name.IsNullOrEmpty())
        {
          allNull = false;
        }

        if (i == 0)
        {
          first = activeSelections[i];
          continue;
        }
        if (first == null)
        {
          break;
        }
        if (allSameName && first.Name != activeSelections[i].Name)
        {
          allSameName = false;
        }
        if (allSameType && first.MarkerType != activeSelections[i].MarkerType)
        {
          allSameType = false;
        }
      }

      if (allNull)
      {
        if (allSameType)
        {
          return string.Format("{0} {1} {2}", activeSelections.Count, STR.Unnamed, STR.MarMarkerTypeName[activeSelections[0].MarkerType]);
        }
        return string.Format("{0} {1} {2}", activeSelections.Count, STR.Unnamed, STR.Marker);
      }
      else if (allSameType)
      {
        return string.Format("{0} {1} {2}", activeSelections.Count, STR.diff, STR.MarMarkerTypeName[activeSelections[0].MarkerType]);
      }
      else if (allSameName)
      {
        return string.Format("{0} {1}", activeSelections.Count, activeSelections[0].Name);
      }
      return string.Format("{0} {1}", activeSelections.Count, STR.diffMarker);
    }
    return (activeSelections[0].Name);
  }

  #endregion

  #region General Design Settings

  /// <summary>
  /// Adds x and y inputs bound to the first coordinate of a non-group marker; they are editable
  /// only for Point markers.
  /// </summary>
  private void deneme( InspectHorizontalLayout horizontalLayout, MapMarkerData selection)
  {
    if (selection.IsGroupMarker)
    {
      return;
    }
    bool isPointType = selection.MarkerType == MarkerType.Point;
    InspectFloatInput xInput = horizontalLayout.Add<InspectFloatInput>();
    xInput.ApplyData(new GenericInputData<float>
    {
      Min = float.MinValue,
      Max = float.MaxValue,
      Title = "x",
      Value = selection.Coordinates[0].x,
      OnValueChanged = (x) =>
      {
        // The map coordinate is replaced and the first point object is moved, with map y placed on
        // world z. For example, with coordinate (4,7) and x set to 10, the coordinate becomes
        // (10,7) and the object moves to (10,0,7).
        Vector2 vector2 = selection.Coordinates[0];
        selection.Coordinates[0] = new Vector2(x, vector2.y);
        Vector2 vector2Second = selection.Coordinates[0];
        selection.MapMarker.Points[0].transform.position = new Vector3(vector2Second.x, 0, vector2Second.y);

        SaveChangedProperties();
      }
    });
    xInput.SetInteractable(isPointType);
    InspectFloatInput yInput = horizontalLayout.Add<InspectFloatInput>();
    yInput.ApplyData(new GenericInputData<float>
    {
      Min = float.MinValue,
      Max = float.MaxValue,
      Title = "y",
      Value = selection.Coordinates[0].y,
      OnValueChanged = (y) =>
      {
        Vector2 vector2 = selection.Coordinates[0];
        selection.Coordinates[0] = new Vector2(vector2.x, y);
        Vector2 vector2second = selection.Coordinates[0];
        selection.MapMarker.Points[0].transform.position = new Vector3(vector2second.x, 0, vector2second.y);
        SaveChangedProperties();
      }
    });
    yInput.SetInteractable(isPointType);


  }

  #endregion

  #region Marker Propeties 

  /// <summary>
  /// The parameter shadows the field of the same name. Panels 1 to 3 are cleared at the start, so
  /// the element-kind toggles can call this method again from their callbacks to rebuild without
  /// duplicating controls.
  /// </summary>
  private void CreatePropertiesPanel(List<MapMarkerData> activeSelections)
  {
    InspectVerticalPanel generalPanel = Panels[1]; // General icon color, visibility, animation values
    Panels[2].LayoutElement.minWidth = 300;
    Panels[3].LayoutElement.minWidth = 200;
    Panels[3].LayoutElement.preferredWidth = 200;
    Panels[2].Clear();
    Panels[3].Clear();
    generalPanel.Clear();

    // The fill colour is offered when at least one selection is not a PathPoint and no POI is in
    // ActivePOISelections.
    if (GetMarkerDataByMarkerTypeSecond(MarkerType.PathPoint)!=null && Static.ActivePOISelections.Count == 0)
    {
      ColorPicker = generalPanel.Add<InspectColorPicker>();
      ColorPicker.Set(STR.Color, activeSelections[0].Color, STR.Color);
      ColorPicker.OnColorChanged.AddListener(newColor =>
      {
        foreach (MapMarkerData markerData in activeSelections)
        {
          markerData.Color = newColor;

          // Plain markers refresh their own colour. Group markers update their box view when it
          // exists and recolour their pin through pinFactory.
          if (markerData.IsGroupMarker == false)
          {
            markerData.MapMarker.rengi_guncelle();
          }
          else
          {
            if(markerData.MapMarkerBox != null)
            {
              markerData.MapMarkerBox.UpdateView();
            }
            pinFactory.ChangeColor(markerData);
          }
        }
        SaveChangedProperties();
      });
      ColorPicker.SetBucketIcon();

    }

    MapMarkerData selectedPolygon = GetMarkerDataByMarkerType(MarkerType.Polygon);
    MapMarkerData selectedPoint = GetMarkerDataByMarkerType(MarkerType.Point);
    // This is null only when every selection is a Point.
    MapMarkerData otherSelction = GetMarkerDataByMarkerTypeSecond(MarkerType.Point);

    MapMarkerData selectedPathPoint = GetMarkerDataByMarkerType(MarkerType.PathPoint);
    if (otherSelction == null)
    {
      // The legend toggle here appears only when every selection is a group Point.
      if (activeSelections.TrueForAll(t => t.IsGroupMarker))
      {
        InspectToggle visibleInLegend = generalPanel.Add<InspectToggle>();
        visibleInLegend.Set(STR.VisibleInLejant, activeSelections[0].VisibleInLejant);
        visibleInLegend.OnToggleChanged.AddListener(newToggle =>
        {
          foreach (MapMarkerData markerData in activeSelections)
          {
            markerData.VisibleInLejant = newToggle;
          }
          SaveChangedProperties();
        });
      }
    }

    if (selectedPathPoint != null)
    {
      // Its initial value comes from activeSelections[0]. A change writes only the first PathPoint
      // found, then saves the parent of the first active path point and the scene.
      InspectToggle visibleInLeft = generalPanel.Add<InspectToggle>();
      visibleInLeft.Set(STR.VisibleLinePointLeftOrRight, activeSelections[0].LeftOrRight);
      visibleInLeft.OnToggleChanged.AddListener(newToggle =>
      {
        selectedPathPoint.LeftOrRight = newToggle;
        Static.ActivePathPointSelections[0].ParentMapMarker.Save(false);
        SaveChangedProperties();
      });

    }

    if (selectedPolygon != null)
    {
      // This is a lazy LINQ query, so it filters the captured list again each time a callback
      // enumerates it.
      var polygonSelections = activeSelections.Where(t => t.MarkerType == MarkerType.Polygon);
      InspectColorPicker outlineColor = generalPanel.Add<InspectColorPicker>();
      outlineColor.Set(STR.Outline, selectedPolygon.OutlineColor, STR.Color);
      outlineColor.OnColorChanged.AddListener(newColor =>
      {
        foreach (MapMarkerData markerData in polygonSelections)
        {
          markerData.OutlineColor = newColor;
        }
        SaveChangedProperties();
      });
      outlineColor.SetPencilIcon();

      // Outline hiding and legend visibility are offered only when the whole selection is
      // polygons; the outline colour appears for any mix that contains one.
      if (activeSelections.TrueForAll(t => t.MarkerType == MarkerType.Polygon))
      {
        InspectToggle hideOutline = generalPanel.Add<InspectToggle>();
        hideOutline.Set(STR.HidePolygonOutline, selectedPolygon.HideOutline);
        hideOutline.OnToggleChanged.AddListener(newToggle =>
        {
          foreach (MapMarkerData markerData in polygonSelections)
          {
            markerData.HideOutline = newToggle;
          }
          SaveChangedProperties();
        });

        InspectToggle visibleInLegend = generalPanel.Add<InspectToggle>();
        visibleInLegend.Set(STR.VisibleInLejant, selectedPolygon.VisibleInLejant);
        visibleInLegend.OnToggleChanged.AddListener(newToggle =>
        {
          foreach (MapMarkerData markerData in polygonSelections)
          {
            markerData.VisibleInLejant = newToggle;
          }
          SaveChangedProperties();
        });
      }
    }


    // The element-kind controls need exactly one selection, and it must be a Point.
    if (selectedPoint != null && otherSelction == null && selections.Count == 1)
    {

      if (!selectedPoint.IsGroupMarker)
      {
        // Each of the three toggles appears only while the other two kinds are off. With no kind
        // set all three show; once one is on, only its own toggle remains to turn it off.
        if (!selectedPoint.IsTextElement && !selectedPoint.IsImageElement)
        {
          InspectToggle showShapeBack = generalPanel.Add<InspectToggle>();
          showShapeBack.Set(STR.AddShape, selectedPoint.IsShapeElement);
          showShapeBack.OnToggleChanged.AddListener(x =>
          {
            selectedPoint.IsShapeElement = x;

            if (x)
            {

              // A shape gets three times the default point size (a default of 2 gives 6) and half
              // alpha. The other kinds are cleared and a valid Icon is dropped.
              selectedPoint.ShapeSize = selectedPoint.MapMarker.noktalarin_varsayilan_boyutu()*3;
              selectedPoint.Color = selectedPoint.Color.Alpha(0.5f);
              selectedPoint.IsTextElement = false;
              selectedPoint.IsImageElement = false;
              if (selectedPoint.Icon.IsValid())
              {
                selectedPoint.Icon = new XFile();
              }
            }
            else
            {
              // Turning the shape off resets ShapeId to 0.
              selectedPoint.ShapeId = 0;
            }
            selectedPoint.MapMarker.noktalarin_seklini_guncelle();
            CreatePropertiesPanel(activeSelections);

            SaveChangedProperties();
          });
        }

        if (!selectedPoint.IsShapeElement && !selectedPoint.IsTextElement)
        {
          InspectToggle showIcon = generalPanel.Add<InspectToggle>();
          showIcon.Set(STR.AddImage, selectedPoint.IsImageElement);
          showIcon.OnToggleChanged.AddListener(x =>
          {
            selectedPoint.IsImageElement = x;

            // Size, alpha and flags change only when the toggle is turned on while a valid Icon is
            // present; every other case resets ShapeId to 0.
            if (x && selectedPoint.Icon.IsValid())
            {

              selectedPoint.ShapeSize = selectedPoint.MapMarker.noktalarin_varsayilan_boyutu()*3;
              selectedPoint.Color = selectedPoint.Color.Alpha(1);
              selectedPoint.IsTextElement = false;
              selectedPoint.IsShapeElement = false;
            }
            else
            {
              selectedPoint.ShapeId = 0;
            }

            selectedPoint.MapMarker.noktalarin_resmini_guncelle();
            CreatePropertiesPanel(activeSelections);

            SaveChangedProperties();
          });
        }

        if (!selectedPoint.IsShapeElement && !selectedPoint.IsImageElement)
        {
          InspectToggle showAsText = generalPanel.Add<InspectToggle>();
          showAsText.Set(STR.ShowAsText, selectedPoint.IsTextElement);
          showAsText.OnToggleChanged.AddListener(x =>
          {
            selectedPoint.IsTextElement = x;

            if (x)
            {
              selectedPoint.IsShapeElement = false;
              selectedPoint.IsImageElement = false;
              // Text uses five times the default size as its font size and gets placeholder text
              // when the name is empty. Turning text off sets the font size to 2 and clears the
              // name.
              selectedPoint.TextFontSize = selectedPoint.MapMarker.noktalarin_varsayilan_boyutu()*5;
              if (selectedPoint.Name.IsNullOrEmpty())
              {
                selectedPoint.Name = STR.ExampleText;
              }

            }
            else
            {
              selectedPoint.TextFontSize = 2.0f;
              selectedPoint.Name = "";
            }

            if (x && selectedPoint.Icon.IsValid())
            {
              selectedPoint.Icon = new XFile();
            }
            selectedPoint.MapMarker.noktalarin_yazisini_guncelle();
            CreatePropertiesPanel(activeSelections);
            SaveChangedProperties();
          });
        }
      }
      else
      {
        // For a group Point, its member count is shown as a label. Choosing an icon sets
        // GroupTextureId to -1, stores the icon data, saves and refreshes the pin texture.
        Panels[2].Clear();
        Panels[1].Add<InspectLabel>().Set(string.Format(STR.GroupCountText,selectedPoint.Coordinates.Count));
        InspectIconPicker iconPicker = Panels[2].Add<InspectIconPicker>();
        iconPicker.ApplyData(new IconPickerData
        {
          SelectedIcon = selectedPoint.IconData,
          Title = STR.Icon
        });
        iconPicker.OnIconSelected += (iconData) =>
        {
          selectedPoint.GroupTextureId = -1;
          selectedPoint.IconData = iconData;
          SaveChangedProperties();

          pinFactory.RefreshTexture(selectedPoint);
        };
      }
    }

    // Both calls may rebuild Panels[2]; ImagePickerPanel runs only when every selection is an
    // image Point.
    IconPickerPanel(activeSelections);
    if (activeSelections.TrueForAll(t => t.MarkerType == MarkerType.Point && t.IsImageElement))
    {
      ImagePickerPanel(activeSelections);
    }

    #region Path Animation

    // Animation and legend toggles appear only when every selection is a Path; the callbacks still
    // filter by type.
    if (activeSelections.TrueForAll(t => t.MarkerType == MarkerType.Path))
    {
      InspectToggle isAnimated = Panels[1].Add<InspectToggle>();
      isAnimated.Set(STR.PathAnimation, activeSelections[0].DynamicPath);
      isAnimated.OnToggleChanged.AddListener(bNew =>
      {
        foreach (MapMarkerData t in activeSelections)
        {
          if (t.MarkerType == MarkerType.Path)
          {
            t.DynamicPath = bNew;
          }
        }
        SaveChangedProperties();
      });

      InspectToggle visibleInLegend = Panels[1].Add<InspectToggle>();
      visibleInLegend.Set(STR.VisibleInLejant, activeSelections[0].VisibleInLejant);
      visibleInLegend.OnToggleChanged.AddListener(bNew =>
      {
        foreach (MapMarkerData t in activeSelections)
        {
          if (t.MarkerType == MarkerType.Path)
          {
            t.VisibleInLejant = bNew;
          }
        }
        SaveChangedProperties();
      });
    }

    #endregion

    #region Marker Text & Icon Definition

    if (activeSelections.Count == 1)
    {

      // The media form is for a single plain Point, PathPoint or POI that is not a shape, text,
      // image or group marker.
      if ((activeSelections[0].MarkerType == MarkerType.Point || activeSelections[0].MarkerType == MarkerType.PathPoint || activeSelections[0].MarkerType == MarkerType.POI) && !activeSelections[0].IsShapeElement && !activeSelections[0].IsTextElement && !activeSelections[0].IsImageElement && !activeSelections[0].IsGroupMarker)
      {
        InsertMarkerForm(activeSelections[0]);
      }
    }

    // This checks only the first selection, so the always-show toggle appears whenever it is a
    // POI, whatever the selection count.
    if (activeSelections[0].MarkerType == MarkerType.POI)
    {
      MapMarkerData selectedMarker = activeSelections[0];

      InspectToggle alwaysShow = Panels[1].Add<InspectToggle>();
      // Its initial value is the first marker's IsPrior, and the marker's own icon is used for the
      // toggle.
      alwaysShow.Set(STR.PoiAlwaysShow, selectedMarker.IsPrior, RuntimeAssets.Instance.GetIconForMarker(selectedMarker));
      alwaysShow.OnToggleChanged.AddListener(delegate (bool newValue)
      {
        // Matches each active POI against the present's POIs by value equality of its converted
        // form. The present is saved after the change.
        for (int i = 0; i < Static.ActivePOISelections.Count; i++)
        {
          MapMarkerData marker = Static.ActivePOISelections[i];

          foreach (POIData p in Static.ActivePresent.POIs)
          {
            if (p.Equals(marker.ConvertToPOI()))
            {
              p.IsPrior = newValue;
            }
          }
        }
        Static.ActivePresent.Save();
      });
    }

    #endregion
  }

  #endregion

  #region Selected Point IconPicker Panel

  /// <summary>
  /// Picks the shape panel when every selection is a shape Point, otherwise the text panel when
  /// every selection is a text Point.
  /// </summary>
  private void IconPickerPanel(List<MapMarkerData> activeSelections)
  {
    if (activeSelections.TrueForAll(t => t.MarkerType == MarkerType.Point && t.IsShapeElement))
    {
      PointIconPicker(activeSelections);
    }
    else if (activeSelections.TrueForAll(t => t.MarkerType == MarkerType.Point && t.IsTextElement))
    {
      PointTextPicker(activeSelections);
    }
  }

  #endregion

  #region Shape IconPicker Panel

  /// <summary>
  /// Fills three panels: the size-effect toggle in Panels[1], the shape picker in Panels[2] and the
  /// size input in Panels[3]. Initial values come from the first marker.
  /// </summary>
  private void PointIconPicker(List<MapMarkerData> shapeMarkers)
  {
    if (shapeMarkers.Count == 0)
    {
      return;
    }

    MapMarkerData mapMarker = shapeMarkers[0];
    InspectVerticalPanel panel = Panels[2];
    panel.LayoutElement.minWidth = 300;
    panel.Clear();

    InspectToggle showSizeEfect = Panels[1].Add<InspectToggle>();
    showSizeEfect.Set(STR.SizeEffect, mapMarker.HasSizeEffect);
    showSizeEfect.OnToggleChanged.AddListener(newValue =>
    {
      for (int i = 0; i < shapeMarkers.Count; i++)
      {
        shapeMarkers[i].HasSizeEffect = newValue;
      }
      SaveChangedProperties();
    });

    IconPicker = panel.Add<InspectIconPicker>();
    IconPicker.ApplyData(new IconPickerData
    {
      SelectedIcon = mapMarker.IconData,
      Title = STR.Shape
    });
    IconPicker.OnIconSelected += (iconData) =>
    {

      for (int i = 0; i < shapeMarkers.Count; i++)
      {
        MapMarkerData markerData = shapeMarkers[i];
        // Choosing a shape sets ShapeId and GroupTextureId to -1, so the chosen icon data is used.
        // Any category except Borders forces the colour to white, and the colour picker is synced
        // to match.
        markerData.ShapeId = -1;
        markerData.GroupTextureId = -1;
        markerData.IconData = iconData;
        if (iconData.Category != IconCategory.Borders)
        {
          markerData.Color = Color.white;
        }

        markerData.MapMarker.noktalarin_seklini_guncelle();
        markerData.MapMarker.noktalarin_rengini_degistir(markerData.Color);
        ColorPicker.SetColor(markerData.Color);
        SaveChangedProperties();
      }
    };

    panel = Panels[3];
    panel.Clear();
    panel.LayoutElement.minWidth = 100;
    ShapeSizeInput = panel.Add<InspectFloatInput>();
    // Min 0.1 and Max 10000 are passed as the input's range. Each marker's shape is redrawn after
    // its size is set.
    ShapeSizeInput.ApplyData(new GenericInputData<float>
    {
      Title = STR.WindowSize,
      Value = mapMarker.ShapeSize,
      Max = 10000,
      Min = .1f,
      OnValueChanged = f =>
      {
        for (int i = 0; i < shapeMarkers.Count; i++)
        {
          MapMarkerData markerData = shapeMarkers[i];
          markerData.ShapeSize = f;
          markerData.MapMarker.noktalarin_seklini_guncelle();
          SaveChangedProperties();
        }
      }
    });
  }

  #endregion

  #region Text Properties Panel

  /// <summary>
  /// Puts font size and rotation inputs in Panels[2], starting from the first marker's values and
  /// applying each change to every text marker before one save.
  /// </summary>
  private void PointTextPicker(List<MapMarkerData> textMarkers)
  {
    if (textMarkers.Count == 0)
    {
      return;
    }

    MapMarkerData mapMarker = textMarkers[0];
    InspectVerticalPanel panel = Panels[2];
    panel.Clear();

    float fontSize = mapMarker.TextFontSize;
    FontSizeInput = panel.Add<InspectFloatInput>();
    FontSizeInput.ApplyData(new GenericInputData<float>
    {
      Title = STR.FontSize,
      Value = fontSize,
      Max = 10000,
      Min = .1f,
      OnValueChanged = f =>
      {
        for (int i = 0; i < textMarkers.Count; i++)
        {
          MapMarkerData markerData = textMarkers[i];
          markerData.TextFontSize = f;
          markerData.MapMarker.noktalarin_yazisini_guncelle();
        }
        SaveChangedProperties();
      }
    });

    float angleZ = mapMarker.TextRotationZ;
    AngleSizeInput = panel.Add<InspectFloatInput>();
    AngleSizeInput.ApplyData(new GenericInputData<float>
    {
      Title = STR.WindowAngle,
      Value = angleZ,
      Max = 360,
      Min = -360,
      OnValueChanged = x =>
      {
        for (int i = 0; i < textMarkers.Count; i++)
        {
          MapMarkerData markerData = textMarkers[i];
          markerData.TextRotationZ = x;
          markerData.MapMarker.noktalarin_yazisini_guncelle();
        }
        SaveChangedProperties();
      }
    });
  }

  #endregion

  /// <summary>
  /// The image slot is always added, but it gets the marker icon only when one marker is selected.
  /// </summary>
  private void beginHorizontal(InspectHorizontalLayout beginHorizontal)
  {
    InspectImage icon = beginHorizontal.Add<InspectImage>();

    if (!multiSelect)
    {
      icon.Set(RuntimeAssets.Instance.GetIconForMarker(activeSelections[0]));
    }
  }

  #region Selected Picture Picker Panel

  /// <summary>
  /// Puts size and rotation inputs in Panels[2]. Image rotation is stored in TextRotationZ, and
  /// noktalarin_resmini_guncelle redraws each marker.
  /// </summary>
  private void ImagePickerPanel(List<MapMarkerData> imageMarkers)
  {
    if (imageMarkers.Count == 0)
    {
      return;
    }

    MapMarkerData mapMarker = imageMarkers[0];
    InspectVerticalPanel panel = Panels[2];
    panel.Clear();

    float sizeEffectRange = mapMarker.ShapeSize;
    ShapeSizeInput = panel.Add<InspectFloatInput>();
    ShapeSizeInput.ApplyData(new GenericInputData<float>
    {
      Title = STR.WindowSize,
      Value = sizeEffectRange,
      Max = 10000,
      Min = .1f,
      OnValueChanged = f =>
      {

        for (int i = 0; i < imageMarkers.Count; i++)
        {
          MapMarkerData markerData = imageMarkers[i];
          markerData.ShapeSize = f;
          markerData.MapMarker.noktalarin_resmini_guncelle();
        }
        SaveChangedProperties();
      }
    });

    float angleZ = mapMarker.TextRotationZ;
    AngleSizeInput = panel.Add<InspectFloatInput>();
    AngleSizeInput.ApplyData(new GenericInputData<float>
    {
      Title = STR.WindowAngle,
      Value = angleZ,
      Max = 360,
      Min = -360,
      OnValueChanged = x =>
      {
        for (int i = 0; i < imageMarkers.Count; i++)
        {
          MapMarkerData markerData = imageMarkers[i];
          markerData.TextRotationZ = x;
          markerData.MapMarker.noktalarin_resmini_guncelle();
        }
        SaveChangedProperties();
      }
    });
  }

  #endregion

  #region Marker Text & Icon Definition

  /// <summary>
  /// Points and PathPoints get a picture selector in Panels[3]. A POI instead gets a selector for
  /// the matching POIData of the active present.
  /// </summary>
  private void InsertMarkerForm(MapMarkerData selection)
  {
    bool isLinePoint = selection.MarkerType == MarkerType.PathPoint;
    bool isPoi = selection.MarkerType == MarkerType.POI;
    bool isPoint = selection.MarkerType == MarkerType.Point;

    InspectVerticalPanel panel = Panels[3];
    Panels[2].LayoutElement.minWidth = 0;
    panel.LayoutElement.minWidth = 300;
    if (isLinePoint || isPoint)
    {
      InspectMediaSelector marker1 = panel.Add<InspectMediaSelector>();

      if (isLinePoint)
      {
        // With several path points selected, a label is shown and the method returns before the
        // selector is set or wired.
        if (Static.ActivePathPointSelections.Count > 1)
        {
          panel.Add<InspectLabel>().Set(STR.CantAddImageToMoreThanOneSelection, 23,
            TextAlignmentOptions.Center);
          return;
        }
        marker1.Set(STR.AddPicture, selection.Icon, FileFormat.png);
      }else
        marker1.Set(STR.AddPicture, selection.Icon, FileFormat.png);

      marker1.OnXFileChanged.AddListener(delegate(XFile xFile)
      {
        // A path point's picture goes to the first active path point and saves its parent marker;
        // a Point writes to the given selection. Both then save the scene.
        if (isLinePoint)
        {
          MapMarkerData markerData = Static.ActivePathPointSelections[0];
          markerData.Icon = xFile;
          markerData.ParentMapMarker.Save(false);
       }
        else
        {
          selection.Icon = xFile;
        }
        SceneListView.ActiveScene.Save();
      });
    }

    if (isPoi)
    {
      InspectVerticalPanel panel2 = Panels[2];
      panel2.LayoutElement.minWidth = 100;
      panel2.Clear();
      // Matching uses Equals against the converted form of the selection; if no POI matches, no
      // POI controls are added.
      POIData targetPoi = Static.ActivePresent.POIs.FirstOrDefault(t => Equals(t, selection.ConvertToPOI()));

      if (targetPoi != null)
      {
        InspectMediaSelector marker2 = panel.Add<InspectMediaSelector>();
        marker2.Set(STR.AddPicture, targetPoi.Icon, FileFormat.png);
        marker2.OnXFileChanged.AddListener(delegate (XFile xFile)
        {
          targetPoi.Icon = xFile;
          Static.ActivePresent.Save();
        });

        // When the POI has both a valid icon and a non-empty name, Panels[2] is widened to 250 and
        // shows the visibility note as an error status.
        if (targetPoi.Icon.IsValid() && !targetPoi.Name.IsNullOrEmpty())
        {
          panel2.LayoutElement.minWidth = 250;
          InspectStatusInfo inspectStatusInfo = panel2.Add<InspectStatusInfo>();
          inspectStatusInfo.ApplyData(new StatusInfoData
          {
            Description = STR.PoiVisibilityHelpNote,
            StatusType = StatusType.ERROR
          });
        }
      }
    }
  }

  #endregion
}
