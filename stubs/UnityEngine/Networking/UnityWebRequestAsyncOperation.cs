// Stand-in for the Unity engine's UnityWebRequestAsyncOperation: what SendWebRequest returns; it is
// done when the request's response is in.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }

        public override bool isDone => webRequest.isDone;
    }
}
