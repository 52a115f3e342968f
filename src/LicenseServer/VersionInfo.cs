namespace LicenseServer
{
    /// <summary>
    /// Sent with the local version and returned with the comparison result and the release notes.
    /// </summary>
    [System.Serializable]
    public class VersionInfo : LicenseServerResponse
    {
        public VersionComparisonResult Result;
        public string NotesTr;
        public string NotesEn;
    }
}
