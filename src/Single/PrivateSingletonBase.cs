using UnityEngine;

namespace Single
{
    /// <summary>
    /// A singleton whose instance only its own class reaches. When none is in the scene, one is
    /// created on a new GameObject.
    /// </summary>
    public abstract class PrivateSingletonBase<T> : MonoBehaviour where T : PrivateSingletonBase<T>
    {
        private static T instance;

        protected static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
