using UnityEngine;

namespace LicenseServer
{
    /// <summary>
    /// The licence server's address (InitConfig.LicenseWAN) and the host of the licence requests'
    /// coroutines. When none is in the scene, one is created on a new GameObject that survives scene
    /// loads.
    /// </summary>
    public class LicenseServerController : MonoBehaviour
    {
        public static string ServerAdress
        {
            get { return Tools.GetInitConfig().LicenseWAN; }
        }

        /// <summary>
        /// Appended to the account pages' address; set at login as "?mail=" + e-mail.
        /// </summary>
        public static string URL_Parameter_UserMail { get; set; } = string.Empty;

        private static LicenseServerController instance;

        public static LicenseServerController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<LicenseServerController>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(LicenseServerController).Name).AddComponent<LicenseServerController>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }
    }
}
