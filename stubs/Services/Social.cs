// Stand-in for the Unity engine's game services API (UnityEngine.Social, UnityEngine.SocialPlatforms.ILocalUser), written for this project's calls only; it records and prints "[Social] ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>A local game service: signing in succeeds; achievement progress and best scores are kept in memory.</summary>
    public static class Social
    {
        private static readonly LocalUser _localUser = new LocalUser();
        private static readonly Dictionary<string, double> _progress = new Dictionary<string, double>();
        private static readonly Dictionary<string, long> _best = new Dictionary<string, long>();

        public static ILocalUser localUser { get { return _localUser; } }

        /// <summary>Records an achievement's progress in percent (the highest is kept).</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double old;
            _progress[achievementID] = _progress.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            Print("Achievement {0} {1:0.##}%", achievementID, progress);
            if (callback != null) callback(true);
        }

        /// <summary>Records a score on a leaderboard (the best is kept).</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            _best[board] = _best.TryGetValue(board, out old) ? Math.Max(old, score) : score;
            Print("Score {0} {1}", board, score);
            if (callback != null) callback(true);
        }

        public static void ShowAchievementsUI() { Print("Achievements: {0}", string.Join(", ", _progress.Select(p => p.Key + " " + p.Value.ToString("0.##", CultureInfo.InvariantCulture) + "%"))); }

        public static void ShowLeaderboardUI() { Print("Leaderboards: {0}", string.Join(", ", _best.Select(p => p.Key + " " + p.Value))); }

        private static void Print(string format, params object[] args)
        {
            Console.WriteLine("[Social] " + string.Format(CultureInfo.InvariantCulture, format, args));
        }

        private sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Print("Signed in");
                if (callback != null) callback(true);
            }
        }
    }
}
