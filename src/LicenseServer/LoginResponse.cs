namespace LicenseServer
{
    /// <summary>
    /// The licence login reply. The snake_case names are the licence server's keys; an unset Result
    /// reads as Success, so a server must always send it.
    /// </summary>
    [System.Serializable]
    public class LoginResponse : LicenseServerResponse
    {
        public LoginResult Result;
        public int TeamID;
        public string DataServer;
        public string DataServerLocal;
        public int user_id;
        public string session_token;
        public string user_token;
        public string expiration_date;
    }
}
