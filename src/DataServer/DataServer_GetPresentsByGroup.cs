/*
 * Posts GroupPresentId, with the user ids Process fills in, to the group-presents endpoint; the
 * reply arrives as a GroupPresentListResponse.
 */
namespace DataServer
{
    /// <summary>
    /// Lists the presentations of one group.
    /// </summary>
    [System.Serializable]
    public class DataServer_GetPresentsByGroup : DataServerRequest<GroupPresentListResponse>
    {
        public int GroupPresentId;
        public DataServer_GetPresentsByGroup(int groupPresentId)
        {
            GroupPresentId = groupPresentId;
            EndPoint = "/api/grouppresent/presents";
        }
    }
}
