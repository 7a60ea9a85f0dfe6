// Stand-in for the Google Play Games plug-in (a sign-in service, not rebuilt): there is no account
// here, so every sign-in answers false.
using System;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool activated { get; private set; }
        public static void InitializeInstance(PlayGamesClientConfiguration config) => Instance = new PlayGamesPlatform();
        public static void Activate() => activated = true;
        public void Authenticate(Action<bool> callback) => callback(false);
    }
}
