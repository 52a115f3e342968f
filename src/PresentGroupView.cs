using System;
using System.Collections.Generic;
using System.Linq;
using DataServer;
using TMPro;
using UnityEngine;
using Altevel.MetropolisConnect.Popup;

/// <summary>
/// A presentation group row of the home list: its name and date, a container of its presentation
/// boxes that expands and collapses, and rename and delete buttons for groups other than the main
/// one.
/// </summary>
public class PresentGroupView : MonoBehaviour
{
    public int groupId;
    public Transform RecentTransform;
    public TMP_Text TmpGroupName;
    public DateTime Created_dateTime;
    /// <summary>
    /// True while the group is expanded.
    /// </summary>
    public bool IsClicked;
    /// <summary>
    /// True while the group's presentations still have to be fetched on the next expand.
    /// </summary>
    public bool IsChanged;
    public GameObject ButtonDeleteGroup;
    public GameObject ButtonEditGroup;

    [SerializeField] private TMP_Text DateText;

    public void Initialize(string groupName, long modifiedLong)
    {
        TmpGroupName.text = groupName;
        // ModifiedLong is a UTC file time; a negative one would throw.
        Created_dateTime = DateTime.FromFileTimeUtc(Math.Max(0, modifiedLong));
        DateText.text = Created_dateTime.ToLocalTime().ToString("dd.MM.yyyy");
    }

    public void OnClicked_Expand()
    {
        IsClicked = !IsClicked;
        RecentTransform.gameObject.SetActive(IsClicked);

        if (IsClicked && IsChanged)
        {
            IsChanged = false;
            SingletonBase<PresentListController>.Instance.GetPresentGroup(groupId);
        }
    }

    public void OnClicked_EditGroup()
    {
        List<string> otherNames = SingletonBase<PresentListController>.Instance.presentGroupViews
            .Where(g => g != this).Select(g => g.TmpGroupName.text).ToList();

        Tools.ShortTextPrompt(STR.EnterNewPresentGroupName, TmpGroupName.text, STR.PresentGroupNameExists, otherNames, newName =>
        {
            new DataServer_RenameGroupPresent(groupId, newName).Send(response =>
            {
                GroupPresent groupPresent = response.GroupPresents.FirstOrDefault() ?? new GroupPresent { GroupPresentId = groupId, GroupName = newName };
                SingletonBase<PresentListController>.Instance.UpdatePresentGroupName(groupPresent);
                Popup.Pop(STR.UpdateTag, Popup.SuccessColor, 3);
            }, error =>
            {
                Debug.LogError(error);
                Popup.Pop(STR.FailedToUpdateTag, Popup.ErrorColor, 3);
            });
        }, () => { });
    }

    /// <summary>
    /// The server moves the group's presentations to the main group; the list does the same.
    /// </summary>
    public void OnClicked_DeleteGroup()
    {
        Tools.ConfirmPromptV1(STR.IsDeleteGroup + " " + STR.DoYouConfirm, () =>
        {
            new DataServer_RemoveGroupPresent(groupId).Send(response =>
            {
                SingletonBase<PresentListController>.Instance.DeletePresentGroup(groupId);
                Popup.Pop(STR.DeletedTag, Popup.SuccessColor, 3);
            }, error =>
            {
                Debug.LogError(error);
                Popup.Pop(STR.DeletedErrorTag, Popup.ErrorColor, 3);
            });
        });
    }
}
