/*
 * Shows a dialog with a question and one toggle for each SelectionData. On apply, the callback
 * receives the toggle states as a list of bools. SelectQuestionData carries the question, the
 * selections and both callbacks into Prepare. Enter or Space presses Apply, Escape presses Cancel,
 * and both buttons destroy the dialog after running their callbacks.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class SelectionData
{
    public string Name;
    public bool DefaultValue;

    public SelectionData(string name, bool @default)
    {
        Name = name; DefaultValue = @default;
    }
}

public class SelectQuestionData
{
    public string Question;
    public List<SelectionData> Selections;
    public UnityAction<List<bool>> OnApply;
    public UnityAction OnCancel;
}

public class MessageBoxSelectQuestion : RayBlocker
{
    [SerializeField] private TMP_Text QuestionText;
    [SerializeField] private Button ApplyButton;
    [SerializeField] private Button CancelButton;
    [SerializeField] private InspectToggle TogglePrefab;

    private List<InspectToggle> _createdToggles = new List<InspectToggle>();
    [SerializeField] private Transform ToggleContainer;

    private List<SelectionData> Selections;

    private UnityAction<List<bool>> onApply;
    private UnityAction onCancel;

    /// <summary>
    /// Meant to be called once, because every call adds more button listeners and more toggles.
    /// </summary>
    public void Prepare(SelectQuestionData questionData)
    {
        ApplyButton.onClick.AddListener(OnApply);
        CancelButton.onClick.AddListener(OnCancel);
        CancelButton.onClick.AddListener(Destroy);
        ApplyButton.onClick.AddListener(Destroy);

        onCancel = questionData.OnCancel;
        onApply = questionData.OnApply;
        QuestionText.text = questionData.Question;
        Selections = questionData.Selections;

        // Toggles are created in the same order as Selections, which keeps each result index
        // matched to its selection.
        foreach (var item in Selections)
        {
            var toggle = Instantiate(TogglePrefab, ToggleContainer);
            _createdToggles.Add(toggle);

            toggle.Set(item.Name, item.DefaultValue, null);

            toggle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// For example, with selections [A default true, B default false] left unchanged, the callback
    /// receives [true, false]. Nothing is built when onApply is null.
    /// </summary>
    public void OnApply()
    {
        if (onApply != null)
        {
            List<bool> ListOfScene = new List<bool>();

            foreach (var tog in _createdToggles)
            {
                ListOfScene.Add(tog.IsOn);
            }
            onApply?.Invoke(ListOfScene);
        }
    }

    /// <summary>
    /// With no cancel callback, Cancel only closes the dialog through its Destroy listener.
    /// </summary>
    public void OnCancel()
    {
        if (onCancel != null)
        {
            onCancel?.Invoke();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space))
            ApplyButton.onClick.Invoke();

        if (Input.GetKeyDown(KeyCode.Escape))
            CancelButton.onClick.Invoke();
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }
}
