namespace DataServer
{
    /// <summary>
    /// Fetches a scene by id from whichever stored presentation holds it.
    /// </summary>
    [System.Serializable]
    public class DataServer_GetScene : DataServerRequest<SceneGetResponse>
    {
        public int SceneId;
        public DataServer_GetScene(int sceneId)
        {
            SceneId = sceneId;
            EndPoint = "/api/scene/get";
        }
    }
}
