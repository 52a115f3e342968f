using System;
using System.Collections;
using MetropolisConnect.WebService.Unity.Entities;
using MetropolisConnect.WebService.Unity.Utilities;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using UnityEngine;

namespace DataServer
{
    /// <summary>
    /// Base of every data-server request. The public fields of the request, with the signed-in user's
    /// ids, are posted as JSON to DataServerAdress + EndPoint.
    /// </summary>
    [Serializable]
    public class DataServerRequest<TResponse> where TResponse : DataServerResponse
    {
        public int UserId;
        public string SessionToken;
        public string ApplicationId;
        public string UserToken;

        /// <summary>
        /// Properties are not serialized, so only the fields above and the subclass's fields go into
        /// the body.
        /// </summary>
        public string EndPoint { get; protected set; }
        public bool Failed { get; private set; }
        public TResponse Response { get; private set; }
        public string Message { get; private set; }

        /// <summary>
        /// Fails on an HTTP error and also on a reply whose error number is not 0, since the HTTP
        /// request completes for every error other than 3003.
        /// </summary>
        public IEnumerator Process()
        {
            UserId = ApplicationContainer.LicenseLoginData.user_id;
            SessionToken = ApplicationContainer.LicenseLoginData.session_token;
            ApplicationId = ApplicationContainer.ApplicationId;
            UserToken = ApplicationContainer.LicenseLoginData.user_token;

            DataHolder<TResponse> responseHolder = new DataHolder<TResponse>();
            yield return MetropolisHttpRequest.Post<TResponse>(DataServerController.DataServerAdress + EndPoint,
                JsonUtility.ToJson(this), ContentTypes.Json, null, null, responseHolder);

            Response = responseHolder.Data;
            Failed = responseHolder.Status != OperationStatus.COMPLETED || Response == null || Response.Error.Number != 0;
            if (Failed)
            {
                Message = Response != null && Response.Error.Message.HasValue()
                    ? Response.Error.Message
                    : "Request Failed: " + EndPoint;
                Debug.LogWarning(GetType().Name + ": " + Message);
            }
        }

        /// <summary>
        /// Runs Process on the DataServerController, so plain classes can send too.
        /// </summary>
        public void Send(Action<TResponse> onSuccess, Action<string> onFailed)
        {
            DataServerController.Instance.StartCoroutine(SendCoroutine(onSuccess, onFailed));
        }

        /// <summary>
        /// The same as Send, with the reply handed over as T.
        /// </summary>
        public void Send<T>(Action<T> onSuccess, Action<string> onFailed) where T : DataServerResponse
        {
            Send(response => onSuccess?.Invoke(response as T), onFailed);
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
