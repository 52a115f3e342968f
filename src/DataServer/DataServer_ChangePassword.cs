namespace DataServer
{
    /// <summary>
    /// An empty Error.Message in the reply means the password was changed.
    /// </summary>
    [System.Serializable]
    public class DataServer_ChangePassword : DataServerRequest<ChangePasswordResponse>
    {
        public string OldPassword;
        public string NewPassword;
        public DataServer_ChangePassword(string oldPassword, string newPassword)
        {
            OldPassword = oldPassword;
            NewPassword = newPassword;
            EndPoint = "/api/user/changepassword";
        }
    }
}
