/*
 * Provides the account page of the settings screen. Its menu entry opens the license server's
 * login page in a browser, and its Change Password button builds a three-field inspect window. The
 * two new-password fields tint the confirmation field red or white as either one is edited. The
 * Change button passes all three values to ChangePassword, which checks the match locally and then
 * starts a coroutine on the owning Settings component. The coroutine sends the old and new
 * passwords through a data-server request and reports the result with a warning message.
 */
using System.Collections;
using DataServer;
using LicenseServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Altevel;

[CreateAssetMenu(fileName = "NewAccountSettings", menuName = "Settings/Create/AccountSettings")]
public class AccountSettings : SettingsBehaviour
{
    /// <summary>
    /// Holds the change-password window so the coroutine can close it after the request; it is
    /// replaced each time the button is clicked.
    /// </summary>
    private InspectWindow window;

    public override string GetButtonTitle()
    {
        return STR.Account;
    }

    public override string GetTitle()
    {
        return STR.AccountSettings;
    }

    public override void OnStart()
    {
        AddButton(STR.ChangePassword, OnPasswordChangeClicked);
    }

    /// <summary>
    /// Called by Settings.SetBehaviour when this behaviour is a link button; the URL is the server
    /// address plus a login path and the user-mail parameter.
    /// </summary>
    public override void OnMenuClick()
    {
        Application.OpenURL(
            LicenseServerController.ServerAdress + "/login-user" + LicenseServerController.URL_Parameter_UserMail);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnPasswordChangeClicked()
    {
        window = RuntimeInspectEditor.Instance.DrawWindow(STR.ChangePassword);
        window.transform.localScale = Vector3.one * 1.1f;
        window.LayoutGroup.padding = new RectOffset(5, 5, 5, 5);


        var oldPass = window.Add<InspectInputText>();
        oldPass.Set(STR.YourCurrentPassword, string.Empty);
        oldPass.SetInputContentType(InputField.ContentType.Password);

        var pass1 = window.Add<InspectInputText>();
        pass1.Set(STR.NewPassword, string.Empty);
        pass1.SetInputContentType(InputField.ContentType.Password);


        var pass2 = window.Add<InspectInputText>();
        pass2.Set(STR.ReEnterNewPassword, string.Empty);
        pass2.SetInputContentType(InputField.ContentType.Password);

        // Both fields get listeners so the mismatch tint updates whichever field is edited; only
        // the re-enter field is ever tinted.
        pass2.AddOnValueChangedListener((str)=> { OnPass2ValueChanged(str, pass1, pass2);});
        pass1.AddOnValueChangedListener((str)=> { OnPass1ValueChanged(str, pass2); });
        
        
        window.Add<InspectSpacer>().SetHeight(40);

        var changePassword = window.Add<InspectIconButton>();
        changePassword.Height = 60;
        changePassword.Set(STR.Change, () =>
        {
            ChangePassword(oldPass.Value, pass1.Value, pass2.Value);
        });
    }

    void OnPass1ValueChanged(string str, InspectInputText pass2)
    {
        if (str != pass2.Value)
        {
            pass2.Background.color =Color.red;
        }
        else
        {
            pass2.Background.color = Color.white;
        }
    }
    void OnPass2ValueChanged(string str, InspectInputText pass1,InspectInputText pass2)
    {
        if (str != pass1.Value)
        {
            pass2.Background.color =Color.red;
        }
        else
        {
            pass2.Background.color = Color.white;
        }
    }
    
    public void ChangePassword(string oldPassword, string newPassword, string reNewPassword)
    {
        // The match is checked before the progress indicator or any request starts, so a mismatch
        // only shows a warning.
        if (reNewPassword != newPassword)
        {
            Tools.WarningMessage(STR.PasswordsDoesNotMatch);
            return;
        }
        XProgress.Begin();
        // Settings is the component assigned in Settings.SetBehaviour before OnStart, so it is set
        // by the time this button can be clicked.
        Settings.StartCoroutine(ChangePasswordCoroutine(oldPassword, newPassword));
    }

    public IEnumerator ChangePasswordCoroutine(string oldPass, string newPass)
    {
        var getPreviewRequest = new DataServer_ChangePassword(oldPass, newPass);
        yield return getPreviewRequest.Process();
        // An error object with an empty message counts as success and closes the window; a
        // non-empty message reports failure and leaves the window open.
        if (getPreviewRequest.Response.Error != null)
        {
            if (getPreviewRequest.Response.Error.Message.IsNullOrEmpty())
            {
                Tools.WarningMessage(STR.PasswordChangeSuccess);
                window.Exit();
            }

            else
            {
                Tools.WarningMessage(STR.PasswordChangeFailed);
            }

            XProgress.End();
        }
    }
}
