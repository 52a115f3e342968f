namespace LicenseServer
{
    /// <summary>
    /// A team member's name and organisation, in the licence server's lowercase keys.
    /// </summary>
    [System.Serializable]
    public class LicenseUserInfoResponse : LicenseServerResponse
    {
        public string name;
        public string surname;
        public string corporate;
    }
}
