/*
 * Serializable error number and message, so JsonUtility can fill it.
 */
using System;

namespace MetropolisConnect.WebService.Unity.ResponseModels
{
    [Serializable]
    public class ResponseError
    {
        public int Number;
        public string Message;
    }
}
