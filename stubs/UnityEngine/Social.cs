// Stand-in for the engine's Social API (the platform's sign-in and leaderboards): one local user,
// signed in at once, and the best score kept per leaderboard id.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static LocalUser localUser { get; } = new LocalUser();

        /// <summary>Takes the score when the user is signed in and it beats that board's best.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool taken = localUser.authenticated && (!best.TryGetValue(board, out long old) || score > old);
            if (taken)
                best[board] = score;
            callback(taken);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var board in best)
                Console.WriteLine($"Leaderboard {board.Key}: {board.Value}");
        }
    }

    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}
