/*
 * Runs a tab strip inside a container. Each added tab gets a record pairing its TabView with the
 * elements later added through it. Clicking a tab shows only that tab's elements and colours its
 * button cyan, while every other button turns gray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class InspectTabChildInfo
{
    public TabView View;
    public List<InspectElement> Childs;

    public InspectTabChildInfo(TabView tabView, List<InspectElement> childs)
    {
        View = tabView;
        Childs = childs;
    }
}

public class InspectTabLayout : InspectContainer
{
    public Transform TabContent;
    public TabView TabViewReference;
    public List<InspectTabChildInfo> childInfo = new List<InspectTabChildInfo>();

    public TabView AddTab(TabData data)
    {
        TabView tab = Instantiate(TabViewReference, TabContent);
        tab.InspectTabLayout = this;
        tab.SetContext(data);
        
        tab.TabButton.onClick.AddListener(() =>
        {
            ShowTab(data);
        });

        TabView inView = tab;
        // Elements added through the tab are appended to this tab's record. The record is added
        // below before AddTab returns, so Find succeeds for any element added afterward. While
        // only one tab exists, each new element is shown at once and the tab is marked active,
        // because TabView.Add hides it.
        tab.OnElementAdded.AddListener(inspect =>
        {
            childInfo.Find(t => t.View == inView).Childs.Add(inspect);

            if (childInfo.Count == 1)
            {
                tab.TabButton.image.color = Color.cyan;
                inspect.gameObject.SetActive(true);
            }
        });
        
        tab.gameObject.SetActive(true);
        childInfo.Add(new InspectTabChildInfo(tab, new List<InspectElement>()));
        
        return tab;
    }

    public void ShowTab(TabData data)
    {
        foreach (InspectTabChildInfo infos in childInfo)
        {
            // Every button is reset to gray first, and a matching tab is recoloured cyan only
            // inside the element loop, so a tab with no elements stays gray.
            infos.View.TabButton.image.color = Color.gray;
            
            foreach (InspectElement child in infos.Childs)
            {
                // Tabs are matched by TabData reference, not by title.
                if (infos.View.TabData == data)
                {
                    child.gameObject.SetActive(true);
                    infos.View.TabButton.image.color = Color.cyan;
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }
}
