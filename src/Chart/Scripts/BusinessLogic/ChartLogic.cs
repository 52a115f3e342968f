/*
 * Drives an editable Unity UI chart that draws its pieces as bars, a connected line, or pie
 * slices. A ChartModel, either a fresh default or JSON read from an XFile, is loaded into
 * PieceLogic instances cloned from the template for the current type, and PrepareChartModel and
 * GetJson turn the live pieces back into a model. Render lays out the pieces using layout values
 * kept as static ChartHelper properties. SetGraphBoundary, MaxAndTotalValue and
 * SetYAxisDividersPosition write those values during the same pass, so they must run before any
 * piece is positioned. Edits such as switching type, adding or deleting pieces, renaming axes,
 * changing the angle field, picking colors or scrolling bar widths re-render and raise
 * EventManager.OnSaveRequiredOperation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Single;
using UnityEngine;
using UnityEngine.UI;
using Chart.Scripts.DataModels;
using Chart.Scripts.Entities;
using Chart.Scripts.Enums;
using Chart.Scripts.Helpers;

namespace Chart.Scripts.BusinessLogic
{
    public class ChartLogic : MonoBehaviour
    {
        [SerializeField] private GameObject graphArea;
        [SerializeField] private GameObject chartTypesArea;
        [SerializeField] private GameObject barTemplate;
        [SerializeField] private GameObject lineTemplate;
        [SerializeField] private GameObject pieTemplate;
        [SerializeField] private GameObject xAxisLine;
        [SerializeField] private GameObject yAxisLine;
        [SerializeField] private InputField yAxisNameInput;
        [SerializeField] private InputField xAxisNameInput;
        [SerializeField] private InputField pieceValueAngle;
        [SerializeField] private GameObject yAxisDividerTemplate;
        [SerializeField] private GameObject dotLineTemplate;
        [SerializeField] private GameObject dotLineContainer;
        [SerializeField] private Button lineChartButton;
        [SerializeField] private Button barChartButton;
        [SerializeField] private Button newPieceButton;
        [SerializeField] private Button pieChartButton;
        [SerializeField] private GameObject colorChooserContainer;
        /// <summary>
        /// Connector segments between consecutive line-chart points; destroyed and rebuilt on every
        /// line render.
        /// </summary>
        private List<GameObject> _dotLineList;
        /// <summary>
        /// When false, deletion is refused and the editing controls are hidden; also passed to
        /// every piece on creation.
        /// </summary>
        private bool _interactable;
        private ChartTypes _chartType;
        private List<PieceLogic> _chartPieces;
        private List<GameObject> _yAxisDividerList;
        /// <summary>
        /// Horizontal grid-line clones made by SetYAxisDividersPosition; the zero line and the
        /// extreme-value lines live here.
        /// </summary>
        private List<GameObject> _xAxisLineList;
        /// <summary>
        /// Last angle value loaded from the model; used as the fallback when the angle field does
        /// not parse on save.
        /// </summary>
        private int _pieceAngleValue;
        private List<Color> _chartColors;
        /// <summary>
        /// Target of color picks and Tab navigation; set on add, by piece events, and by
        /// ActivePieceChange.
        /// </summary>
        private PieceLogic _activePiece;
        /// <summary>
        /// Bar shape width factor passed to every bar in Render; BarChartSize keeps it between
        /// pieceCount/100 and 1.
        /// </summary>
        private float columnWidthMultiplier;
        /// <summary>
        /// Value loaded from the model; BarChartSize compares against it to decide whether the
        /// width change needs saving.
        /// </summary>
        private float initialColumnWidthMultiplier;

        public void LineChartOnClick()
        {
            SetChartType(ChartTypes.Line);
        }

        public void BarChartOnClick()
        {
            SetChartType(ChartTypes.Bar);
        }

        public void PieChartOnClick()
        {
            SetChartType(ChartTypes.Pie);
        }

        /// <summary>
        /// Strips minus signs so only non-negative angles reach the pieces, e.g. "-30" becomes
        /// "30", then rotates every piece's value input by the parsed amount. Render calls this on
        /// each pass, so the save request is gated by _onCreation.
        /// </summary>
        public void PieceValueAngleChanged()
        {
            if (string.IsNullOrEmpty(pieceValueAngle.text))
                return;

            pieceValueAngle.text = pieceValueAngle.text.Replace("-", "");

            if (pieceValueAngle.text.Length > 0)
            {
                var val = float.Parse(pieceValueAngle.text, CultureInfo.InvariantCulture);
                foreach (var chartPiece in _chartPieces)
                {
                    chartPiece.SetValueInputRotation(val);
                }
            }

            // _onCreation starts true and Render sets it false at its end, so a call from the
            // first Render skips the save request while calls from later Renders make one.
            if (!_onCreation)
            {
                EventManager.OnSaveRequiredOperation?.Invoke();
            }
        }

        public void XAxisNameOnChanged()
        {
            EventManager.OnSaveRequiredOperation?.Invoke();
        }

        public void YAxisNameOnChanged()
        {
            EventManager.OnSaveRequiredOperation?.Invoke();
        }

        /// <summary>
        /// The new piece starts with the minimum creation value and a random color, becomes the
        /// active piece and opens the palette, so the next color click recolors it.
        /// </summary>
        public void AddNewChartPieceOnClick()
        {
            var chartPiece = CreateChartPieceInstance(_chartType, "", ChartConstants.MinValueOnCreation,
                ChartColors.GetRandom);
            if (chartPiece == null)
            {
                return;
            }

            _chartPieces.Add(chartPiece);
            _activePiece = chartPiece;

            ShowColorChooser();
            // A zero delta re-clamps the width factor, whose lower bound grows with the piece
            // count, e.g. 5 pieces lift it to at least 0.05.
            BarChartSize(0);
            Render();
            EventManager.OnSaveRequiredOperation?.Invoke();
        }

        /// <summary>
        /// Ignored in read-only mode; otherwise removes the piece from the list before destroying
        /// its object so Render only lays out the remaining pieces.
        /// </summary>
        public void DeleteChartPiece(PieceLogic chartPiece)
        {
            if (!_interactable)
            {
                return;
            }

            _chartPieces.Remove(chartPiece);
            Destroy(chartPiece.gameObject);
            Render();
            EventManager.OnSaveRequiredOperation?.Invoke();
        }

        /// <summary>
        /// Unity calls this when the rect size changes; a coroutine can only start on an active
        /// object, hence the check.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(Refresh());
            }
        }

        /// <summary>
        /// Waits for the end of the frame so the graph area's rect reports its laid-out size before
        /// the draw bounds are recomputed.
        /// </summary>
        private IEnumerator Refresh()
        {
            yield return new WaitForEndOfFrame();

            SetGraphBoundary();
            Render();
        }

        /// <summary>
        /// Builds an empty editable bar chart with axis names "X" and "Y" and an angle field of 10,
        /// after a frame so layout is settled before SetGraphBoundary reads sizes.
        /// </summary>
        public IEnumerator New()
        {
            yield return new WaitForEndOfFrame();

            var chartModel = new ChartModel
            {
                ChartPieces = new List<PieceModel>(),
                ChartType = ChartTypes.Bar,
                XAxisName = "X",
                YAxisName = "Y",
                YAxisPieceCount = 10
            };

            LoadChart(chartModel, true);
        }

        /// <summary>
        /// Empty string only when the piece list is null, which happens before Awake has run.
        /// </summary>
        public string GetJson()
        {
            var chartModel = PrepareChartModel();
            if (chartModel == null)
            {
                return string.Empty;
            }

            var jsonData = ChartHelper.CreateJsonFromChartModel(chartModel);
            return jsonData;
        }

        /// <summary>
        /// Reads the stored string through the XFile callback; when hasData is false nothing is
        /// loaded and the chart stays as it was.
        /// </summary>
        public IEnumerator ApplyXFile(XFile xFile, bool interactable)
        {
            yield return new WaitForEndOfFrame();

            xFile.GetData<string>((hasData, jsonString) =>
            {
                if (hasData)
                {
                    var chartModel = ChartHelper.CreateChartModelFromJson(jsonString);
                    _interactable = interactable;
                    LoadChart(chartModel, interactable);
                }
            }, false);
        }

        public void HideColorChooser()
        {
            colorChooserContainer.SetActive(false);
        }

        public void ShowColorChooser()
        {
            colorChooserContainer.SetActive(true);
        }

        public void SetActivePiece(PieceLogic pieceLogic)
        {
            _activePiece = pieceLogic;
        }

        /// <summary>
        /// The lists are created here so methods called before Start find them non-null; the
        /// palette colors are filled in Start.
        /// </summary>
        private void Awake()
        {
            _chartPieces = new List<PieceLogic>();
            _yAxisDividerList = new List<GameObject>();
            _xAxisLineList = new List<GameObject>();
            _dotLineList = new List<GameObject>();
            _chartColors = new List<Color>();
        }

        private void Start()
        {
            _chartColors = ChartHelper.GetChartColors();
        }

        /// <summary>
        /// Camera dragging stays off for as long as this component is enabled and is switched back
        /// on when it is disabled.
        /// </summary>
        private void OnEnable()
        {
            EditorCamera.CameraDraggable = false;
        }

        private void OnDisable()
        {
            EditorCamera.CameraDraggable = true;
        }

        /// <summary>
        /// Lays out every piece for the current type. It refreshes min, max and total values,
        /// rebuilds the grid lines and zero position, then places each piece left to right or
        /// around the pie. With no pieces only the grid lines are removed.
        /// </summary>
        private void Render()
        {
            if (_chartPieces == null || _chartPieces.Count == 0)
            {
                ClearXAxisline();
                return;
            }

            if (_chartType == ChartTypes.Line)
            {
                // Line segments are recreated below, so the old ones must go first or they would
                // pile up on each pass.
                ClearDotLines();
            }
            MaxAndTotalValue();
            PieceValueAngleChanged();
            _onCreation = true;
            var slicePieSlot = 0f;
            var sliceAmount = 0f;
            var width = ChartPieceWidth();
            var chartPieceIndex = 0;
            var lastDotLinePosition = new Vector2();

            // Also sets ChartHelper.ZeroValuePosition, which the line and bar cases below depend
            // on.
            if (_chartType != ChartTypes.Pie)
                SetYAxisDividersPosition(true);

            foreach (var chartPiece in _chartPieces)
            {
                if (chartPiece == null)
                {
                    // Returning here also leaves _onCreation true, so later angle changes stop
                    // requesting saves.
                    return;
                }

                switch (_chartType)
                {
                    case ChartTypes.Line:

                        // position
                        chartPiece.SetWidth(width);
                        // Slot x = StartMargin + index * (width + gap); the same formula is used
                        // for bars.
                        chartPiece.SetPosition(new Vector2(ChartConstants.StartMargin + chartPieceIndex * width +
                                                           chartPieceIndex * ChartConstants.ChartPieceGap,
                            0));

                        var fixedPosition = 0f;
                        // When values span zero, zero sits at mid-height and each half covers the
                        // largest magnitude, so heights are halved; otherwise the full height is
                        // used above zero.
                        if (ChartHelper.MinValue < 0 && ChartHelper.MaxValue >= 0)
                            fixedPosition = (float) ChartHelper.ZeroValuePosition +
                                            (float) ChartHelper.NormalizedHeight(chartPiece.Value) / 2;
                        else
                            fixedPosition = (float) ChartHelper.ZeroValuePosition +
                                            (float) ChartHelper.NormalizedHeight(chartPiece.Value);

                        chartPiece.SetShapePosition(new Vector2(0, fixedPosition));
                        chartPiece.SetValueInputPosition(new Vector2(0, fixedPosition));

                        var currentDotLinePosition = new Vector2();
                        // The first point only records its position; each later point draws a
                        // segment back to the previous one, so n points give n-1 segments.
                        if (chartPieceIndex == 0)
                        {
                            currentDotLinePosition = new Vector2(
                                ChartConstants.StartMargin + width / 2f,
                                fixedPosition);
                        }
                        else
                        {
                            // Point x is the slot's center, e.g. index 2 with width 100 and a gap
                            // of 10 gives StartMargin + 200 + 50 + 20.
                            currentDotLinePosition = new Vector2(
                                ChartConstants.StartMargin + chartPieceIndex * width + width / 2f +
                                chartPieceIndex * ChartConstants.ChartPieceGap,
                                fixedPosition);

                            CreateDotLine(lastDotLinePosition, currentDotLinePosition);
                        }

                        lastDotLinePosition = currentDotLinePosition;

                        break;

                    case ChartTypes.Bar:
                        chartPiece.SetWidth(width);
                        chartPiece.SetPosition(new Vector2(ChartConstants.StartMargin + chartPieceIndex * width +
                                                           chartPieceIndex * ChartConstants.ChartPieceGap,
                            0));
                        // Every bar starts at the zero line; negative bars are then shifted down
                        // by their own height.
                        chartPiece.SetShapePosition(new Vector2(0, (float) ChartHelper.ZeroValuePosition));
                        // With mixed signs each half of the area spans the largest magnitude, so
                        // bar heights are halved, as in the line case.
                        if (ChartHelper.MinValue < 0 && ChartHelper.MaxValue > 0)
                        {
                            if (chartPiece.Value < 0)
                            {
                                chartPiece.SetHeight(ChartHelper.NormalizedHeight((Math.Abs(chartPiece.Value) / 2)));
                                chartPiece.SetValueInputPosition(new Vector2(0,
                                    (float) ChartHelper.ZeroValuePosition + 25));
                                // Uses the height just set, so SetHeight must come first; the
                                // shift makes the bar hang below the zero line.
                                chartPiece.SetYAltitude(-(chartPiece.GetShapeIndicator().rectTransform.sizeDelta.y));
                            }
                            else
                            {
                                chartPiece.SetHeight(ChartHelper.NormalizedHeight((chartPiece.Value / 2)));
                                chartPiece.SetValueInputPosition(new Vector2(0,
                                    (float) ChartHelper.ZeroValuePosition - 35));
                            }
                        }
                        else if (ChartHelper.MinValue >= 0)
                        {
                            chartPiece.SetHeight(ChartHelper.NormalizedHeight(chartPiece.Value));
                            chartPiece.SetValueInputPosition(new Vector2(0,
                                ChartHelper.NormalizedHeight(chartPiece.Value)));
                        }
                        else if (ChartHelper.MaxValue <= 0)
                        {
                            chartPiece.SetHeight(ChartHelper.NormalizedHeight(Math.Abs(chartPiece.Value)));
                            chartPiece.SetValueInputPosition(new Vector2(0, (float) ChartHelper.ZeroValuePosition));
                            chartPiece.SetYAltitude(-(chartPiece.GetShapeIndicator().rectTransform.sizeDelta.y));
                        }

                        chartPiece.SetWidthShape(columnWidthMultiplier);
                        break;

                    case ChartTypes.Pie:
                        // Slices use magnitudes, so a negative value still gets a positive share
                        // of the circle.
                        sliceAmount = ChartHelper.SliceRatio(Math.Abs(chartPiece.Value));
                        chartPiece.SetWidth(ChartConstants.PieWidth);
                        chartPiece.SetHeight(ChartConstants.PieHeight);
                        chartPiece.SetShapeRotation(slicePieSlot);
                        // The delete button, color button, name and value inputs are all placed at
                        // the slice's mid-angle, each on its own radius.
                        chartPiece.SetDeleteButtonPosition(ChartHelper.PositionOnCircle(
                            ChartConstants.DeleteButtonPositionRadius,
                            slicePieSlot + ChartHelper.RatioToAngle(sliceAmount) / 2));
                        chartPiece.SetColorIndicatorPosition(ChartHelper.PositionOnCircle(
                            ChartConstants.ColorButtonPositionRadius,
                            slicePieSlot + ChartHelper.RatioToAngle(sliceAmount) / 2));
                        chartPiece.SetSliceAmount(sliceAmount);

                        var namePos = ChartHelper.PositionOnCircle(ChartConstants.NameInputPositionRadius,
                            slicePieSlot + ChartHelper.RatioToAngle(sliceAmount) / 2);
                        chartPiece.SetNameInputPosition(namePos);

                        chartPiece.SetValueInputPosition(ChartHelper.PositionOnCircle(
                            ChartConstants.ValueInpuPositionRadius,
                            slicePieSlot + ChartHelper.RatioToAngle(sliceAmount) / 2));
                        // Advances the start angle so the next slice begins where this one ends.
                        slicePieSlot += ChartHelper.RatioToAngle(sliceAmount);
                        break;
                }

                // Moving each piece to the end of the sibling list draws later pieces above
                // earlier ones and above grid lines made during this pass.
                chartPiece.transform.SetAsLastSibling();
                chartPieceIndex++;
            }
            _onCreation = false;
        }

        /// <summary>
        /// Scales the width factor by 5% of the scroll delta, e.g. 0.5 with delta 1 becomes 0.525,
        /// then clamps it between pieceCount/100 and 1.
        /// </summary>
        private void BarChartSize(float scrollDelta)
        {
            columnWidthMultiplier = Mathf.Clamp(columnWidthMultiplier + (columnWidthMultiplier * scrollDelta * 0.05f), _chartPieces.Count / 100f, 1);
            if (columnWidthMultiplier != initialColumnWidthMultiplier)
            {
                EventManager.OnSaveRequiredOperation?.Invoke();
            }
        }

        /// <summary>
        /// Only in editor mode: scrolling resizes bars, and Tab walks the pieces' input fields.
        /// </summary>
        private void Update()
        {
            if (Static.IsEditor)
            {
                var scrollDelta = Input.mouseScrollDelta.y;
                if (scrollDelta != 0 && _chartType == ChartTypes.Bar)
                {
                    BarChartSize(scrollDelta);
                    Render();
                }

                if (Input.GetKeyDown(KeyCode.Tab) && _activePiece != null)
                {
                    // The first Tab focuses the active piece's field without moving on; every
                    // later Tab advances to the next piece first.
                    if (!IsFirstSelection)
                    {
                        NextPieceText();
                        IsFirstSelection = true;
                    }
                    else
                    {
                        ActivePieceChange();
                        NextPieceText();
                    }
                }
            }
        }

        /// <summary>
        /// Moves to the next piece, wrapping from the last to the first; a piece not in the list
        /// gives index -1 and so selects the first.
        /// </summary>
        public void ActivePieceChange()
        {
            var ind = _chartPieces.IndexOf(_activePiece);
            PieceLogic piece;
            if (ind >= (_chartPieces.Count()-1))
            {
                piece = _chartPieces[0];
            }
            else
            {
                piece = _chartPieces[ind + 1];
            }
            SetActivePiece(piece);
        }

        private void NextPieceText()
        {
            // The ChartHelper flag picks whether the name field or the value field receives focus.
            if (ChartHelper.nameInputOrValueInput)
            {
                if (_chartPieces.IndexOf(_activePiece) <= _chartPieces.Count() - 1)
                {
                    InputField nextPieceInput = _activePiece.GetNameInput();
                    nextPieceInput.Select();
                    nextPieceInput.MoveTextEnd(false);
                }
            }
            else
            {
                if (_chartPieces.IndexOf(_activePiece) <= _chartPieces.Count() - 1)
                {
                    InputField nextPieceInput = _activePiece.GetValueInput();
                    nextPieceInput.Select();
                    nextPieceInput.MoveTextEnd(false);
                }
            }
        }


        /// <summary>
        /// Inputs are set without notifying so loading does not trigger the change handlers and
        /// their save requests.
        /// </summary>
        private void LoadChart(ChartModel chartModel, bool interactable)
        {
            if (interactable)
            {
                // The color palette buttons are built only for editable charts.
                PopulateChartColors();
            }

            SetGraphBoundary();
            SetInteractivity(interactable);
            xAxisNameInput.SetTextWithoutNotify(chartModel.XAxisName);
            yAxisNameInput.SetTextWithoutNotify(chartModel.YAxisName);
            pieceValueAngle.SetTextWithoutNotify(chartModel.YAxisPieceCount.ToString());
            _pieceAngleValue = chartModel.YAxisPieceCount;
            _chartType = chartModel.ChartType;
            columnWidthMultiplier = chartModel.ColumnWidthMultiplier;
            initialColumnWidthMultiplier = columnWidthMultiplier;

            foreach (var pieceModel in chartModel.ChartPieces)
            {
                var piece = CreateChartPieceInstance(_chartType, pieceModel.Name, pieceModel.Value, pieceModel.Color);
                if (piece == null)
                {
                    // A piece that fails to create stops loading, and the axis, button and render
                    // steps below are skipped.
                    return;
                }

                _chartPieces.Add(piece);
            }

            UpdateAxisLinesVisibility();
            UpdateChartButtons(_chartType);
            BarChartSize(0);
            Render();
        }

        /// <summary>
        /// Draw height excludes the top margin, and draw width excludes both side margins; all
        /// piece widths and heights are derived from these.
        /// </summary>
        private void SetGraphBoundary()
        {
            ChartHelper.GraphDrawHeight = graphArea.GetComponent<RectTransform>().rect.height - ChartConstants.TopMargin;
            ChartHelper.GraphDrawWidth = graphArea.GetComponent<RectTransform>().rect.width -
                                         ChartConstants.EndMargin - ChartConstants.StartMargin;
        }

        /// <summary>
        /// Pieces are saved in list order with 1-based Ids, and the angle field is rounded, e.g.
        /// "12.6" is stored as 13.
        /// </summary>
        private ChartModel PrepareChartModel()
        {
            if (_chartPieces == null)
            {
                return null;
            }

            var pieces = new List<PieceModel>();
            var indexID = 1;

            foreach (var piece in _chartPieces)
            {
                pieces.Add(new PieceModel
                {
                    Color = piece.Color,
                    Name = piece.Name,
                    Value = piece.Value,
                    Id = indexID
                });

                indexID++;
            }

            return new ChartModel
            {
                ChartType = _chartType,
                XAxisName = xAxisNameInput.text,
                YAxisName = yAxisNameInput.text,
                YAxisPieceCount = float.TryParse(pieceValueAngle.text, NumberStyles.Float, CultureInfo.InvariantCulture, out var angle)
                    ? Mathf.RoundToInt(angle)
                    : _pieceAngleValue,
                ChartPieces = pieces,
                ColumnWidthMultiplier = columnWidthMultiplier
            };
        }

        /// <summary>
        /// The angle field, type buttons and add button are hidden instead of disabled in read-only
        /// mode.
        /// </summary>
        private void SetInteractivity(bool interactable)
        {
            _interactable = interactable;
            xAxisNameInput.interactable = interactable;
            yAxisNameInput.interactable = interactable;
            pieceValueAngle.gameObject.SetActive(interactable);
            chartTypesArea.SetActive(interactable);
            newPieceButton.gameObject.SetActive(interactable);
        }

        /// <summary>
        /// Computes min, max and the sum of magnitudes, seeding from the first piece. TotalMaxValue
        /// keeps the signed value of the largest magnitude seen, e.g. 3, -7, 5 give max 5, min -7,
        /// TotalMaxValue -7 and total 15. With no pieces all four stay 0.
        /// </summary>
        private void MaxAndTotalValue()
        {
            double maxValue = 0;
            double totalValue = 0;
            double minValue = 0;
            double totalMaxValue = 0;

            var chartPieceIndex = 0;

            foreach (var chartPiece in _chartPieces)
            {
                if (chartPieceIndex == 0)
                {
                    maxValue = chartPiece.Value;
                    minValue = chartPiece.Value;
                    totalMaxValue = chartPiece.Value;
                }

                if (chartPiece.Value > maxValue)
                {
                    maxValue = chartPiece.Value;
                }


                if (chartPiece.Value < minValue)
                {
                    minValue = chartPiece.Value;
                }

                if (maxValue > Math.Abs(totalMaxValue))
                {
                    totalMaxValue = maxValue;
                }
                else if (Math.Abs(minValue) > totalMaxValue)
                {
                    totalMaxValue = minValue;
                }

                totalValue = totalValue + Math.Abs(chartPiece.Value);
                chartPieceIndex++;
            }

            ChartHelper.TotalMaxValue = totalMaxValue;
            ChartHelper.MinValue = minValue;
            ChartHelper.MaxValue = maxValue;
            ChartHelper.TotalValue = totalValue;
        }

        private void ClearChartPiecesList()
        {
            if (_chartPieces == null || _chartPieces.Count == 0)
            {
                return;
            }

            foreach (var pieceLogic in _chartPieces)
            {
                Destroy(pieceLogic.gameObject);
            }

            _chartPieces.Clear();
        }

        /// <summary>
        /// Creates three horizontal lines and labels them depending on how the values sit around
        /// zero, and sets ZeroValuePosition to match. In every branch the upper line marks zero.
        /// </summary>
        private void SetYAxisDividersPosition(bool showRoundedValues)
        {
            if (_chartPieces == null || _chartPieces.Count == 0)
            {
                ClearXAxisline();
                ClearYAxisDividerList();
                return;
            }

            // populate xAxis
            ClearXAxisline();
            ClearYAxisDividerList();
            var upperDividerInstance = CreatexAxisLine();
            var upperRt = upperDividerInstance.GetComponent<RectTransform>();
            var upperText = upperRt.GetComponentInChildren<Text>();
            var middleDividerInstance = CreatexAxisLine();
            var middleRt = middleDividerInstance.GetComponent<RectTransform>();
            var middleText = middleRt.GetComponentInChildren<Text>();
            var lowerDividerInstance = CreatexAxisLine();
            var lowerRt = lowerDividerInstance.GetComponent<RectTransform>();
            var lowerText = lowerRt.GetComponentInChildren<Text>();
            _xAxisLineList.Add(upperDividerInstance);
            _xAxisLineList.Add(middleDividerInstance);
            _xAxisLineList.Add(lowerDividerInstance);
            if (showRoundedValues)
            {
                // Mixed signs: zero is at half height, the bottom line shows minus the largest
                // magnitude and the top line shows plus it.
                if (ChartHelper.MinValue < 0 && ChartHelper.MaxValue > 0)
                {
                    upperRt.anchoredPosition = new Vector2(0, ChartHelper.GraphDrawHeight / 2);
                    middleRt.anchoredPosition = new Vector2(0, 0);
                    lowerRt.anchoredPosition = new Vector2(0, ChartHelper.GraphDrawHeight);
                    ChartHelper.ZeroValuePosition = ChartHelper.GraphDrawHeight / 2;
                    upperText.text = "0";
                    middleText.text = ChartHelper
                        .SetValueTextTousandRefactor(-1 * Math.Abs(ChartHelper.TotalMaxValue));
                    lowerText.text = ChartHelper.SetValueTextTousandRefactor(Math.Abs(ChartHelper.TotalMaxValue));
                }
                else if (ChartHelper.MinValue >= 0)
                {
                    upperRt.anchoredPosition = new Vector2(0, 0);
                    lowerRt.anchoredPosition = new Vector2(0, ChartHelper.GraphDrawHeight);
                    Destroy(middleDividerInstance);
                    ChartHelper.ZeroValuePosition = 0;
                    upperText.text = "0";
                    lowerText.text = ChartHelper.SetValueTextTousandRefactor(Math.Abs(ChartHelper.MaxValue));
                }
                else if (ChartHelper.MaxValue <= 0)
                {
                    upperRt.anchoredPosition = new Vector2(0, ChartHelper.GraphDrawHeight);
                    ChartHelper.ZeroValuePosition = ChartHelper.GraphDrawHeight;
                    upperText.text = "0";
                    middleText.text = ChartHelper
                        .SetValueTextTousandRefactor(-1 * Math.Abs(ChartHelper.TotalMaxValue));
                    Destroy(lowerDividerInstance);
                }
            }
        }

        private void ClearYAxisDividerList()
        {
            if (_yAxisDividerList == null || _yAxisDividerList.Count == 0)
            {
                return;
            }

            foreach (var yAxisDividerLogic in _yAxisDividerList)
            {
                Destroy(yAxisDividerLogic);
            }

            _yAxisDividerList.Clear();
        }

        private void ClearXAxisline()
        {
            if (_xAxisLineList == null || _xAxisLineList.Count == 0)
            {
                return;
            }

            foreach (var xAxisLine in _xAxisLineList)
            {
                Destroy(xAxisLine);
            }

            _xAxisLineList.Clear();
        }

        /// <summary>
        /// Selecting the current type does nothing; otherwise the pieces are rebuilt from the new
        /// type's template, because each type uses its own prefab.
        /// </summary>
        public void SetChartType(ChartTypes chartType)
        {
            if (_chartType == chartType)
            {
                return;
            }

            _chartType = chartType;

            ClearDotLines();

            UpdateAxisLinesVisibility();
            SwitchPiecesProperties();
            UpdateChartButtons(chartType);
            Render();
            EventManager.OnSaveRequiredOperation?.Invoke();
        }

        private void UpdateChartButtons(ChartTypes chartType)
        {
            lineChartButton.GetComponent<Image>().color = Color.black;
            barChartButton.GetComponent<Image>().color = Color.black;
            pieChartButton.GetComponent<Image>().color = Color.black;
            switch (chartType)
            {
                case ChartTypes.Line:
                    lineChartButton.GetComponent<Image>().color = Color.white;
                    break;
                case ChartTypes.Bar:
                    barChartButton.GetComponent<Image>().color = Color.white;
                    break;
                case ChartTypes.Pie:
                    pieChartButton.GetComponent<Image>().color = Color.white;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// New pieces are created before the old ones are destroyed because their name, value and
        /// color are copied from the old pieces.
        /// </summary>
        private void SwitchPiecesProperties()
        {
            var newPieces = new List<PieceLogic>();
            foreach (var pieceLogic in _chartPieces)
            {
                var piece = CreateChartPieceInstance(_chartType, pieceLogic.Name, pieceLogic.Value, pieceLogic.Color);
                if (piece == null)
                {
                    break;
                }

                newPieces.Add(piece);
            }

            ClearChartPiecesList();
            _chartPieces = newPieces;
        }

        /// <summary>
        /// Pie charts hide both axes, their name inputs and the grid lines; other types rebuild the
        /// grid and show the angle field only when editable.
        /// </summary>
        private void UpdateAxisLinesVisibility()
        {
            if (_chartType == ChartTypes.Pie)
            {
                ClearYAxisDividerList();
                xAxisNameInput.gameObject.SetActive(false);
                yAxisNameInput.gameObject.SetActive(false);
                xAxisLine.SetActive(false);
                yAxisLine.SetActive(false);
                ClearXAxisline();
            }
            else
            {
                SetYAxisDividersPosition(true);
                xAxisLine.SetActive(true);
                yAxisLine.SetActive(true);
                xAxisNameInput.gameObject.SetActive(true);
                yAxisNameInput.gameObject.SetActive(true);
                pieceValueAngle.gameObject.SetActive(_interactable);
            }
        }

        /// <summary>
        /// Line pieces are cloned under their template's parent and then moved under the graph area
        /// like the others. Subscribing Render to ValueChanged makes every value edit re-layout the
        /// whole chart.
        /// </summary>
        private PieceLogic CreateChartPieceInstance(ChartTypes chartType, string pieceName, double value, Color color)
        {
            GameObject instance;
            switch (chartType)
            {
                case ChartTypes.Line:
                    instance = Instantiate(lineTemplate, lineTemplate.GetParentTransform(), false);
                    break;
                case ChartTypes.Bar:
                    instance = Instantiate(barTemplate, graphArea.transform, false);
                    break;
                case ChartTypes.Pie:
                    instance = Instantiate(pieTemplate, graphArea.transform, false);
                    break;
                default:
                    instance = null;
                    break;
            }

            if (instance == null)
            {
                return null;
            }

            instance.transform.SetParent(graphArea.transform);
            instance.gameObject.SetActive(true);
            var pieceLogic = instance.GetScript<PieceLogic>();
            pieceLogic.Init(value, pieceName, color, _interactable);
            pieceLogic.ValueChanged += Render;
            pieceLogic.OpenContainerTriggered += ShowColorChooser;
            pieceLogic.ActivePieceChanged += SetActivePiece;
            return pieceLogic;
        }

        private GameObject CreateYDividerInstance()
        {
            var instance = Instantiate(yAxisDividerTemplate, graphArea.transform, false);
            _yAxisDividerList.Add(instance);
            if (instance == null)
            {
                return null;
            }

            return instance;
        }

        /// <summary>
        /// The visible x-axis object doubles as the template for the grid lines.
        /// </summary>
        private GameObject CreatexAxisLine()
        {
            var instance = Instantiate(xAxisLine, graphArea.transform, false);
            if (instance == null)
            {
                return null;
            }

            return instance;
        }

        /// <summary>
        /// Slots share the draw width minus the gaps between them, e.g. a width of 800 with 4
        /// pieces and a gap of 10 gives (800 - 30) / 4 = 192.5.
        /// </summary>
        private float ChartPieceWidth()
        {
            var chartPieceCount = _chartPieces.Count;
            return chartPieceCount == 0
                ? ChartHelper.GraphDrawWidth
                : (ChartHelper.GraphDrawWidth - (chartPieceCount - 1) * ChartConstants.ChartPieceGap) /
                  chartPieceCount;
        }

        private void CreateDotLine(Vector2 positionA, Vector2 positionB)
        {
            var dotLine = CreateDotLineInstance();
            SetDotLinePosition(dotLine, positionA, positionB);
        }

        private GameObject CreateDotLineInstance()
        {
            var instance = Instantiate(dotLineTemplate, dotLineContainer.transform, false);
            instance.SetActive(true);
            _dotLineList.Add(instance);
            return instance;
        }

        private void ClearDotLines()
        {
            if (_dotLineList == null || _dotLineList.Count == 0)
                return;

            foreach (var item in _dotLineList)
            {
                Destroy(item);
            }

            _dotLineList.Clear();
        }

        /// <summary>
        /// Centers a segment between the two points, stretches it to their distance and turns it by
        /// the signed angle. Vector2.Angle is unsigned, so descending segments are negated, e.g.
        /// from (0,0) to (100,-100) gives length about 141.4, center (50,-50) and -45 degrees.
        /// </summary>
        private void SetDotLinePosition(GameObject dotLine, Vector2 positionA, Vector2 positionB)
        {
            var dotLineRt = dotLine.GetComponent<RectTransform>();
            var distance = Vector2.Distance(positionA, positionB);

            var dir = (positionB - positionA).normalized;
            var midPoint = positionA + (dir * distance) / 2;

            var direction = (positionB.y < positionA.y) ? -1 : 1;
            var angle = Vector2.Angle(Vector2.right, (positionB - positionA)) * direction;

            // Set Details
            dotLineRt.anchoredPosition = midPoint;
            dotLineRt.sizeDelta = new Vector2(distance, ChartConstants.DotLineThickness);
            // Rotate adds to the current rotation, which suits segments only because each one is a
            // fresh clone.
            dotLineRt.Rotate(new Vector3(0, 0, angle));
        }

        /// <summary>
        /// Adds one clickable swatch per chart color; clicking one recolors the active piece,
        /// closes the palette and requests a save.
        /// </summary>
        private void PopulateChartColors()
        {
            foreach (var item in _chartColors)
            {
                var fillBucket = new GameObject("ImageBucket");
                fillBucket.transform.SetParent(colorChooserContainer.transform, false);
                fillBucket.AddComponent<ChangeCursorOnPointerEnter>().Cursor = RuntimeAssets.Instance.LinkCursor;
                fillBucket.name = "imageBucket";
                fillBucket.SetActive(true);
                var imageComponent = fillBucket.AddComponent<Image>();
                imageComponent.raycastTarget = true;
                imageComponent.color = item;
                var button = fillBucket.AddComponent<Button>();
                button.onClick.AddListener(() =>
                {
                    _activePiece.Color = imageComponent.color;
                    HideColorChooser();
                    EventManager.OnSaveRequiredOperation?.Invoke();
                });
            }
        }

        /// <summary>
        /// Destroys the pieces, dot lines and divider objects and empties their lists.
        /// </summary>
        public void Clear()
        {
            ClearChartPiecesList();
            ClearDotLines();
            ClearYAxisDividerList();
        }

        /// <summary>
        /// Marks a layout pass in progress; PieceValueAngleChanged skips its save request while it
        /// is true.
        /// </summary>
        private bool _onCreation = true;
        /// <summary>
        /// Becomes true after the first Tab, after which each Tab advances to the next piece.
        /// </summary>
        private bool IsFirstSelection;
    }
}
