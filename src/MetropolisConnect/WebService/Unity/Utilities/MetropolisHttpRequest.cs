/*
 * Coroutine helpers that send a POST with UnityWebRequest, wait for it, and parse the JSON reply
 * with JsonUtility into a holder object passed in by the caller, where the result can be read
 * after the coroutine ends. Post records each request in a static list while it is in flight, so
 * StopAllRequests can dispose of them, and marks its DataHolder as COMPLETED or FAILED; PostJson
 * reports through a Process<T> and callbacks and is not recorded in that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DataServer;
using MetropolisConnect.WebService.Unity.Entities;
using MetropolisConnect.WebService.Unity.ResponseModels;
using UnityEngine;
using UnityEngine.Networking;

namespace MetropolisConnect.WebService.Unity.Utilities
{
    /// <summary>
    /// Output of PostJson: Response takes the parsed reply and Message takes error text.
    /// </summary>
    public class Process<T>
    {
        public T Response;
        public string Message;
    }
    
    public class MetropolisHttpRequest
    {
        /// <summary>
        /// Only Post adds to and removes from this list; StopAllRequests disposes whatever is still
        /// in it.
        /// </summary>
        private static List<UnityWebRequest> Requests = new List<UnityWebRequest>();
        
        /// <summary>
        /// Sends json as a UTF-8 body with the JSON content type plus the extra headers. An HTTP or
        /// network error is written to process.Message while the parsed reply is still stored;
        /// onFailed runs only when parsing throws.
        /// </summary>
        public static IEnumerator PostJson<TRequest, TResponse>(string url, string json, Dictionary<string, string> headers, Process<TResponse> process, Action onSuccess, Action onFailed)
        {
            var request = new UnityWebRequest(url, "POST");
            
            // An empty json string leaves the request without an upload handler, so no body is
            // sent.
            if (!json.IsNullOrEmpty())
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(json);
                request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            }

            request.SetRequestHeader("Content-Type", ContentTypes.Json);

            if (headers != null)
            {
                // Extra headers are applied after the Content-Type header has been set.
                foreach (var item in headers)
                {
                    request.SetRequestHeader(item.Key, item.Value);
                }
            }

            request.downloadHandler = new DownloadHandlerBuffer();
            
            // Suspends the coroutine until the request completes or fails.
            yield return request.SendWebRequest();

            TResponse response = default(TResponse);
            {
                try
                {
                    response = JsonUtility.FromJson<TResponse>(request.downloadHandler.text);

                    if (request.isHttpError || request.isNetworkError)
                    {
                        process.Message = "Error: " + request.error + "[Code: " + request.responseCode + "]";
                        Debug.LogError(process.Message);
                    }
                    
                    process.Response = response;
                }
                catch (Exception ex)
                {
                    process.Message = ex.Message;
                    Debug.LogError(process.Message);
                    
                    onFailed?.Invoke();
                }
                
            }
        }

        public static void StopAllRequests()
        {
            Requests.ForEach(it => it.Dispose());
        }
        
        /// <summary>
        /// Without a form, sends bodyJsonString as a raw UTF-8 body under contentType; with a form,
        /// UnityWebRequest.Post builds the body and bodyJsonString and contentType are not used.
        /// The outcome is left in dataHolder's Status and Data.
        /// </summary>
        public static IEnumerator Post<T>(string url, string bodyJsonString, string contentType, Dictionary<string, string> headers, WWWForm form, DataHolder<T> dataHolder)
        {
            UnityWebRequest request;
            
            if (form == null)
            {
                request = new UnityWebRequest(url, "POST");

                if (!bodyJsonString.IsNullOrEmpty())
                {
                    byte[] bodyRaw = Encoding.UTF8.GetBytes(bodyJsonString);
                    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
                }

                request.SetRequestHeader("Content-Type", contentType.ToString());
            }
            else
            {
                request = UnityWebRequest.Post(url, form);
            }

            if (headers != null)
            {
                foreach (var item in headers)
                {
                    request.SetRequestHeader(item.Key, item.Value);
                }
            }

            request.downloadHandler = new DownloadHandlerBuffer();
            
            // Recorded before sending and removed once it finishes, so the list holds only
            // in-flight requests.
            Requests.Add(request);
            
            yield return request.SendWebRequest();
            
            Requests.Remove(request);
            
            T response = default(T);
            {
                try
                {
                    // The body is parsed even after an HTTP or network error, so the server's
                    // error reply can still be read.
                    response = JsonUtility.FromJson<T>(request.downloadHandler.text);

                    if (request.isHttpError || request.isNetworkError)
                    {
                        // For DataServerResponse replies, the error number becomes the HTTP status
                        // code and the message becomes the request error, and the raw body is
                        // written to InternalError.txt in the debug folder.
                        if (response is DataServerResponse r)
                        {
                            r.Error.Number = (int)request.responseCode;
                            Debug.LogError(request.downloadHandler.text);
                            FileManager.WriteAllText(PathOf.DebugFolder + "InternalError.txt", request.downloadHandler.text);
                            r.Error.Message = request.error;
                        }
                        else
                        {
                            Debug.LogError(request.error);
                        }
                        
                        dataHolder.Status = OperationStatus.FAILED;
                    }
                    else
                    {
                        // A reply whose error number is 3003 counts as failed even though the
                        // request itself succeeded.
                        if ((response as DataServerResponse).Error.Number == 3003)
                        {
                            dataHolder.Status = OperationStatus.FAILED;
                        }
                        else
                        {
                            dataHolder.Status = OperationStatus.COMPLETED;
                        }
                    }

                    // Reached only when nothing above threw, so Data stays unassigned on the
                    // exception path.
                    dataHolder.Data = response;
                }
                catch (Exception ex)
                {
                    // When parsing or status handling throws after a DataServerResponse was
                    // parsed, its error becomes 6143 with the exception message; the status is
                    // FAILED either way.
                    if (response is DataServerResponse r)
                    {
                        r.Error.Number = 6143;
                        r.Error.Message = ex.Message;
                    }
                    
                    dataHolder.Status = OperationStatus.FAILED;
                    
                    Debug.LogWarning(typeof(T).Name + "  RESPONSE: " + ex.Message);
                }
            }
        }
    }
}
