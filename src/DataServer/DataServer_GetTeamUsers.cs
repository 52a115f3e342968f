namespace DataServer
{
    /// <summary>
    /// Lists the user ids of the signed-in user's team, the user included.
    /// </summary>
    [System.Serializable]
    public class DataServer_GetTeamUsers : DataServerRequest<TeamUsersResponse>
    {
        public DataServer_GetTeamUsers()
        {
            EndPoint = "/api/team/users";
        }
    }
}
