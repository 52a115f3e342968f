/*
 * Runs the settings screen. At start it creates a menu button for each configured
 * SettingsBehaviour and activates the first one. Selecting a behaviour exits the previous one,
 * sets the title, gives the behaviour a reference to this component, and calls OnAwake then
 * OnStart. Link-style behaviours only run OnMenuClick and do not become active, so the click
 * handler switches their toggle off and turns the last selected item's toggle back on.
 */
using System.Collections.Generic;
using LicenseServer;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Altevel.MetropolisConnect;
using Altevel.MetropolisConnect.UnityEvents;

public class Settings : MonoBehaviour
{
    [Header("Menu Buttons")] [SerializeField]
    private SettingsMenuItem MenuItemPrefab;

    public TextMeshProUGUI TitleText;
    [SerializeField] private Transform MenuItemContent;

    /// <summary>
    /// Found by tag on first access and cached; if no object has that tag, reading transform from
    /// the null result throws.
    /// </summary>
    public Transform BehaviourContent
    {
        get
        {
            if (behaviourContent == null)
            {
                behaviourContent = GameObject.FindWithTag("SettingsVerticalLayoutGroup").transform;
            }

            return behaviourContent;
        }
    }

    private Transform behaviourContent;
    

    [SerializeField] private List<SettingsBehaviour> Items = new List<SettingsBehaviour>();

    [Header("Setting Elements")] public List<SettingInput> SettingInputs = new List<SettingInput>();

    private SettingsBehaviour _activeBehaviour;
    /// <summary>
    /// Menu item whose toggle is switched back on when a click does not change the active
    /// behaviour.
    /// </summary>
    public SettingsMenuItem _lastClickedMenuItem;

    void Start()
    {
        CreateBehaviourButtons();
    }

    void CreateBehaviourButtons()
    {
        int i = 0;
        foreach (SettingsBehaviour item in Items)
        {
            // The first item is activated before its button exists, and that button is created
            // already toggled on.
            if (i == 0)
                SetBehaviour(item);

            var thisBehaviour = item;
            // Declared before it is assigned so the click lambda can refer to the item it is
            // attached to.
            SettingsMenuItem menuItem = null;
            menuItem = Instantiate(MenuItemPrefab, MenuItemContent)
                .Set(item.GetButtonTitle(), item.GetIcon(), i == 0)
                .OnClick(() =>
                {
                    if (!SetBehaviour(thisBehaviour))
                    {
                        menuItem?.SetToggle(false);
                        _lastClickedMenuItem?.SetToggle(true);
                    }
                    else
                    {
                        _lastClickedMenuItem = menuItem;
                    }
                });

            if (i == 0)
                _lastClickedMenuItem = menuItem;

            i++;
        }
    }

    public bool SetBehaviour(SettingsBehaviour behaviour)
    {
        // Re-selecting the active behaviour returns false, so the click handler restores the
        // toggles without running OnStart again.
        if (behaviour == _activeBehaviour)
            return false;

        if (behaviour.IsLinkButton)
        {
            behaviour.OnMenuClick();
            return false;
        }

        if (_activeBehaviour != null)
            _activeBehaviour.OnExit();


        _activeBehaviour = behaviour;
        TitleText.text = _activeBehaviour.GetTitle();
        // Assigned before OnAwake and OnStart so behaviours can start coroutines on this
        // component, as AccountSettings does.
        _activeBehaviour.Settings = this;
        _activeBehaviour.OnAwake();
        _activeBehaviour.OnStart();

        return true;
    }

    public void Close_EventHandler()
    {
        // PlayerPrefs are written to disk before the active page's OnExit and before the settings
        // close.
        PlayerPrefs.Save();

        if (_activeBehaviour != null)
            _activeBehaviour.OnExit();

        Tools.CloseSettings();
    }
}
