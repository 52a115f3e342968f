/*
 * Builds an inspector panel for a text filter. Two mutually exclusive toggles choose whether any
 * or all values must match. Only while one of them is on does the panel also show an input box
 * with an Add button, a match-case toggle, and a scrolling list of current values with remove
 * buttons. Each edit changes the TextFilter directly and then calls Refresh to redraw.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class LANVETIATextFilterWindowDrawer : InspectWindowDrawer
{
    #region instances
    private TextFilter textFilter;
    private InspectToggle useContainsToggle;
    private InspectToggle useEqualstToggle;
    private InspectScrollView textFilterValuesScrollView;
    #endregion

    public LANVETIATextFilterWindowDrawer(InspectWindow window, TextFilter textFilter) : base(window)
    {
        this.textFilter = textFilter;
    }

    public override void Draw()
    {
        // A null or empty list is replaced with a new empty one, so later code can read
        // Values.Count without checks.
        if (textFilter.Values == null || textFilter.Values.Count == 0)
        {
            textFilter.Values = new List<string>();
        }

        useContainsToggle = window.Add<InspectToggle>().Set(STR.IfContainsAny, textFilter.IfAny, null);
        useContainsToggle.OnToggleChanged.AddListener(OnUseContainsToggleChanged);

        useEqualstToggle = window.Add<InspectToggle>().Set(STR.IfContainsAll, textFilter.IfAll, null);
        useEqualstToggle.OnToggleChanged.AddListener(UseEqualsToggleChanged);

        // Inputs and the value list appear only while a match mode is active; with both toggles
        // off, only the toggles are drawn.
        if (useEqualstToggle.IsOn || useContainsToggle.IsOn)
        {
            InspectInputText inspectTextBox = window.Add<InspectInputText>();
            inspectTextBox.Set(STR.AddNew, "", (UnityAction<string>)null);
            inspectTextBox.SetInputContentType(InputField.ContentType.Standard);

            window.Add<InspectSpacer>();

            InspectButton addButton = window.Add<InspectButton>();
            addButton.LayoutElement.preferredWidth = 100f;
            addButton.Height = 50f;
            addButton.Color = new Color(0.34f, 0.34f, 0.34f);
            addButton.HighlightColor = new Color(0.42f, 0.42f, 0.42f);
            addButton.Set(STR.Add, () =>
            {
                string newText = inspectTextBox.GetText();
                // Empty input is ignored, and the panel redraws only when textFilter.Add returns
                // true.
                if (string.IsNullOrEmpty(newText))
                {
                    return;
                }

                if (textFilter.Add(newText))
                {
                    Refresh();
                }
            });

            window.Add<InspectSpacer>().SetHeight(10);

            InspectToggle matchCaseToggle = window.Add<InspectToggle>().Set(STR.MatchCase, textFilter.MatchCase, RuntimeAssets.Instance.SensualCaseIcon);
            matchCaseToggle.OnToggleChanged.AddListener((bool b) =>
            {
                textFilter.SetMatchCase(b);
            });


            // Kept in a field so DrawTextFilterValues can clear and refill it.
            textFilterValuesScrollView = window.Add<InspectScrollView>();
            DrawTextFilterValues();
        }
    }

    private void DrawTextFilterValues()
    {
        textFilterValuesScrollView.Clear();
        // The list is hidden while there are no values.
        textFilterValuesScrollView.gameObject.SetActive(textFilter.Values.Count > 0);
        for (int i = 0; i < textFilter.Values.Count; i++)
        {
            InspectHorizontalLayout horizontalLayout = textFilterValuesScrollView.Add<InspectHorizontalLayout>();
            InspectButton removeButton = horizontalLayout.Add<InspectButton>();
            removeButton.Color = Color.red;
            removeButton.HighlightColor = new Color(1, 0.42f, 0.42f);
            removeButton.Width = 40;
            removeButton.LayoutElement.minWidth = 40f;
            // Copying i gives each remove button its own index; capturing the shared loop variable
            // would make every closure see its final value.
            int index = i;
            removeButton.Set("X", () =>
            {
                textFilter.Values.RemoveAt(index);
                Refresh();
            });
            InspectLabel labelText = horizontalLayout.Add<InspectLabel>();
            labelText.Set(textFilter.Values[i]);
            labelText.LayoutElement.flexibleWidth = 1;
        }
    }

    private void UseEqualsToggleChanged(bool useEquals)
    {
        // Turning 'all' on clears 'any' in both the toggle and the filter, so at most one mode is
        // active.
        if (useEquals && useContainsToggle.IsOn)
        {
            useContainsToggle.IsOn = false;
            textFilter.IfAny = false;
        }

        // IfAll follows the toggle, so unchecking clears the flag.
        textFilter.IfAll = useEquals;
        Refresh();
    }

    private void OnUseContainsToggleChanged(bool newContainsToggle)
    {
        // Mirror of UseEqualsToggleChanged: turning 'any' on clears 'all'.
        if (newContainsToggle && useEqualstToggle.IsOn)
        {
            useEqualstToggle.IsOn = false;
            textFilter.IfAll = false;
        }

        // IfAny follows the toggle.
        textFilter.IfAny = newContainsToggle;
        Refresh();
    }
}
