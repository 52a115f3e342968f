using System.Collections.Generic;

namespace DataServer
{
    /// <summary>
    /// Opens a presentation to the team or closes it. With SharedUsers set, only those team members
    /// see it; an empty list opens it to the whole team.
    /// </summary>
    [System.Serializable]
    public class DataServer_TogglePresentShare : DataServerRequest<DataServerResponse>
    {
        public int PresentId;
        public bool IsShared;
        public List<int> SharedUsers;
        public DataServer_TogglePresentShare(int presentId, bool isShared)
        {
            PresentId = presentId;
            IsShared = isShared;
            EndPoint = "/api/present/share";
        }
    }
}
