/*
 * Fills a filter window with three collapsible sections (dates, open at start; numbers; text),
 * each holding one row per filter with alternating background shades. Each row edits its filter
 * object in place through small prompts or sub-windows and then refreshes its own text. Each row's
 * clear button is offered only while that limit or option is set. The getters hand back the same
 * lists given to the constructor, so a caller reads the edited filters from them after the window
 * closes.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LANVETIAFilterWindowDrawer : InspectWindowDrawer
{
    private readonly List<DateFilter> dateConditions;
    private readonly List<NumberFilter> numberConditions;
    private readonly List<TextFilter> textConditions;
    private bool isChanged;

    /// <summary>
    /// Keeps references to the caller's lists rather than copies, so changes made through the rows
    /// land in the caller's filter objects.
    /// </summary>
    public LANVETIAFilterWindowDrawer(InspectWindow window, List<DateFilter> dateConditions, List<NumberFilter> numberConditions, List<TextFilter> textConditions) : base(window)
    {
        this.dateConditions = dateConditions;
        this.numberConditions = numberConditions;
        this.textConditions = textConditions;
    }

    public List<DateFilter> GetDateFilters()
    {
        return dateConditions;
    }

    public List<NumberFilter> GetNumberFilters()
    {
        return numberConditions;
    }

    public List<TextFilter> GetTextFilters()
    {
        return textConditions;
    }

    /// <summary>
    /// Sections are added in this order, so the date section appears above the numeric and text
    /// sections.
    /// </summary>
    public override void Draw()
    {
        CreateDateCollapse(window);
        CreateNumberCollapse(window);
        CreateTextCollapse(window);
    }

    private void CreateTextCollapse(InspectWindow filterWindow)
    {
        InspectCollapse textFilterCollapse = filterWindow.Add<InspectCollapse>();
        CollapseData collapseData = new CollapseData
        {
            Title = STR.TextFilter,
        };
        textFilterCollapse.SetContext(collapseData);

        DrawTextCollapse(textFilterCollapse);
    }

    private void DrawTextCollapse(InspectCollapse textFilterCollapse)
    {
        for (int i = 0; i < textConditions.Count; i++)
        {
            InspectHorizontalLayout li = textFilterCollapse.Add<InspectHorizontalLayout>();
            // Even rows get the lighter gray 0.25 and odd rows get 0.2, so row 0 is lighter than
            // row 1 and the rows keep alternating.
            li.BackgroundImage.color = i % 2 == 0 ? new Color(0.25f, 0.25f, 0.25f) : new Color(0.2f, 0.2f, 0.2f);

            InspectLabel label = li.Add<InspectLabel>();
            label.LayoutElement.minWidth = 300;
            label.Width = 300;
            label.Set(textConditions[i].Name.ToBeautyString(), 23);

            var textInputSelect = li.Add<InspectInputSelect>();
            textInputSelect.LayoutElement.minWidth = 150;
            textInputSelect.Width = 250;
            // Copied into a local so that each row's callbacks keep their own filter; capturing
            // the shared loop index would leave every callback seeing its final value.
            var textCondition = textConditions[i];
            textInputSelect.ApplyData(new InputSelectData
            {
                Text = textCondition.ToString(),
                OnClicked = delegate
                {
                    // Opens a text filter sub-window at the mouse; the row's text is refreshed
                    // from the filter only when that window is closed.
                    var win = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.TextFilter);
                    win.transform.position = Input.mousePosition;
                    new LANVETIATextFilterWindowDrawer(win, textCondition).Draw();
                    win.OnExit.AddListener(() =>
                    {
                        textInputSelect.RefreshText(textCondition.ToString());
                    });
                },
                OnClearClicked = delegate
                {
                    // Clearing calls Reset on the filter; the clear button is offered only while
                    // MatchCase or IfAny is set.
                    textCondition.Reset();
                    textInputSelect.RefreshText(textCondition.ToString());
                },
                ClearButtonCondition = () => textCondition.MatchCase || textCondition.IfAny
            });
        }
    }

    private void CreateNumberCollapse(InspectWindow filterWindow)
    {
        InspectCollapse dateFilterCollapse = filterWindow.Add<InspectCollapse>();
        CollapseData collapseData = new CollapseData
        {
            Title = STR.NumericFilter,
        };
        dateFilterCollapse.SetContext(collapseData);

        DrawNumberCollapse(dateFilterCollapse);
    }

    private void DrawNumberCollapse(InspectCollapse dateFilterCollapse)
    {
        for (int i = 0; i < numberConditions.Count; i++)
        {
            NumberFilter filter = numberConditions[i];
            InspectHorizontalLayout li = dateFilterCollapse.Add<InspectHorizontalLayout>();
            li.BackgroundImage.color = i % 2 == 0 ? new Color(0.25f, 0.25f, 0.25f) : new Color(0.2f, 0.2f, 0.2f);

            InspectLabel label = li.Add<InspectLabel>();
            label.LayoutElement.minWidth = 300f;
            label.LayoutElement.preferredWidth = 300f;
            label.Set(filter.Name.ToBeautyString());

            // An unused limit shows STR.None. Set limits are formatted with invariant culture, so
            // 1234.5 is shown with a dot whatever the system locale.
            string minumumString = !filter.UseMin ? STR.None : filter.MinValue.ToString(CultureInfo.InvariantCulture);
            string maximumString = !filter.UseMax ? STR.None : filter.MaxValue.ToString(CultureInfo.InvariantCulture);

            InspectInputSelect minumum = li.Add<InspectInputSelect>();
            minumum.LayoutElement.preferredWidth = 300f;
            minumum.ApplyData(new InputSelectData
            {
                Text = $"{STR.Lowest}: {minumumString}",
                OnClicked = delegate
                {
                    Tools.ShortTextPrompt(filter.Name.ToBeautyString() + "\n" + STR.Lowest, minumumString, "", null, delegate (string str)
                    {
                        // Input is parsed with NumberStyles.Number and invariant culture, so
                        // "1,234.5" becomes 1234.5. Text that fails to parse is ignored with no
                        // message, and the row keeps its old text.
                        if (double.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture, out double number))
                        {
                            // SetMin can refuse the value; then a warning is shown and the
                            // displayed minimum is left as it was.
                            if (!filter.SetMin(number))
                            {
                                Tools.WarningMessage(STR.NumberFilterRangeErrorMin);
                                return;
                            }

                            string min = !filter.UseMin ? STR.None : filter.MinValue.ToString(CultureInfo.InvariantCulture);
                            minumum.RefreshText($"{STR.Lowest}: {min}");
                        }
                    }, null, false);
                },
                OnClearClicked = delegate
                {
                    filter.ClearMin();
                    // The label is rebuilt from the filter's state after clearing rather than set
                    // to a fixed text.
                    string min = !filter.UseMin ? STR.None : filter.MinValue.ToString(CultureInfo.InvariantCulture);
                    minumum.RefreshText($"{STR.Lowest}: {min}");
                },
                ClearButtonCondition = () => filter.UseMin
            });

            InspectInputSelect maximum = li.Add<InspectInputSelect>();
            maximum.LayoutElement.preferredWidth = 300f;
            maximum.ApplyData(new InputSelectData
            {
                Text = $"{STR.Highest}: {maximumString}",
                OnClicked = delegate
                {
                    Tools.ShortTextPrompt(filter.Name.ToBeautyString() + "\n" + STR.Highest, maximumString, "", null, delegate (string str)
                    {
                        if (double.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture, out double number))
                        {
                            // The maximum follows the same flow as the minimum, using SetMax and
                            // its own range warning.
                            if (!filter.SetMax(number))
                            {
                                Tools.WarningMessage(STR.NumberFilterRangeErrorMax);
                                return;
                            }

                            string max = !filter.UseMax ? STR.None : filter.MaxValue.ToString(CultureInfo.InvariantCulture);
                            maximum.RefreshText($"{STR.Highest}: {max}");
                        }
                    }, null, false);
                },
                OnClearClicked = delegate
                {
                    filter.ClearMax();
                    string max = !filter.UseMax ? STR.None : filter.MaxValue.ToString(CultureInfo.InvariantCulture);
                    maximum.RefreshText($"{STR.Highest}: {max}");
                },
                ClearButtonCondition = () => filter.UseMax
            });
        }
    }

    public void CreateDateCollapse(InspectWindow filterWindow)
    {
        InspectCollapse dateFilterCollapse = filterWindow.Add<InspectCollapse>();
        CollapseData collapseData = new CollapseData
        {
            Title = STR.DateFilter,
            StartValue = true,
        };
        dateFilterCollapse.SetContext(collapseData);

        DrawDateCondition(dateFilterCollapse);
    }

    /// <summary>
    /// Each date row has a begin selector and an end selector. Each one opens a date selection
    /// window at the mouse, preloaded with the current limit.
    /// </summary>
    private void DrawDateCondition(InspectCollapse dateFilterCollapse)
    {
        for (int i = 0; i < dateConditions.Count; i++)
        {
            InspectHorizontalLayout li = dateFilterCollapse.Add<InspectHorizontalLayout>();
            li.BackgroundImage.color = i % 2 == 0 ? new Color(0.25f, 0.25f, 0.25f) : new Color(0.2f, 0.2f, 0.2f);

            InspectLabel label = li.Add<InspectLabel>();
            label.LayoutElement.minWidth = 300;
            label.Width = 300;
            label.Set(dateConditions[i].Name.ToBeautyString(), 23);

            var firstDate = li.Add<InspectInputSelect>();
            firstDate.LayoutElement.minWidth = 150;
            firstDate.Width = 250;
            DateFilter dateCondition = dateConditions[i];
            firstDate.ApplyData(new InputSelectData
            {
                Text = STR.Beginning + ": " + dateCondition.MinValue.ToUIString(),
                OnClicked = delegate
                {
                    var win = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.BeginDate);
                    win.transform.position = Input.mousePosition;
                    var drawer = new LANVETIAFilterDateSelectionDrawer(win, dateCondition.MinValue);
                    drawer.OnSave.AddListener(delegate (DateInfo info)
                    {
                        // The saved date is kept only if SetMin accepts it; otherwise a warning
                        // appears and the row text stays as before.
                        if (dateCondition.SetMin(info))
                        {
                            firstDate.RefreshText(STR.Beginning + ": " + info.ToUIString());
                        }
                        else
                        {
                            Tools.WarningMessage(STR.DateFilterRangeErrorMin);
                        }
                    });
                    drawer.Draw();
                },
                OnClearClicked = delegate
                {
                    dateCondition.ClearMin();
                    firstDate.RefreshText(STR.Beginning + ": " + dateCondition.MinValue.ToUIString());
                },
                ClearButtonCondition = () => dateCondition.MinValue.HasValue()
            });

            var secondDate = li.Add<InspectInputSelect>();
            secondDate.LayoutElement.minWidth = 150;
            secondDate.LayoutElement.preferredWidth = 250;
            secondDate.ApplyData(new InputSelectData
            {
                Text = STR.Ending + ": " + dateCondition.MaxValue.ToUIString(),
                OnClicked = delegate
                {
                    var win = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.EndDate);
                    win.transform.position = Input.mousePosition;
                    var drawer = new LANVETIAFilterDateSelectionDrawer(win, dateCondition.MaxValue);
                    drawer.OnSave.AddListener(delegate (DateInfo info)
                    {
                        // As with the begin date, a refused end date leaves the row text unchanged
                        // and shows the end-range warning.
                        if (dateCondition.SetMax(info))
                        {
                            dateCondition.MaxValue = info;
                            secondDate.RefreshText(STR.Ending + ": " + info.ToUIString());
                        }
                        else
                        {
                            Tools.WarningMessage(STR.DateFilterRangeErrorMax);
                        }
                    });
                    drawer.Draw();
                },
                OnClearClicked = delegate
                {
                    dateCondition.ClearMax();
                    secondDate.RefreshText(STR.Ending + ": " + dateCondition.MaxValue.ToUIString());
                },
                ClearButtonCondition = () => dateCondition.MaxValue.HasValue()
            });
        }
    }
}
