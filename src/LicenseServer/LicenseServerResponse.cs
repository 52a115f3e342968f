namespace LicenseServer
{
    /// <summary>
    /// Base of the licence server's replies.
    /// </summary>
    [System.Serializable]
    public class LicenseServerResponse
    {
    }
}
