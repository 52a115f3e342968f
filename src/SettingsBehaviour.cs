/*
 * Base asset for a settings page. Subclasses build their UI in OnStart by cloning prototype inputs
 * through Add, which parents each clone under the shared settings content area and records it.
 * OnExit or Refresh later destroys the recorded clones, and Refresh then calls OnStart again to
 * rebuild the page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class SettingsBehaviour : ScriptableObject, ISettingModel
{
    public Sprite Icon;
    [NonSerialized]
    private List<SettingInput> _createdInputs = new List<SettingInput>();
    [NonSerialized]
    public Settings Settings;
    public bool IsLinkButton;

    public abstract void OnStart();

    public virtual void OnAwake()
    {
    }

    private void OnEnable()
    {
        _createdInputs.Clear();
    }

    public virtual void OnExit()
    {
        foreach (SettingInput input in _createdInputs)
        {
            if (input != null && input.gameObject != null)
            {
                Destroy(input.gameObject);
            }
        }

        _createdInputs.Clear();
    }

    public T Add<T>() where T : SettingInput
    {
        // Prototypes are matched by exact runtime type, so a subclass of T in the list does not
        // match.
        SettingInput foundInput = Tools.GetSettings().SettingInputs.FirstOrDefault(t => t.GetType() == typeof(T));
        if (foundInput == null)
        {
            Debug.Log(typeof(T) + " null :" + foundInput);
        }

        T createdInput = (T) Instantiate(foundInput, Tools.GetSettings().BehaviourContent);
        createdInput.name = typeof(T).Name;
        createdInput.gameObject.SetActive(true);
        // Recording the clone here is what lets OnExit and Refresh remove it later; UI made
        // without Add is not tracked.
        _createdInputs.Add(createdInput);
        return createdInput;
    }

    public Transform GetTransform()
    {
        return Tools.GetSettings().BehaviourContent;
    }

    public Sprite GetSprite(string name)
    {
        return Resources.Load<Sprite>("Settings/Textures/" + name);
    }

    public abstract string GetTitle();

    public abstract string GetButtonTitle();


    public virtual void OnMenuClick()
    {

    }

    public virtual Sprite GetIcon()
    {
        return Icon;
    }

    public void Refresh()
    {
        foreach (SettingInput input in _createdInputs)
        {
            Destroy(input.gameObject);
        }

        _createdInputs.Clear();
        OnStart();
    }

    public IN_OnlyButton AddButton(string text, UnityAction action)
    {
        return Add<IN_OnlyButton>().Set(text).OnClick(action);
    }

    public void AddText(string text, Color color)
    {
        Add<IN_OnlyText>().Set(text, color);
    }
}
