namespace LicenseServer
{
    /// <summary>
    /// Sends the local version info (InitConfig.VersionInfo, when one is set) and gets back whether
    /// a newer version exists.
    /// </summary>
    [System.Serializable]
    public class LicenseServer_GetVersionInfo : LicenseServerRequest<VersionInfo>
    {
        public VersionInfo VersionInfo;
        public LicenseServer_GetVersionInfo()
        {
            if (Tools.GetInitConfig().VersionInfo != null)
            {
                VersionInfo = Tools.GetInitConfig().VersionInfo;
            }
            EndPoint = "/api/license/version";
        }
    }
}
