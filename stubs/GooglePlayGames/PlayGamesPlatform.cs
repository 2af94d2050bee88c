// Stand-in for the Google Play Games plug-in: the sign-in service is not rebuilt. Activation only
// prints; signing in and the leaderboard go through the engine stand-in's Social.
using System;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }

        public static void Activate() { Console.WriteLine("Play Games activated"); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
