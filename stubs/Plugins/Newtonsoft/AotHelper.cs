// Stand-in for Newtonsoft.Json.Utilities.AotHelper of the Unity fork of Json.NET (that fork's builds need .NET 4.5+):
// EnsureList<T> only keeps list types from being stripped on AOT platforms, so here it does nothing.
namespace Newtonsoft.Json.Utilities
{
    public static class AotHelper
    {
        public static void EnsureList<T>()
        {
        }
    }
}
