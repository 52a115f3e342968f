/*
 * Window for moving an item to another group. Start requests all groups from the data server and
 * creates a GroupsView for each one except the selected group. Picking a view calls
 * UpdateSceneGroup, which sends the change and updates PresentListController on success. It shows
 * a popup with the outcome and closes the window either way. ChangeGroupSceneId and
 * selectedSceneGroupId must be set before these run.
 */
using System.Collections.Generic;
using DataServer;
using Single;
using UnityEngine;
using UnityEngine.UI;

public class GroupWindow : MonoBehaviour
{
    public Transform ListContainer;

    public GroupsView GroupsViewPrefab;
    public GameObject PleaseWait;
    /// <summary>
    /// Id sent as the item to move, both to the server and to PresentListController.
    /// </summary>
    public int ChangeGroupSceneId;
    /// <summary>
    /// Group left out of the list, so the current group is not offered as a target.
    /// </summary>
    public int selectedSceneGroupId;

    private void Start()
    {
        GetAllGroups();
    }

    public void UpdateSceneGroup(int groupPresentid)
    {
        DataServer_ChangePresentGroup changePresentGroup =
            new DataServer_ChangePresentGroup(ChangeGroupSceneId, groupPresentid);
        changePresentGroup.Send(groupPresentResponse =>
        {
            // The local list changes only after the server confirms.
            SingletonBase<PresentListController>.Instance.ChangePresentGroup(ChangeGroupSceneId, groupPresentid);
            Altevel.MetropolisConnect.Popup.Popup.Pop(STR.UpdateTag,Altevel.MetropolisConnect.Popup.Popup.SuccessColor,3);
            Destroy(gameObject);
            // GroupsView turns PleaseWait on before the request; both callbacks turn it off.
            PleaseWait.SetActive(false);
        }, error =>
        {
            PleaseWait.SetActive(false);
            Destroy(gameObject);
            Altevel.MetropolisConnect.Popup.Popup.Pop(STR.FailedToUpdateTag,Altevel.MetropolisConnect.Popup.Popup.ErrorColor,3);
            Debug.LogError(error);
        });
    }

    private void GetAllGroups()
    {
        DataServer_GetAllGroupPresents presents = new DataServer_GetAllGroupPresents();
        // A failed fetch is only logged, leaving the list empty.
        presents.Send(groupPresentResponse => { GetGroups(groupPresentResponse.GroupPresents); },
            error => { Debug.LogError(error); });
    }

    public void OnClicked_ButtonClose()
    {
        Destroy(gameObject);
    }

    private void GetGroups(List<GroupPresent> groupPresents)
    {
        foreach (GroupPresent data in groupPresents)
        {
            if (selectedSceneGroupId != data.GroupPresentId)
            {
                GroupsView groupsView = Instantiate(GroupsViewPrefab, ListContainer);
                groupsView.Initialize(data);
            }
        }
    }
}
