/*
 * Holds the data server's LAN and WAN addresses and picks one at runtime, plus a serializable
 * error record.
 */
namespace DataServer
{
    [System.Serializable]
    public class XError
    {
        public int Number;
        public string Message;
    }

    [System.Serializable]
    public class DataServerConfig
    {
        public string LAN;
        public string WAN;
        /// <summary>
        /// Excluded from serialization, so the address type is chosen at runtime and not saved.
        /// </summary>
        [System.NonSerialized]
        public DataServerAddressType UsedAdressType = DataServerAddressType.None;

        public string GetServer()
        {
            // Only LAN selects the LAN address; None and any other value fall back to WAN.
            return (UsedAdressType == DataServerAddressType.LAN) ? LAN : WAN;
        }
    }
}
