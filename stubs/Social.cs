// Stand-in for the engine's social API and the Google Play Games sign-in/leaderboard service: nobody is signed in until PlayGamesPlatform.Activate.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string id, double progress, Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
    }
}

namespace UnityEngine
{
    // Stand-in for the engine's Social front: forwards to the active platform.
    public static class Social
    {
        public static ISocialPlatform Active = new NoPlatform();

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Active.ReportProgress(id, progress, callback);
        }

        // The default platform: nobody can sign in, nothing is reported.
        class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) { callback(false); }
            public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
            public void ReportProgress(string id, double progress, Action<bool> callback) { callback(false); }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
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

    // Stand-in for Play Games: signs the local player in at once, keeps the best score per board.
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        Dictionary<string, long> best = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            instance ??= new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Only the best score per board is kept, in memory, with higher counting as better,
            // and nothing leaves the process; the real platform submits each score to the service.
            if (authenticated && (!best.TryGetValue(board, out long b) || score > b))
                best[board] = score;
            callback(authenticated);
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            callback(authenticated);
        }

        /// <summary>
        /// Prints the kept best score, or 0 for a board never reported, instead of opening the
        /// leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string id)
        {
            best.TryGetValue(id, out long b);
            Console.WriteLine("Leaderboard " + id + ": " + b);
        }
    }
}
