/*
 * Sends PresentId and the new name, as the Name field, to the rename endpoint; Process appends
 * EndPoint to DataServerAdress when posting.
 */
namespace DataServer
{
    /// <summary>
    /// Renames a stored presentation.
    /// </summary>
    [System.Serializable]
    public class DataServer_RenamePresent : DataServerRequest<PresentRenameResponse>
    {
        public int PresentId;
        public string Name;
        public DataServer_RenamePresent(int presentId, string newName)
        {
            PresentId = presentId;
            Name = newName;
            EndPoint = "/api/present/rename";
        }
    }
}
