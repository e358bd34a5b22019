// Stand-in for the GameSparks SDK requests (GameSparks.Api.Requests): each is answered at once by the in-process server.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    /// <summary>
    /// Send answers synchronously: the success callback gets the response unless it has errors,
    /// then the error callback does. The one-callback form gets both.
    /// </summary>
    public abstract class GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse, new()
    {
        protected abstract Dictionary<string, object> Answer();

        public void Send(Action<TResponse> callback)
        {
            Send(callback, callback);
        }

        /// <summary>Nothing goes over a network, so the timeout never runs out.</summary>
        public void Send(Action<TResponse> successCallback, Action<TResponse> errorCallback, int timeoutSeconds)
        {
            Send(successCallback, errorCallback);
        }

        public void Send(Action<TResponse> successCallback, Action<TResponse> errorCallback)
        {
            TResponse response = new TResponse();
            response.data = new GSData(Answer());
            Action<TResponse> callback = response.HasErrors ? errorCallback : successCallback;
            if (callback != null) {
                callback(response);
            }
        }

        protected static Dictionary<string, object> Script(Dictionary<string, object> scriptData)
        {
            return new Dictionary<string, object> { { "scriptData", scriptData } };
        }
    }

    /// <summary>
    /// This device always logs in as the same player; the first login creates it.
    /// </summary>
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        protected override Dictionary<string, object> Answer()
        {
            GSServer.Store store = GSServer.Load();
            bool newPlayer = store.deviceUser == null || !store.players.ContainsKey(store.deviceUser);
            if (newPlayer) {
                store.deviceUser = Guid.NewGuid().ToString("N").Substring(0, 24);
                store.players[store.deviceUser] = new GSServer.Player();
                GSServer.Save(store);
            }
            GSServer.userId = store.deviceUser;
            return new Dictionary<string, object> { { "userId", store.deviceUser }, { "newPlayer", newPlayer } };
        }
    }

    /// <summary>
    /// Google sign-in never succeeds here, so no auth code can be verified: always refused.
    /// </summary>
    public class GooglePlayConnectRequest : GSTypedRequest<GooglePlayConnectRequest, AuthenticationResponse>
    {
        public GooglePlayConnectRequest SetCode(string code) { return this; }
        public GooglePlayConnectRequest SetRedirectUri(string redirectUri) { return this; }
        public GooglePlayConnectRequest SetDisplayName(string displayName) { return this; }
        public GooglePlayConnectRequest SetSwitchIfPossible(bool switchIfPossible) { return this; }

        protected override Dictionary<string, object> Answer()
        {
            return GSServer.Error("code", "NOTAUTHENTICATED");
        }
    }

    /// <summary>
    /// The game's cloud code events: SAVE_GAME, LOAD_GAME, DLY (daily reward) and Zeppelin.
    /// </summary>
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        /// <summary>Seconds between two zeppelin wheel spins, as the client counts down.</summary>
        private const int ZeppelinCooldown = 480;
        private static readonly Random random = new Random();

        private string eventKey;
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public LogEventRequest SetEventKey(string eventKey)
        {
            this.eventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            attributes[key] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            attributes[key] = value;
            return this;
        }

        private string Attribute(string key)
        {
            object value;
            return attributes.TryGetValue(key, out value) ? Convert.ToString(value) : null;
        }

        protected override Dictionary<string, object> Answer()
        {
            return GSServer.ForPlayer(player => {
                switch (eventKey) {
                    case "SAVE_GAME":
                        player.map = Attribute("MAP");
                        player.coins = Attribute("COINS");
                        player.time = Convert.ToInt64(Attribute("TIME"));
                        player.version = Attribute("VER");
                        return Script(new Dictionary<string, object> { { "success", true } });
                    case "LOAD_GAME":
                        if (player.map == null) {
                            return Script(new Dictionary<string, object>());
                        }
                        return Script(new Dictionary<string, object> { { "player_Data", new Dictionary<string, object> {
                            { "playerMap", player.map }, { "playerCoins", player.coins }, { "playerTime", player.time } } } });
                    case "DLY":
                        return Daily(player, Attribute("collect") == "true");
                    case "Zeppelin":
                        return Zeppelin(player, Attribute("collect") == "true");
                    default:
                        return GSServer.Error("eventKey", "INVALID");
                }
            });
        }

        /// <summary>
        /// One reward a day. daysInARow is the slot of today's reward, 0 to 7: a collect yesterday
        /// moves one slot on (after the 8th, back to the 1st), a missed day starts again at 0.
        /// </summary>
        private static Dictionary<string, object> Daily(GSServer.Player player, bool collect)
        {
            DateTime today = DateTime.UtcNow.Date;
            bool available = player.dailyLast == null || player.dailyLast.Value < today;
            int day = !available ? player.dailyDay : (player.dailyLast == today.AddDays(-1) ? (player.dailyDay + 1) % 8 : 0);
            if (available && collect) {
                // The slots as the daily reward window lays them out: a crystal on day 3, two on
                // day 6, 10 RC on day 8 and a cash bonus on the other days.
                switch (day) {
                    case 2: GSServer.Grant(player, "TC1", 1); break;
                    case 5: GSServer.Grant(player, "TC1", 2); break;
                    case 7: player.rc += 10; break;
                    default: GSServer.Grant(player, "CNB", 1); break;
                }
                player.dailyLast = today;
                player.dailyDay = day;
            }
            return Script(new Dictionary<string, object> { { "available", available }, { "daysInARow", day } });
        }

        /// <summary>
        /// A spin is available once the cooldown has passed since the last one. Collecting lands
        /// on one of the wheel's 8 slots: slot 2 a crystal (TC1), slot 6 ten RC (COLA10), any
        /// other slot a cash bonus (CNB).
        /// </summary>
        private static Dictionary<string, object> Zeppelin(GSServer.Player player, bool collect)
        {
            int elapsed = player.zeppelinLast == null ? 0 : (int)(DateTime.UtcNow - player.zeppelinLast.Value).TotalSeconds;
            bool available = player.zeppelinLast == null || elapsed >= ZeppelinCooldown;
            string reward = string.Empty;
            if (available && collect) {
                int slot = random.Next(8);
                reward = slot == 2 ? "TC1" : (slot == 6 ? "COLA10" : "CNB");
                if (reward == "COLA10") {
                    player.rc += 10;
                } else {
                    GSServer.Grant(player, reward, 1);
                }
                player.zeppelinLast = DateTime.UtcNow;
                elapsed = 0;
            }
            return Script(new Dictionary<string, object> { { "available", available }, { "reward", reward }, { "elapsedLast", elapsed } });
        }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        protected override Dictionary<string, object> Answer()
        {
            return GSServer.ForPlayer(player => {
                Dictionary<string, object> goods = new Dictionary<string, object>();
                foreach (KeyValuePair<string, long> good in player.goods) {
                    if (good.Value > 0) {
                        goods[good.Key] = good.Value;
                    }
                }
                return new Dictionary<string, object> {
                    { "userId", GSServer.userId },
                    { "currencies", new Dictionary<string, object> { { "RC", player.rc } } },
                    { "virtualGoods", goods } };
            });
        }
    }

    /// <summary>Analytics are accepted from a logged-in player and kept nowhere.</summary>
    public class AnalyticsRequest : GSTypedRequest<AnalyticsRequest, AnalyticsResponse>
    {
        public AnalyticsRequest SetKey(string key) { return this; }
        public AnalyticsRequest SetData(GSRequestData data) { return this; }

        protected override Dictionary<string, object> Answer()
        {
            return GSServer.ForPlayer(player => new Dictionary<string, object>());
        }
    }

    /// <summary>
    /// Virtual goods sold for the RC currency. Goods without a price here (TC100, IU, and those
    /// only ever granted: SP1, SP2, TC1, CNB) are not for sale.
    /// </summary>
    public class BuyVirtualGoodsRequest : GSTypedRequest<BuyVirtualGoodsRequest, BuyVirtualGoodResponse>
    {
        private static readonly Dictionary<string, long> prices = new Dictionary<string, long> {
            { "TC2", 10 }, { "TC24", 90 }, { "D4", 20 }, { "D24", 100 }, { "PB", 20 }, { "CHT", 150 },
            { "RK", 200 }, { "IR", 5 }, { "CN1", 20 }, { "CN2", 50 }, { "CN3", 100 } };

        private string currencyShortCode, shortCode;
        private long quantity = 1;

        public BuyVirtualGoodsRequest SetCurrencyShortCode(string currencyShortCode)
        {
            this.currencyShortCode = currencyShortCode;
            return this;
        }

        public BuyVirtualGoodsRequest SetQuantity(long quantity)
        {
            this.quantity = quantity;
            return this;
        }

        public BuyVirtualGoodsRequest SetShortCode(string shortCode)
        {
            this.shortCode = shortCode;
            return this;
        }

        protected override Dictionary<string, object> Answer()
        {
            return GSServer.ForPlayer(player => {
                long price;
                if (currencyShortCode != "RC" || shortCode == null || !prices.TryGetValue(shortCode, out price) || quantity < 1) {
                    return GSServer.Error("shortCode", "INVALID");
                }
                if (player.rc < price * quantity) {
                    return GSServer.Error("currency", "INSUFFICIENT_FUNDS");
                }
                player.rc -= price * quantity;
                GSServer.Grant(player, shortCode, quantity);
                return new Dictionary<string, object> { { "boughtItems", new List<object> {
                    new Dictionary<string, object> { { "shortCode", shortCode }, { "quantity", quantity } } } } };
            });
        }
    }

    public class ConsumeVirtualGoodRequest : GSTypedRequest<ConsumeVirtualGoodRequest, ConsumeVirtualGoodResponse>
    {
        private string shortCode;
        private long quantity = 1;

        public ConsumeVirtualGoodRequest SetQuantity(long quantity)
        {
            this.quantity = quantity;
            return this;
        }

        public ConsumeVirtualGoodRequest SetShortCode(string shortCode)
        {
            this.shortCode = shortCode;
            return this;
        }

        protected override Dictionary<string, object> Answer()
        {
            return GSServer.ForPlayer(player => {
                long held;
                if (shortCode == null || !player.goods.TryGetValue(shortCode, out held) || quantity < 1 || held < quantity) {
                    return GSServer.Error("quantity", "INSUFFICIENT_QUANTITY");
                }
                player.goods[shortCode] = held - quantity;
                return new Dictionary<string, object>();
            });
        }
    }

    /// <summary>
    /// Real-money purchases: billing never takes a payment here, so none can be verified and
    /// every one is refused.
    /// </summary>
    public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest SetSignature(string signature) { return this; }
        public GooglePlayBuyGoodsRequest SetSignedData(string signedData) { return this; }

        protected override Dictionary<string, object> Answer()
        {
            return GSServer.Error("verificationError", "1");
        }
    }
}
