/*
 * Polls the data server's connection test endpoint every five seconds on a coroutine run by the
 * singleton instance, and keeps a static flag for whether the last probe got any response.
 * Listeners hear about it through EventManager only when that flag flips. The flag starts as true,
 * so the first failed probe raises the event and a first success does not.
 */
using System.Collections;
using DataServer;

public class ConnectionStatus : Single.PrivateSingletonBase<ConnectionStatus>
{
    public static bool DataServerConnection = true;

    public static void BeginDataServerConnectionTests()
    {
        // Each call starts another independent polling loop on the instance.
        Instance.StartCoroutine(Instance.CheckDataServerConnection(5));
    }

    private IEnumerator CheckDataServerConnection(float refreshInSeconds)
    {
        while (true)
        {
            var request = UnityEngine.Networking.UnityWebRequest.Get(DataServerController.DataServerAdress + "/api/connection/test");
            // The timeout is in seconds, so a hanging probe is cut off after two seconds and then
            // reads as disconnected.
            request.timeout = 2;
            yield return request.SendWebRequest();
            // responseCode stays 0 when no HTTP response arrived, so any status counts as
            // connected, even an error status such as 500.
            bool connectionSuccessfull = request.responseCode != 0;

            if(DataServerConnection != connectionSuccessfull)
            {
                DataServerConnection = connectionSuccessfull;
                EventManager.OnDataServerConnectionChanged?.Invoke(DataServerConnection);
            }
            yield return new UnityEngine.WaitForSeconds(refreshInSeconds);
        }
    }
}
