namespace LicenseServer
{
    /// <summary>
    /// Asks for a team member's name and organisation.
    /// </summary>
    [System.Serializable]
    public class LicenseServer_GetUserInfo : LicenseServerRequest<LicenseUserInfoResponse>
    {
        public int UserId;
        public LicenseServer_GetUserInfo(int userId)
        {
            UserId = userId;
            EndPoint = "/api/license/userinfo";
        }
    }
}
