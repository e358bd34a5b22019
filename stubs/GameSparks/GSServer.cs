// Stand-in for the GameSparks service itself: the game's server answered in-process, its players kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>
    /// Keeps the server's players in Application.persistentDataPath/gamesparks.json (the path is
    /// read on every request), for example
    /// {"deviceUser":"5f1c...","players":{"5f1c...":{"map":"...","coins":"2M","time":120,
    /// "version":"0.56","rc":30,"goods":{"TC1":1},"dailyLast":"2026-01-02T00:00:00Z",
    /// "dailyDay":2,"zeppelinLast":"2026-01-02T10:00:00Z"}}}.
    /// deviceUser is the player this device logs in as; dates are UTC; rc is the RC currency and
    /// goods the virtual goods held. A test may write this file to set up a player.
    /// </summary>
    internal static class GSServer
    {
        internal class Player
        {
            public string map, coins, version;
            public long time, rc;
            public Dictionary<string, long> goods = new Dictionary<string, long>();
            public DateTime? dailyLast, zeppelinLast;
            public int dailyDay;
        }

        internal class Store
        {
            public string deviceUser;
            public Dictionary<string, Player> players = new Dictionary<string, Player>();
        }

        /// <summary>The player this client's session is logged in as; null before device login.</summary>
        internal static string userId;

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        static GSServer()
        {
            EngineHost.Resetting += () => userId = null;
        }

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "gamesparks.json"); } }

        internal static Store Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
        }

        internal static void Save(Store store)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, options));
        }

        internal static Dictionary<string, object> Error(string key, string value)
        {
            return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { key, value } } } };
        }

        /// <summary>
        /// Answers for the logged-in player and stores what the answer changed; without a session
        /// the request is refused.
        /// </summary>
        internal static Dictionary<string, object> ForPlayer(Func<Player, Dictionary<string, object>> answer)
        {
            Store store = Load();
            Player player;
            if (userId == null || !store.players.TryGetValue(userId, out player)) {
                return Error("authentication", "NOTAUTHORIZED");
            }
            Dictionary<string, object> response = answer(player);
            Save(store);
            return response;
        }

        internal static void Grant(Player player, string shortCode, long quantity)
        {
            long held;
            player.goods.TryGetValue(shortCode, out held);
            player.goods[shortCode] = held + quantity;
        }
    }
}
