// Stand-in for Unity's Social API (sign-in and leaderboards): the machine's user signs in at once,
// each leaderboard's best scores are kept in a file in the working folder, as its server keeps
// them, and the leaderboard is printed to the console.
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
                // The callback always gets true and runs before Authenticate returns. On Unity's
                // real platforms sign-in can fail and answers later.
                if (callback != null) callback(true);
            }
        }

        const string File = "Leaderboard.txt";
        static readonly LocalUser user = new LocalUser();
        // board id -> user name -> best score
        static Dictionary<string, Dictionary<string, long>> boards;

        static Dictionary<string, Dictionary<string, long>> Boards
        {
            get
            {
                if (boards == null)
                {
                    boards = new Dictionary<string, Dictionary<string, long>>();
                    if (System.IO.File.Exists(File))
                        foreach (string[] f in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(f => f.Length == 3))
                            Entries(f[0])[f[1]] = long.Parse(f[2], CultureInfo.InvariantCulture);
                }
                return boards;
            }
        }

        static Dictionary<string, long> Entries(string board)
        {
            Dictionary<string, long> entries;
            if (!Boards.TryGetValue(board, out entries))
                boards[board] = entries = new Dictionary<string, long>();
            return entries;
        }

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Dictionary<string, long> entries = Entries(board);
            long best;
            if (!entries.TryGetValue(user.userName, out best) || score > best)
                entries[user.userName] = score;
            System.IO.File.WriteAllLines(File, boards.SelectMany(b => b.Value.Select(e => b.Key + "\t" + e.Key + "\t" + e.Value.ToString(CultureInfo.InvariantCulture))));
            Console.WriteLine("Social: score " + score + " reported to " + board);
            if (callback != null) callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            if (Boards.Count == 0)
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
            // The wiped world starts from an empty leaderboard, not from the file.
            boards = new Dictionary<string, Dictionary<string, long>>();
            user.authenticated = false;
        }
    }
}
