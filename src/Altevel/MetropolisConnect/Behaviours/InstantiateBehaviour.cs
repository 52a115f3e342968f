/*
 * Base for components that make copies of a template under a parent and keep them in a list.
 * CreateObject and DestroyObjectAt go through the virtual OnBuildTemplate and OnDestroyTemplate. A
 * subclass can replace plain Instantiate and Destroy with another scheme, and the list and
 * InstantiatedObjectCount stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Altevel.MetropolisConnect.Behaviours
{
    public class InstantiateBehaviour<T> : MonoBehaviour where T : Component
    {
        public int InstantiatedObjectCount { get { return instantiatedObjects.Count; } }

        [SerializeField]
        protected T Template = null;
        [SerializeField]
        protected Transform Content = null;
        
        protected List<T> instantiatedObjects = new List<T>();

        protected virtual T OnBuildTemplate()
        {
            // false keeps the template's local position, rotation and scale relative to Content
            // rather than its world placement.
            return Instantiate(Template, Content, false);
        }

        protected virtual void OnDestroyTemplate(T obj)
        {
            Destroy(obj.gameObject);
        }

        public T CreateObject()
        {
            T obj = OnBuildTemplate();
            instantiatedObjects.Add(obj);
            return obj;
        }

        public void DestroyObjectAt(int index)
        {
            T obj = instantiatedObjects[index];
            instantiatedObjects.RemoveAt(index);
            OnDestroyTemplate(obj);
        }

        public void DestroyObject(T obj)
        {
            DestroyObjectAt(instantiatedObjects.IndexOf(obj));
        }
    }
}
