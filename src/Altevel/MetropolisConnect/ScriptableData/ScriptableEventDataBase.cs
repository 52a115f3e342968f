/*
 * ScriptableObject asset that sends a change of type M to its registered listeners and then to its
 * own OnScriptableDataChanged, which lets subclasses keep the last value as asset fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Altevel.MetropolisConnect.ScriptableData
{
    public abstract class ScriptableEventDataBase<M, I> : ScriptableObject, IOnDataChanged<M> where M : new() where I : IOnDataChanged<M>
    {
        protected readonly List<I> _listeners = new List<I>();

        protected ScriptableEventDataBase()
        {
            
        }

        public void Register(I listener)
        {
            _listeners.Add(listener);
        }

        public bool Unregister(I listener)
        {
            return _listeners.Remove(listener);
        }

        public void RaiseChanged(M data)
        {
            // Iterates backwards so that a listener which unregisters itself during its callback
            // does not make the loop skip the next listener.
            for (int i = _listeners.Count - 1; i >= 0; i--)
            {
                _listeners[i].OnScriptableDataChanged(data);
            }

            OnScriptableDataChanged(data);
        }

        public abstract void OnScriptableDataChanged(M data);
    }
}
