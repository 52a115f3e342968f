namespace LicenseServer
{
    /// <summary>
    /// Succeeds when the licence server answers.
    /// </summary>
    [System.Serializable]
    public class LicenseServer_ConnectionTest : LicenseServerRequest<LicenseServerResponse>
    {
        public LicenseServer_ConnectionTest()
        {
            EndPoint = "/api/license/test";
        }
    }
}
