/*
 * Destroys its GameObject at Awake in player builds that are not development builds, and keeps it
 * in the editor.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Behaviours
{
    public class RemoveIfReleaseBehaviour : MonoBehaviour
    {
        void Awake()
        {
            if (!Application.isEditor && !Debug.isDebugBuild)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
