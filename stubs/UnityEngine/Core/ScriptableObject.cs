// Stand-in for the Unity engine's ScriptableObject: a data object made with CreateInstance (Awake and OnEnable
// run as in the engine) or loaded from the Resources folder.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_EnabledCalled;

        public ScriptableObject()
        {
            Engine.RegisterScriptableObject(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_NameOfObject = "";
            Engine.StartScriptableObject(so);
            return so;
        }
    }
}
