/*
 * Response types for presentation, scene and media box calls to the data server. Each extends
 * DataServerResponse, and several answer request classes: PresentInfoResponse for
 * DataServer_GetPresentInfo, NewSceneResponse for DataServer_GetNewScene, MediaBoxDataAddResponse
 * for DataServer_AddMediaBox and PresentUpdateResponse for DataServer_AddPresent.
 */
using System.Collections.Generic;

namespace DataServer
{
    /// <summary>
    /// Although it derives from DataServerResponse, it serves here as the nested Scene payload of
    /// SceneUpdateResponse, carrying the scene's medias and extra data.
    /// </summary>
    [System.Serializable]
    public class SceneUpdateResponseData : DataServerResponse
    {
        public List<MediaBoxDataWeb> Medias;
        public string ExtraData;
    }

    [System.Serializable]
    public class SceneUpdateResponse : DataServerResponse
    {
        public SceneUpdateResponseData Scene;
    }

    [System.Serializable]
    public class SceneGetResponse : DataServerResponse
    {
        public SceneDataWeb Scene;
    }

    [System.Serializable]
    public class SceneGetListResponse : DataServerResponse
    {
        public List<SceneDataWeb> Scenes;
    }

    /// <summary>
    /// The rename responses add no fields, so callers read only the base response.
    /// </summary>
    [System.Serializable]
    public class PresentRenameResponse : DataServerResponse
    {
    }

    [System.Serializable]
    public class SceneRenameResponse : DataServerResponse
    {
    }

    [System.Serializable]
    public class PresentUpdateResponse : DataServerResponse
    {
        public PresentInfoWeb PresentInfo;
    }

    [System.Serializable]
    public class PresentGetResponse : DataServerResponse
    {
        public PresentDataWeb Present;
    }

    [System.Serializable]
    public class PresentInfoResponse : DataServerResponse
    {
        public PresentInfoWeb PresentInfo;
    }

    [System.Serializable]
    public class NewSceneResponse : DataServerResponse
    {
        public int Id;
    }

    [System.Serializable]
    public class GetUploadFileSizeResponse : DataServerResponse
    {
        public long MaxUploadSize;
        public long MaxRequestLength;
    }

    [System.Serializable]
    public class MediaBoxDataAddResponse : DataServerResponse
    {
        public MediaBoxDataWeb MediaBoxData;
    }

    [System.Serializable]
    public class PresentsInfoListResponse : DataServerResponse
    {
        /// <summary>
        /// UserPresentsInfo and SubUserPresentsInfo are separate lists of the same PresentInfoWeb
        /// type.
        /// </summary>
        public List<PresentInfoWeb> UserPresentsInfo;
        public List<PresentInfoWeb> SubUserPresentsInfo;
    }

    [System.Serializable]
    public class GroupPresentListResponse : DataServerResponse
    {
        /// <summary>
        /// PresentInfoWeb and GroupPresent both carry a GroupPresentId field, so entries in these
        /// lists can be matched on it.
        /// </summary>
        public List<GroupPresent> GroupPresents;
        public List<PresentInfoWeb> Presents;
        public List<PresentInfoWeb> SubPresents;
    }

    [System.Serializable]
    public class TeamUsersResponse : DataServerResponse
    {
        public List<int> UserList;
    }
}
