/*
 * One entry in GroupWindow's list. Initialize shows the group name, or the main page label with
 * the entry moved to the top for the main group. A click asks the window to move the item to this
 * group.
 */
using DataServer;
using Single;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class GroupsView : MonoBehaviour
{
    public TextMeshProUGUI NameText;
    private int groupid;
    /// <summary>
    /// Initialize does not set this, so clicks work only if the serialized reference is assigned.
    /// </summary>
    public GroupWindow groupWindow;
    public GroupsView Initialize(GroupPresent groupPresents)
    {
        gameObject.SetActive(true);
        if (groupPresents.IsMainGroup)
        {
            NameText.text = STR.MainPage;
            transform.SetAsFirstSibling();
        }
        else
        {
            NameText.text = groupPresents.GroupName;
        }

        groupid = groupPresents.GroupPresentId;
        return this;
    }

    public void OnClicked_SelectedGroup()
    {
        groupWindow.PleaseWait.SetActive(true);
         groupWindow.UpdateSceneGroup(groupid);
    }
}
