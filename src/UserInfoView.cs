using DataServer;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Altevel.MetropolisConnect.Popup;

/// <summary>
/// Shows the signed-in user and signs in or out. ActiveUser is the signed-in user, or a nameless
/// guest while nobody is signed in.
/// </summary>
public class UserInfoView : SingletonBase<UserInfoView>
{
    public static UserInfo ActiveUser = new UserInfo { Name = string.Empty, Foundation = string.Empty };

    [SerializeField] private TMP_Text UserNameText;
    [SerializeField] private TMP_Text FoundationText;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (!FileWizard.IsLoggedIn)
        {
            ActiveUser = new UserInfo { Name = string.Empty, Foundation = string.Empty };
            UserNameText.text = STR.GuestAccount;
            FoundationText.text = STR.NotSignedIn;
            return;
        }

        new LicenseServer_GetUserInfo(ApplicationContainer.LicenseLoginData.user_id).Send((LicenseUserInfoResponse response) =>
        {
            ActiveUser = new UserInfo { Name = response.name + " " + response.surname, Foundation = response.corporate };
            UserNameText.text = ActiveUser.Name;
            FoundationText.text = ActiveUser.Foundation;
        },
        (string error) =>
        {
            Debug.LogWarning(error);
            FoundationText.text = STR.Offline;
        });
    }

    /// <summary>
    /// Opens the login scene with its fields shown.
    /// </summary>
    public void UserWantsToLogIn()
    {
        LoginController.AskForLogin = true;
        SceneManager.LoadScene(STR.SceneLogin);
    }

    /// <summary>
    /// After confirmation the session is dropped and the login scene opens.
    /// </summary>
    public void UserWantsToLogOut()
    {
        Tools.ConfirmPromptV1(STR.AskUserIfWantsToQuitUser, () =>
        {
            FileWizard.IsLoggedIn = false;
            ApplicationContainer.LicenseLoginData = new LoginResponse();
            ActiveUser = new UserInfo { Name = string.Empty, Foundation = string.Empty };
            Popup.Pop(STR.UserQuitSuccess, 3);
            UserWantsToLogIn();
        });
    }
}
