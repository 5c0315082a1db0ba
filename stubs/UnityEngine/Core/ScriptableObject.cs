// Stand-in for the Unity engine: ScriptableObject.
using System;
using StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Abstract types throw here, where Unity logs an error and returns null.
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type);
            InitSerializedFields(so);
            Engine.SendScriptableAwake(so);
            return so;
        }
    }
}
