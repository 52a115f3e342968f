using System.Collections.Generic;
using System.Linq;
using DataServer;
using LicenseServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Altevel.MetropolisConnect.Popup;

/// <summary>
/// Shares one presentation with chosen team members: a toggle a team user, ticked for those it is
/// shared with. Saving sends the ticked users to the data server and updates the presentation's
/// box.
/// </summary>
public class PresentShareWindow : MonoBehaviour
{
    /// <summary>
    /// The team's users other than the signed-in one, set when the home list loads.
    /// </summary>
    public List<int> TeamUserIds = new List<int>();

    [SerializeField] private Transform UserListContent;
    /// <summary>
    /// A row is a toggle with its label below it.
    /// </summary>
    [SerializeField] private Toggle UserTogglePrefab;
    [SerializeField] private Button SaveButton;

    private PresentBox presentBox;
    private readonly Dictionary<int, Toggle> userToggles = new Dictionary<int, Toggle>();

    public void Initialize(PresentBox box)
    {
        presentBox = box;
        gameObject.SetActive(true);
        SaveButton.interactable = true;

        foreach (Toggle toggle in userToggles.Values)
        {
            Destroy(toggle.gameObject);
        }
        userToggles.Clear();

        List<int> sharedUsers = box.PresentData.SharedUsers ?? new List<int>();
        foreach (int userId in TeamUserIds)
        {
            Toggle toggle = Instantiate(UserTogglePrefab, UserListContent);
            toggle.gameObject.SetActive(true);
            toggle.SetIsOnWithoutNotify(sharedUsers.Contains(userId));
            TMP_Text label = toggle.GetComponentInChildren<TMP_Text>();
            label.text = userId.ToString();
            userToggles[userId] = toggle;

            // The id shows until the licence server answers with the user's name.
            new LicenseServer_GetUserInfo(userId).Send((LicenseUserInfoResponse response) =>
            {
                if (label != null)
                    label.text = response.name + " " + response.surname;
            }, error => Debug.LogWarning(error));
        }
    }

    public void OnClicked_Save()
    {
        PresentData present = presentBox.PresentData;
        List<int> sharedUsers = userToggles.Where(pair => pair.Value.isOn).Select(pair => pair.Key).ToList();

        SaveButton.interactable = false;
        // The whole-team flag stays off: only the listed users see the presentation.
        new DataServer_TogglePresentShare(present.Id, false) { SharedUsers = sharedUsers }.Send(response =>
        {
            present.SharedUsers = sharedUsers;
            present.IsShared = false;
            present.Save(false);
            presentBox.OnShareChanged();
            Popup.Pop(sharedUsers.Count > 0 ? STR.PresentationSetToShare : STR.PresentationSetToPrivate, 3);
            gameObject.SetActive(false);
        }, error =>
        {
            SaveButton.interactable = true;
            Popup.Pop(error, Popup.ErrorColor, 3);
        });
    }

    public void OnClicked_Close()
    {
        gameObject.SetActive(false);
    }
}
