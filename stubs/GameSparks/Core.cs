// Stands in for the GameSparks SDK's core (GameSparks.Core) and the backend itself: plain, in-process, players from players.json, who reply to your challenges and challenge you as it says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameSparks.Api.Messages;
using UnityEngine;

namespace GameSparks.Core
{
    public class GSData
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public GSData Add(string key, object value)
        {
            values[key] = value;
            return this;
        }

        public string GetString(string key) { return Get(key) as string; }
        public int? GetInt(string key) { return Get(key) as int?; }
        public bool? GetBoolean(string key) { return Get(key) as bool?; }
        public List<int> GetIntList(string key) { return Get(key) as List<int>; }
        object Get(string key) { return values.TryGetValue(key, out var v) ? v : null; }
    }

    public class GSPlayer
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public GSData ExternalIds { get; set; }
        public bool? Online { get; set; }
        internal JsonElement entry;
    }

    public class GSChallenge
    {
        public string ChallengeId { get; internal set; }
        public GSPlayer Challenger { get; internal set; }
        public string NextPlayer { get; internal set; }
        public GSData ScriptData { get; internal set; }
        internal GSPlayer opponent;
        internal bool started, lastCorrect;
        internal int myTurns, theirTurns, myScore, theirScore;
    }

    public static class GS
    {
        public static Action<bool> GameSparksAvailable;
        internal static bool Available;

        static GS()
        {
            Engine.OnFrame += Backend.Tick;
            // The connection opens by itself, Reply seconds after GS is first used, with no server
            // or settings.
            Backend.Later(Backend.Reply, () => Backend.Connect(true));
        }
    }

    /// <summary>The backend: answers requests and sends messages a moment later, on the game's frames. Its public calls act for the other player in tests.</summary>
    public static class Backend
    {
        internal const float Reply = 0.5f, Moment = 3f, Expiry = 10f;
        internal static readonly GSPlayer Me = new GSPlayer { Id = "local", DisplayName = "Player", ExternalIds = new GSData(), Online = true };
        internal static readonly List<GSPlayer> Players = Load();
        /// <summary>
        /// The backend holds one challenge at a time: creating a challenge replaces it, and ending
        /// one clears it.
        /// </summary>
        internal static GSChallenge challenge;
        internal static int searches, count;
        static bool signedIn;
        static readonly List<KeyValuePair<float, Action>> queue = new List<KeyValuePair<float, Action>>();

        static List<GSPlayer> Load()
        {
            var path = Environment.GetEnvironmentVariable("GAMESPARKS_PLAYERS");
            using (var s = string.IsNullOrEmpty(path) ? typeof(Backend).Assembly.GetManifestResourceStream("players.json") : File.OpenRead(path))
                return JsonDocument.Parse(s).RootElement.EnumerateArray().Select(p => new GSPlayer
                {
                    Id = p.GetProperty("id").GetString(),
                    DisplayName = p.GetProperty("name").GetString(),
                    ExternalIds = new GSData().Add("FB", p.GetProperty("facebookId").GetString()),
                    Online = p.GetProperty("online").GetBoolean(),
                    entry = p.Clone(),
                }).ToList();
        }

        internal static void Later(float delay, Action action) { queue.Add(new KeyValuePair<float, Action>(Time.time + delay, action)); }

        internal static void Tick()
        {
            for (int i; (i = queue.FindIndex(q => q.Key <= Time.time)) >= 0;)
            {
                var action = queue[i].Value;
                queue.RemoveAt(i);
                action();
            }
        }

        internal static void Connect(bool available)
        {
            GS.Available = available;
            GS.GameSparksAvailable?.Invoke(available);
        }

        internal static void Send<T>(T message) where T : GSMessage<T>
        {
            // A message falls due Reply seconds later and is dropped if the connection is down by
            // then.
            Later(Reply, () => { if (GS.Available) GSMessage<T>.Listener?.Invoke(message); });
        }

        /// <summary>Each player with a "challenge" in the file challenges the local player once, that long after the first sign-in, unless a challenge is on then.</summary>
        internal static void SignedIn()
        {
            if (signedIn) return;
            signedIn = true;
            foreach (var p in Players)
                if (p.entry.TryGetProperty("challenge", out var c))
                    Later(c.GetProperty("after").GetSingle(), () => { if (challenge == null) Challenge(p.Id, c.GetProperty("category").GetString()); });
        }

        internal static GSChallenge Pending(string id, bool mine)
        {
            var c = challenge;
            return c != null && c.ChallengeId == id && !c.started && (c.Challenger == Me) == mine ? c : null;
        }

        internal static GSChallenge Create(GSPlayer challenger, GSPlayer opponent, GSData data)
        {
            return challenge = new GSChallenge { ChallengeId = "challenge-" + ++count, Challenger = challenger, opponent = opponent, ScriptData = data };
        }

        internal static void Start(GSChallenge c)
        {
            var numbers = new List<int>();
            while (numbers.Count < 5)
            {
                // Range's upper bound is exclusive for ints, so the five distinct questions lie in
                // 1..100.
                int n = UnityEngine.Random.Range(1, 101);
                if (!numbers.Contains(n)) numbers.Add(n);
            }
            c.ScriptData.Add("questions", numbers);
            c.NextPlayer = c.Challenger.Id;
            c.started = true;
            Send(new ChallengeStartedMessage { Challenge = c });
            if (c.Challenger != Me) TheirTurn(c);
        }

        internal static void Answered(GSChallenge c, bool correct)
        {
            c.myTurns++;
            if (correct) c.myScore++;
            c.NextPlayer = c.opponent.Id;
            if (!Over(c)) TheirTurn(c);
        }

        /// <summary>The other player answers, right or wrong at random, a moment after the turn became theirs, unless a test's call took it first.</summary>
        static void TheirTurn(GSChallenge c)
        {
            int theirTurns = c.theirTurns;
            Later(Moment, () => { if (challenge == c && c.theirTurns == theirTurns) TakeTurn(UnityEngine.Random.Range(0, 2) == 1); });
        }

        static bool Over(GSChallenge c)
        {
            if (c.myTurns < 5 || c.theirTurns < 5) return false;
            var data = new GSData().Add("score", c.myScore).Add("opponentScore", c.theirScore).Add("correct", c.lastCorrect);
            challenge = null;
            if (c.myScore == c.theirScore) Send(new ChallengeDrawnMessage { Challenge = c, ScriptData = data });
            else if (c.myScore > c.theirScore) Send(new ChallengeWonMessage { Challenge = c, ScriptData = data });
            else Send(new ChallengeLostMessage { Challenge = c, ScriptData = data });
            return true;
        }

        /// <summary>The player with this id challenges the local player in the category (a QuestionCategory name).</summary>
        public static void Challenge(string playerId, string category = "Euro2016")
        {
            var p = Players.First(x => x.Id == playerId);
            Send(new ChallengeIssuedMessage { Challenge = Create(p, p, new GSData().Add("category", category)) });
        }

        /// <summary>The player the local player challenged declines, with a message or none.</summary>
        public static void Decline(string message = null)
        {
            var c = challenge;
            if (c == null || Pending(c.ChallengeId, true) == null) return;
            challenge = null;
            Send(new ChallengeDeclinedMessage { Challenge = c, Message = message });
        }

        /// <summary>The player who challenged the local player withdraws the challenge.</summary>
        public static void Withdraw()
        {
            var c = challenge;
            if (c == null || Pending(c.ChallengeId, false) == null) return;
            challenge = null;
            Send(new ChallengeWithdrawnMessage { Challenge = c });
        }

        /// <summary>The opponent answers, right or wrong, when it is their turn.</summary>
        public static void TakeTurn(bool correct)
        {
            var c = challenge;
            if (c == null || !c.started || c.NextPlayer != c.opponent.Id) return;
            c.theirTurns++;
            if (correct) c.theirScore++;
            c.lastCorrect = correct;
            c.NextPlayer = Me.Id;
            if (!Over(c)) Send(new ChallengeTurnTakenMessage { Challenge = c, ScriptData = new GSData().Add("correct", correct) });
        }

        /// <summary>The connection to the backend drops.</summary>
        public static void Disconnect()
        {
            Connect(false);
        }
    }
}
