/// <summary>
/// Result of the IAS web service's callIASService call, as the wsdl tool generates it; nothing reads its result.
/// </summary>
public class callIASServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
    public callIASServiceCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
    }
}
