/// <summary>
/// Result of the IAS web service's login call, as the wsdl tool generates it; nothing reads its result.
/// </summary>
public class loginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
    public loginCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
    }
}
