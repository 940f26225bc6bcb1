// Stand-in for the Facebook SDK for Unity (Facebook.Unity): it initializes, but no one is ever signed in: every login
// comes back without a session, as a cancelled one does, and there is no access token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface ILoginResult
    {
    }

    public delegate void FacebookDelegate<T>(T result);

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
    }

    public static class FB
    {
        class CancelledLogin : ILoginResult
        {
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            callback(new CancelledLogin());
        }

        public static void LogOut()
        {
        }
    }
}
