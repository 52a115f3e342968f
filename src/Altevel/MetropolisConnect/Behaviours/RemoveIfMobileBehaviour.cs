/*
 * Destroys its own GameObject at Awake when Static.IsMobile is true.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Behaviours
{
    public class RemoveIfMobileBehaviour : MonoBehaviour
    {
        void Awake()
        {
            if (Static.IsMobile)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
