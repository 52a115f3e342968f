/*
 * Sends PresentId and GroupPresentId, with the user ids that DataServerRequest.Process fills in,
 * to the change-group endpoint and reads the reply as a GroupPresentListResponse.
 */
namespace DataServer
{
    /// <summary>
    /// Moves a presentation into another group.
    /// </summary>
    [System.Serializable]
    public class DataServer_ChangePresentGroup : DataServerRequest<GroupPresentListResponse>
    {
        public int PresentId;
        public int GroupPresentId;
        public DataServer_ChangePresentGroup(int presentId, int groupPresentId)
        {
            PresentId = presentId;
            GroupPresentId = groupPresentId;
            EndPoint = "/api/present/changegroup";
        }
    }
}
