/*
 * Sends a request object as JSON and keeps the outcome on that object. Process makes the HTTP call
 * and fills Response, Message and Failed. Send runs Process on the controller's coroutine host and
 * then calls exactly one of the two callbacks, so those properties are only meaningful once
 * Process has finished.
 */
using System;
using System.Collections;
using MetropolisConnect.WebService.Unity.Utilities;
using UnityEngine;

namespace LicenseServer
{
    /// <summary>
    /// Base of every licence-server request: the public fields are posted as JSON to
    /// LicenseServerController.ServerAdress + EndPoint.
    /// </summary>
    [Serializable]
    public class LicenseServerRequest<TResponse>
    {
        public string EndPoint { get; protected set; }
        public bool Failed { get; private set; }
        public TResponse Response { get; private set; }
        public string Message { get; private set; }

        /// <summary>
        /// Fails on an HTTP or network error, and when the reply cannot be read.
        /// </summary>
        public IEnumerator Process()
        {
            Process<TResponse> process = new Process<TResponse>();
            // JsonUtility.ToJson(this) sends the subclass's public fields, such as Email or Id;
            // EndPoint and the result properties are auto-properties, so they are not sent.
            yield return MetropolisHttpRequest.PostJson<LicenseServerRequest<TResponse>, TResponse>(
                LicenseServerController.ServerAdress + EndPoint, JsonUtility.ToJson(this), null, process, null, null);

            Response = process.Response;
            Message = process.Message;
            // A returned message or a missing response both count as failure, and a failure
            // without a message gets one naming the endpoint.
            Failed = Message.HasValue() || Response == null;
            if (Failed && Message.IsNullOrEmpty())
            {
                Message = "Request Failed: " + EndPoint;
            }
        }

        public void Send(Action<TResponse> onSuccess, Action<string> onFailed)
        {
            LicenseServerController.Instance.StartCoroutine(SendCoroutine(onSuccess, onFailed));
        }

        private IEnumerator SendCoroutine(Action<TResponse> onSuccess, Action<string> onFailed)
        {
            yield return Process();

            if (Failed)
            {
                onFailed?.Invoke(Message);
            }
            else
            {
                onSuccess?.Invoke(Response);
            }
        }
    }
}
