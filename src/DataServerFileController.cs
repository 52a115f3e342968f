/*
 * Sends file records to a data server as forms and reports the outcome through a response holder.
 * Upload and update each build a form from the session credentials in ApplicationContainer and the
 * file's fields, and post it with MetropolisHttpRequest.Post. A completed reply with a nonzero
 * error number is then turned into FAILED. Both are coroutines, so they must be run with
 * StartCoroutine and the holder read only after they end.
 */
using System.Collections;
using Encryption;
using MetropolisConnect.WebService.Unity.Entities;
using MetropolisConnect.WebService.Unity.Utilities;
using UnityEngine;
using UnityEngine.Networking;

public static class Encyription {
    private static SecurityController securityController = new SecurityController();

    /// <summary>
    /// Hashes the bytes of str under Encoding.Default and returns the 64-byte digest as 128
    /// lowercase hex characters, two per byte (0x0A becomes "0a"). The result therefore depends on
    /// that encoding rather than on a fixed one.
    /// </summary>
    public static string GetSHA512(string str) {
        var mySHA512 = new System.Security.Cryptography.SHA512Managed();
        byte[] data = System.Text.Encoding.Default.GetBytes(str);
        byte[] result = mySHA512.ComputeHash(data);
        string hashVal = "";
        for (int i = 0; i < result.Length; i++) {
            hashVal += result[i].ToString("x2");
        }
        return hashVal;
    }
    /// <summary>
    /// Decrypts ApplicationContainer.RuneToken through the shared SecurityController, using the
    /// builder's contents as the key, then clears the builder before returning the decrypted text.
    /// </summary>
    public static string GetRune() {
        var builder = new System.Text.StringBuilder();
        builder.Append("RUNE_KEY_PLACEHOLDER");

        string token = securityController.Decrypt(MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.RuneToken, builder.ToString());
        builder.Clear();
        return token;
    }
}

[System.Serializable]
public class UploadFileResponse : DataServer.DataServerResponse {
    public int Id;
}

public class DataServerFileController : MonoBehaviour {
    public static DataServerFileController Instance;
    /// <summary>
    /// Each Awake overwrites the static Instance, so the controller woken most recently wins;
    /// DontDestroyOnLoad keeps it alive across scene loads.
    /// </summary>
    private void Awake() {
        Instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Uploads a new file. A null Name or Description is sent as an empty string, and null data or
    /// preview bytes as an empty byte array, so every field but OriginalPath is present.
    /// </summary>
    public IEnumerator UploadFileCoroutine(XFile xFile, DataHolder<UploadFileResponse> responseHolder)
        {

        WWWForm request = new WWWForm();
        request.AddField("UserId", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.user_id);
        request.AddField("SessionToken", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.session_token);
        request.AddField("ApplicationId", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.ApplicationId);
        request.AddField("UserToken", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.user_token);
        request.AddField("Format", (int)xFile.Format);
        request.AddField("Name", xFile.Name != null ? xFile.Name : string.Empty);
        request.AddField("Description", xFile.Description != null ? xFile.Description : string.Empty);
        request.AddField("BackgroundValue", xFile.BackgroundValue);
        request.AddBinaryData("Data", xFile.DataBytes != null ? xFile.DataBytes : new byte[0]);
        request.AddBinaryData("PreviewData", xFile.PreviewBytes != null ? xFile.PreviewBytes : new byte[0]);

        if (xFile.OriginalPath.HasValue()) {
            request.AddField("OriginalPath", xFile.OriginalPath);
        }

        // Yields until the POST finishes; Post fills the holder's Status and Data, which the
        // checks below read.
        yield return MetropolisHttpRequest.Post<UploadFileResponse>(
            DataServer.DataServerController.DataServerAdress + @"/api/file/upload", "",
            ContentTypes.WWWForm, null, request, responseHolder);

        if (responseHolder.Status == OperationStatus.COMPLETED)
        {
            // A completed transfer can still carry a server error, so a nonzero Error.Number
            // downgrades the status to FAILED.
            if (responseHolder.Data.Error.Number != 0)
            {
                responseHolder.Status = OperationStatus.FAILED;
                Debug.LogWarning("Upload Failed: " + responseHolder.Data.Error.Message);
            }
            else
            {
                // On success the server's Id is written back onto xFile, which the update call
                // later sends as its Id field.
                xFile.Id = responseHolder.Data.Id;
                Debug.Log("Upload Completed: " + xFile.CacheId + "=>(" + responseHolder.Data.Id + ")." + xFile.Format);
            }
        }
        else
        {
            Debug.LogError("Upload Failed: " + this.name + " (" + xFile.Format + ")");
        }
    }
    /// <summary>
    /// Updates an existing file by xFile.Id. Credentials, Id and Format are always sent, the
    /// descriptive fields only when UpdateRequired is set, and the data and preview bytes only for
    /// txt files.
    /// </summary>
    public IEnumerator UpdateFileCoroutine(XFile xFile, DataHolder<DataServer.DataServerResponse> responseHolder)
    {
        WWWForm request = new WWWForm();
        request.AddField("UserId", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.user_id);
        request.AddField("SessionToken", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.session_token);
        request.AddField("ApplicationId", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.ApplicationId);
        request.AddField("UserToken", MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.user_token);
        request.AddField("Id", xFile.Id);
        request.AddField("Format", (int)xFile.Format);

        if (xFile.UpdateRequired)
        {
            request.AddField("Name", xFile.Name != null ? xFile.Name : string.Empty);
            request.AddField("Description", xFile.Description != null ? xFile.Description : string.Empty);
            request.AddField("BackgroundValue", xFile.BackgroundValue);
            if (xFile.Format == FileFormat.txt)
            {
                request.AddBinaryData("Data", xFile.DataBytes != null ? xFile.DataBytes : new byte[0]);
                request.AddBinaryData("PreviewData", xFile.PreviewBytes != null ? xFile.PreviewBytes : new byte[0]);
            }
        }
        else
        {
            // Without UpdateRequired the request is still posted, carrying only credentials, Id
            // and Format.
            Debug.LogWarning("No update required for file: " + xFile.Id + "." + xFile.Format);
        }
        yield return MetropolisHttpRequest.Post<DataServer.DataServerResponse>(
            DataServer.DataServerController.DataServerAdress + @"/api/file/update", "",
            ContentTypes.WWWForm, null, request, responseHolder);

        if (responseHolder.Status == OperationStatus.COMPLETED)
        {
            if (responseHolder.Data.Error.Number != 0)
            {
                responseHolder.Status = OperationStatus.FAILED;
                Debug.LogError("Update Failed: " + responseHolder.Data.Error.Message);
            }
        }
        else if (responseHolder.Data != null && responseHolder.Data.Error.Number == 3003)
        {
            // Error 3003 is checked only when Post did not report COMPLETED; a completed reply
            // with 3003 takes the branch above and becomes FAILED. Here the status becomes
            // INVALID_SESSION, and the application quits from the warning message's callback.
            responseHolder.Status = OperationStatus.INVALID_SESSION;
            Tools.WarningMessage(STR.InvalidSession, () =>
            {
                Application.Quit();
            });
        }
        else
        {
            Debug.LogError("Update Failed: " + this.name + " (" + xFile.Format + ")");
        }
    }
}
