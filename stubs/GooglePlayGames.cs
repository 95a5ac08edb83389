// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): a local platform on
// which sign-in succeeds; it keeps the best score per leaderboard and the unlocked achievements.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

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
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly HashSet<string> achievements = new HashSet<string>();
        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => instance = new PlayGamesPlatform();

        public static void Activate() => Social.Active = instance;

        /// <summary>
        /// Here sign-in always succeeds and calls back at once; the real platform signs in through
        /// Google Play services and can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated && score > scores.GetValueOrDefault(board)) scores[board] = score;
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated && progress >= 100) achievements.Add(achievementID);
            callback(authenticated);
        }

        public void ShowLeaderboardUI(string board) => Debug.Log("[Play Games] " + board + ": best " + scores.GetValueOrDefault(board));

        public void ShowAchievementsUI() => Debug.Log("[Play Games] unlocked: " + string.Join(", ", achievements));
    }
}
