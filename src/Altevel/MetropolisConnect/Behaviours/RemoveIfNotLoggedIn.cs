/*
 * Destroys its GameObject at Awake unless FileWizard.IsLoggedIn is true.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Behaviours
{
    public class RemoveIfNotLoggedIn : MonoBehaviour
    {
        void Awake()
        {
            if (!FileWizard.IsLoggedIn) Destroy(this.gameObject);
        }
    }
}
