using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace DataServer
{
    /// <summary>
    /// Holds the chosen data-server address and hosts the coroutines of the data-server requests.
    /// When none is in the scene, one is created on a new GameObject that survives scene loads.
    /// </summary>
    public class DataServerController : MonoBehaviour
    {
        private const string Endpoint_TestConnection = "/api/connection/test";

        public static DataServerConfig DataServerConfig { get; set; }
        public static string DataServerAdress { get; set; }

        private static DataServerController instance;

        public static DataServerController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<DataServerController>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(DataServerController).Name).AddComponent<DataServerController>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        /// <summary>
        /// Tests the LAN address first, then the WAN address; the first that answers becomes
        /// UsedAdressType. Calls back (false, null) when neither answers.
        /// </summary>
        public void GetAvailableAdress(Action<bool, string> onResult)
        {
            StartCoroutine(GetAvailableAdressCoroutine(onResult));
        }

        private IEnumerator GetAvailableAdressCoroutine(Action<bool, string> onResult)
        {
            foreach (DataServerAddressType adressType in new[] { DataServerAddressType.LAN, DataServerAddressType.WAN })
            {
                string adress = adressType == DataServerAddressType.LAN ? DataServerConfig.LAN : DataServerConfig.WAN;
                if (string.IsNullOrWhiteSpace(adress))
                {
                    continue;
                }

                var request = UnityWebRequest.Get(adress + Endpoint_TestConnection);
                request.timeout = 5;
                yield return request.SendWebRequest();

                if (request.responseCode == 200)
                {
                    DataServerConfig.UsedAdressType = adressType;
                    onResult?.Invoke(true, adress);
                    yield break;
                }

                Debug.LogWarning("Data server not reachable: " + adressType + ": " + adress);
            }

            onResult?.Invoke(false, null);
        }
    }
}
