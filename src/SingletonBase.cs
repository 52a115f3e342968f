/*
 * Lazy MonoBehaviour singleton: Instance searches the scene for T when none is cached or the
 * cached one was destroyed, and Refresh calls onRefresh on it when one is found.
 */
using UnityEngine;

public abstract class SingletonBase<T> : MonoBehaviour where T : SingletonBase<T>
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static void Refresh()
    {
        if (Instance != null)
        {
            Instance.onRefresh();
        }
    }

    public virtual void onRefresh() { }
}
