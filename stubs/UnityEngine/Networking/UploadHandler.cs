// Stand-in for the Unity engine's UploadHandler and UploadHandlerRaw: the request body and its
// content type.
namespace UnityEngine.Networking
{
    public class UploadHandler : System.IDisposable
    {
        internal byte[] body;

        public byte[] data => body;
        public string contentType { get; set; }

        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            body = data;
        }
    }
}
