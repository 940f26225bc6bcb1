// Stand-in for Unity's marker namespaces (Unity is not on these machines): the game's files name UnityEngine.Scripting,
// .Scripting.APIUpdating, .Bindings, .Internal, .Collections and UnityEngineInternal in using directives and read
// MathfInternal; each namespace holds one of Unity's types so that it exists.
using System;

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.Scripting.APIUpdating
{
    public class MovedFromAttribute : Attribute
    {
        public MovedFromAttribute(string sourceNamespace) { }
    }
}

namespace UnityEngine.Bindings
{
    internal class NativeHeaderAttribute : Attribute { }
}

namespace UnityEngine.Internal
{
    public class ExcludeFromDocsAttribute : Attribute { }
}

namespace UnityEngine.Collections
{
    public sealed class ReadOnlyAttribute : Attribute { }
}

namespace UnityEngineInternal
{
    public struct MathfInternal
    {
        public static float FloatMinNormal = 1.17549435E-38f;
        public static float FloatMinDenormal = float.Epsilon;
        public static bool IsFlushToZeroEnabled = FloatMinDenormal == 0f;
    }
}
