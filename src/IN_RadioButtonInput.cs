/*
 * Builds a row of LeanToggle buttons from a prefab under a content transform, along with a title
 * and a description. Each added toggle reports its position to the listeners registered through
 * OnSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections.Generic;
using Lean.Gui;
using Altevel.MetropolisConnect.UnityEvents;
using Newtonsoft.Json;

public class IN_RadioButtonInput : SettingInput
{
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI descriptionText;
    public LeanToggle TogglePrefab;
    public Transform ToggleContent;

    private List<LeanToggle> toggles = new List<LeanToggle>();
    private IntUnityEvent onSelect = new IntUnityEvent();

    public IN_RadioButtonInput Set(string title, string description)
    {
        titleText.text = title;
        descriptionText.text = description;

        return this;
    }

    public void OnSelect(UnityAction<int> action)
    {
        onSelect.AddListener(action);
    }

    public IN_RadioButtonInput AddTogle(string text)
    {
        var newToggle = Instantiate(TogglePrefab, ToggleContent);
        toggles.Add(newToggle);

        newToggle.gameObject.SetActive(true);

        
        // The prefab's first child must carry the label text component.
        newToggle.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = text;
        // Captured per toggle, so the first toggle added reports 0, the second 1, and so on, which
        // matches the toggles index used by Select.
        int val = toggles.Count - 1;
        
        newToggle.GetComponent<Button>().onClick.AddListener(()=> { onSelect?.Invoke(val); });

        return this;
    }

    public IN_RadioButtonInput Select(int index)
    {
        // Turns the toggle on without going through the Button click, so onSelect listeners are
        // not called; an index outside the list throws.
        toggles[index].TurnOn();
        return this;
    }
}
