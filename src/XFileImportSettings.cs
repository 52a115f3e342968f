/// <summary>
/// Pairs a path string with a NotExistOnServer flag that starts as true.
/// </summary>
public class XFileImportSettings
{
    public string OriginalPath;
    public bool NotExistOnServer = true;
}
