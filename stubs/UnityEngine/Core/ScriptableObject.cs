// Stand-in for Unity's UnityEngine.ScriptableObject (Unity is not on these machines): data objects whose serializable
// fields are set up as Unity's serializer does; Awake and OnEnable run on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className) { return CreateInstance(StandIn.Serializer.FindType(className)); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)StandIn.Serializer.Create(type);
            StandIn.Player.Created(so);
            return so;
        }
    }
}
