// Stand-in for Unity's Social API (sign-in and leaderboards): the machine's user signs in at once,
// scores are kept in memory and the leaderboard is printed to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get { return Environment.UserName; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("Social: signed in as " + userName);
                if (callback != null) callback(true);
            }
        }

        static readonly LocalUser user = new LocalUser();
        // board id -> user name -> best score
        static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Dictionary<string, long> entries;
            if (!boards.TryGetValue(board, out entries))
                boards[board] = entries = new Dictionary<string, long>();
            long best;
            if (!entries.TryGetValue(user.userName, out best) || score > best)
                entries[user.userName] = score;
            Console.WriteLine("Social: score " + score + " reported to " + board);
            if (callback != null) callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            if (boards.Count == 0)
            {
                Console.WriteLine("Leaderboard:");
                Console.WriteLine("  (no scores)");
            }
            foreach (KeyValuePair<string, Dictionary<string, long>> board in boards)
            {
                Console.WriteLine("Leaderboard " + board.Key + ":");
                int rank = 1;
                foreach (KeyValuePair<string, long> entry in board.Value.OrderByDescending(e => e.Value))
                    Console.WriteLine("  " + rank++ + ". " + entry.Key + " " + entry.Value);
            }
        }

        internal static void Reset()
        {
            boards.Clear();
            user.authenticated = false;
        }
    }
}
