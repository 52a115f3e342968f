using LicenseServer;

namespace MetropolisConnectCommunicationTest.Assets.Scripts.Entities
{
    /// <summary>
    /// What the licence login leaves for the rest of the program. Until a login succeeds,
    /// LicenseLoginData is an empty reply (user 0, no session).
    /// </summary>
    public static class ApplicationContainer
    {
        public static LoginResponse LicenseLoginData { get; set; } = new LoginResponse();

        /// <summary>
        /// The shipped application token is not in the source; it stays empty here.
        /// </summary>
        public static string RuneToken { get; } = string.Empty;

        /// <summary>
        /// SHA-512 of RuneToken, set by LoginCanvas.Awake and sent with every data-server request.
        /// </summary>
        public static string ApplicationId { get; set; }
    }
}
