/*
 * Displays one tab's TabData and forwards elements added through it. Each element is hidden on
 * creation and announced via OnElementAdded, so InspectTabLayout can show it only together with
 * its tab.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UnityInspectEvent : UnityEvent<InspectElement>
{
    
}

public class TabView : InspectContext<TabDataView, TabData>
{
    public Button TabButton;

    [SerializeField]
    public TabData TabData;

    public InspectTabLayout InspectTabLayout;
    public UnityInspectEvent OnElementAdded = new UnityInspectEvent();
    
    public override void SetContext(TabData viewData)
    {
        TabData = viewData;
        SetProperty(View.TitleLabel, viewData.Title);
        SetProperty(View.IconImage, viewData.Icon);
    }

    public void OnClickedTab()
    {
        InspectTabLayout.ShowTab(TabData);
    }

    public override T Add<T>()
    {
        T inspect = base.Add<T>();
        inspect.gameObject.SetActive(false);
        
        OnElementAdded?.Invoke(inspect);
        return inspect;
    }
}
