namespace DataServer
{
    /// <summary>
    /// Base of every data-server reply. Error is never null, so a reply without an error still reads
    /// Number 0 and an empty Message.
    /// </summary>
    [System.Serializable]
    public class DataServerResponse
    {
        public XError Error = new XError();
    }
}
