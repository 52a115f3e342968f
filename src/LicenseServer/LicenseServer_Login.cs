namespace LicenseServer
{
    /// <summary>
    /// Signs in with e-mail and password; the reply's Result says whether a licence is granted.
    /// </summary>
    [System.Serializable]
    public class LicenseServer_Login : LicenseServerRequest<LoginResponse>
    {
        public string Email;
        public string Password;
        public LicenseServer_Login(string email, string password)
        {
            Email = email;
            Password = password;
            EndPoint = "/api/license/login";
        }
    }
}
