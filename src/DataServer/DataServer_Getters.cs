/*
 * Request types, each storing its arguments in public fields and setting EndPoint to its API path
 * in the constructor; the generic argument of DataServerRequest names the expected response, e.g.
 * DataServer_GetPresentInfo pairs with PresentInfoResponse.
 */
namespace DataServer
{
    [System.Serializable]
    public class DataServer_GetPresentInfo : DataServerRequest<PresentInfoResponse>
    {
        /// <summary>
        /// Starts at 0, but the only constructor always overwrites it.
        /// </summary>
        public int PresentId = 0;
        public DataServer_GetPresentInfo(int presentId)
        {
            PresentId = presentId;
            EndPoint = "/api/present/info";
        }
    }

    [System.Serializable]
    public class DataServer_GetNewScene : DataServerRequest<NewSceneResponse>
    {
        /// <summary>
        /// Name of the new scene; the paired NewSceneResponse carries an Id.
        /// </summary>
        public string Name;
        public DataServer_GetNewScene(string name)
        {
            Name = name;
            EndPoint = "/api/scene/new";
        }
    }

    [System.Serializable]
    public class DataServer_AddMediaBox : DataServerRequest<MediaBoxDataAddResponse>
    {
        public MediaBoxDataWeb MediaBoxData;
        public DataServer_AddMediaBox(MediaBoxDataWeb mediaBoxWebData)
        {
            MediaBoxData = mediaBoxWebData;
            EndPoint = "/api/mediabox/add";
        }
    }

    [System.Serializable]
    public class DataServer_AddPresent : DataServerRequest<PresentUpdateResponse>
    {
        public PresentDataWeb Present;
        public DataServer_AddPresent(PresentDataWeb presentWeb)
        {
            Present = presentWeb;
            EndPoint = "/api/present/add";
        }
    }
}
