/*
 * Exposes the Camera assigned in the Inspector through IProvider<Camera>; Provide returns that
 * serialized field as it is.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Provider
{
    public class CameraProvider : MonoBehaviour, IProvider<Camera>
    {
        [SerializeField]
        private Camera _camera;
        
        public Camera Provide()
        {
            return _camera;
        }
    }
}
