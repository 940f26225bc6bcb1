// Stand-in for Google Play Games for Unity (GooglePlayGames, GooglePlayGames.BasicApi): the platform can be set up
// and activated, but no one is ever signed in: Authenticate answers false and there is no server auth code.
using System;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static void Activate()
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public string GetServerAuthCode()
        {
            return null;
        }

        public void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback)
        {
            callback(null);
        }
    }
}
