/// <summary>
/// Result of the IAS web service's listIASServices call, as the wsdl tool generates it; nothing reads its result.
/// </summary>
public class listIASServicesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
    public listIASServicesCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
    }
}
