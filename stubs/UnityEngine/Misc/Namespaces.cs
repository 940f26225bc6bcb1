// Stand-in for Unity's marker namespaces (Unity is not on these machines): the game's files name UnityEngine.Scripting,
// .Scripting.APIUpdating, .Bindings, .Internal and .Collections in using directives; each namespace holds one of
// Unity's types so that it exists.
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
