/*
 * Connects the game to the GameSparks backend. Start subscribes to availability changes; whenever
 * the service becomes available while the client is not logged in, a device authentication is
 * sent, and on success control passes to AndroidControl. FinishLoginSuccess and FinishLoginFail
 * set isClientLoggedIn, and most requests return silently until it is true. Once logged in, the
 * class sends log events for daily and Zeppelin rewards and for cloud save and load, and it buys
 * and consumes virtual goods that turn into boosters through GameControl.game.ActivateBooster.
 * UpdatePlayer refreshes the account, syncing cola and the boost multiplier into GameData and
 * consuming any goods still owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.Advertisements;
using DG.Tweening;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

using meldenex.data;
using meldenex.control.platforms;

namespace meldenex.control
{
    public class GameSparksControl : MonoBehaviour
    {
        public Sprite offlineIcon;

        /// <summary>
        /// Set only by FinishLoginSuccess and FinishLoginFail. It gates reward checks, loading,
        /// analytics, purchases and account refreshes.
        /// </summary>
        public bool isClientLoggedIn;
        /// <summary>
        /// Set to true by a successful device authentication.
        /// </summary>
        public bool isDeviceLoggedIn;
		/// <summary>
		/// hasMapData, mapData and coins are filled by LoadData from the LOAD_GAME response.
		/// </summary>
		public bool hasMapData;
		public string mapData;
		public string coins;

        public string userID;
        public long playTime;
        /// <summary>
        /// Mirrors the account's RC currency balance, copied into GameData.cola on each account
        /// refresh.
        /// </summary>
        public int RocketCola;

        public GameObject platformGO;
		public IPlatform platform;

        /// <summary>
        /// Static, so isOnline can be read without a reference to the component. It is updated at
        /// Start and on each availability event.
        /// </summary>
        private static bool _isOnline;
        public static bool isOnline { get{ return _isOnline; } }

        /// <summary>
        /// Throttle flag for LogError, cleared 5 seconds after an error is sent.
        /// </summary>
        private bool errorLogged = false;

        // Use this for initialization

        void Start()
        {
            // platformGO must carry a component implementing IPlatform.
            platform = platformGO.GetComponent<IPlatform>();

            isClientLoggedIn = false;
            isDeviceLoggedIn = false;

            // Subscribes before reading GS.Available, so later availability changes also update
            // _isOnline.
            GameSparks.Core.GS.GameSparksAvailable += AvailableChange;
            _isOnline = GameSparks.Core.GS.Available;
        }

        /// <summary>
        /// Runs on every availability event. Each time the service comes back while the client is
        /// not logged in, another device authentication is started.
        /// </summary>
        private void AvailableChange(bool available)
        {
            Debug.Log("AvailableChange " + available);

            _isOnline = available;
            if (_isOnline && !isClientLoggedIn) {
                LoginAndroid();
            }
        }

        /// <summary>
        /// Both outcomes notify GameControl.game the same way; the receiver tells them apart
        /// through isClientLoggedIn.
        /// </summary>
        public void FinishLoginSuccess()
        {
            Debug.Log("FinishLoginSuccess");
            isClientLoggedIn = true;
            GameControl.game.GameSparksLoggedIn();
        }

        public void FinishLoginFail()
        {
            Debug.Log("FinishLoginFail");
            isClientLoggedIn = false;
            GameControl.game.GameSparksLoggedIn();
        }

        /// <summary>
        /// Uses the Play Games server auth code and display name. SetSwitchIfPossible asks
        /// GameSparks to switch to an existing player linked to that account.
        /// </summary>
        public void LoginGooglePlay()
        {
            string authCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
            string displayName = GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName();

            GooglePlayConnectRequest request = new GooglePlayConnectRequest();
            request.SetCode(authCode).SetRedirectUri("http://www.gamesparks.com/oauth2callback").SetDisplayName(displayName).SetSwitchIfPossible(true);
            request.Send(OnLoginGooglePlay, OnLoginGooglePlay, 10);
        }

        private void OnLoginGooglePlay(AuthenticationResponse result)
        {
            OnLoginSuccess(result);
        }

        /// <summary>
        /// Success goes to OnLoginSuccessAndroid, which hands off to AndroidControl; failure logs
        /// the response and calls FinishLoginFail.
        /// </summary>
        public void LoginAndroid()
        {
            Debug.Log("DeviceAuthenticationRequest");
            DeviceAuthenticationRequest authRequest = new DeviceAuthenticationRequest();
            authRequest.Send(OnLoginSuccessAndroid, OnLoginFailure);
        }

        IEnumerator RetryConnection()
        {
            do {
                yield return new WaitForSeconds(30);

                DeviceAuthenticationRequest authRequest = new DeviceAuthenticationRequest();
                authRequest.Send(OnLoginSuccessAndroid, OnLoginFailure);

                if (isDeviceLoggedIn == true) {
                    break;
                }
            } while (isDeviceLoggedIn == false);
        }

        void OnLoginSuccessAndroid(AuthenticationResponse result)
        {
            Debug.Log("DeviceLogin Succesful");
            isDeviceLoggedIn = true;
            AndroidControl.android.LoginGP();
        }

        /// <summary>
        /// With collect false it only asks whether the reward is available and shows the dialog
        /// with the streak. With collect true it refreshes the account, where the granted goods are
        /// consumed. When the reward is not available, nothing happens.
        /// </summary>
        public void CheckDailyReward(bool collect = false)
        {
            if (!isClientLoggedIn) {
                return;
            }

            var request = new LogEventRequest();
            request.SetEventKey("DLY");
            // The flag is sent as the text "true" or "false".
            request.SetEventAttribute("collect", (!collect ? "false" : "true"));
            request.Send((response) => {
                if (!response.HasErrors) {
                    bool available = System.Convert.ToBoolean(response.ScriptData.GetBoolean("available"));
                    int daysInARow = System.Convert.ToInt32(response.ScriptData.GetInt("daysInARow"));
                    if (available) {
                        if (collect) {
                            UpdatePlayer();
                        } else {
                            GameControl.game.ShowDailyReward(daysInARow);
                        }
                    }
                } else {
                    Debug.Log("Error getting daily reward...");
                }
            });
        }

        /// <summary>
        /// A success flag in the response sets a save status line with the current time. A false
        /// flag reports a cloud error, while a response with errors is only logged.
        /// </summary>
        public void SaveGame (string map, string coins, long playTime, string version)
        {
            var request = new LogEventRequest ();
            request.SetEventKey ("SAVE_GAME").SetEventAttribute ("MAP", map).SetEventAttribute ("COINS", coins).SetEventAttribute ("TIME", playTime).SetEventAttribute ("VER", version);
            request.Send ((response) => {
                if (!response.HasErrors) {
					bool success = response.ScriptData.GetBoolean("success").Value;
					if (success)
                        GameControl.game.OnSaveRemote("Last Save: " + DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString());
					else
                        GameControl.game.OnSaveRemote("Error Saving to Cloud!");
				}
                else {
                    Debug.Log ("Error Saving Player Data...");
				}
			});
		}
		
		/// <summary>
		/// hasMapData is cleared first so stale data is not used. Every path ends in exactly one
		/// OnGameSparksLoaded call: not logged in, a response error, or through LoadData.
		/// </summary>
		public void LoadGame ()
        {
            hasMapData = false;

            if (!isClientLoggedIn) {
                GameControl.game.OnGameSparksLoaded();
                return;
            }

            new LogEventRequest().SetEventKey("LOAD_GAME").Send((response) => {
				if (!response.HasErrors) {
					LoadData (response.ScriptData.GetGSData("player_Data"));
				} else {
                    Debug.Log ("Error Loading Player Data...");
                    GameControl.game.OnGameSparksLoaded();
                }
            });
        }

        /// <summary>
        /// The callback gets true when GameSparks accepts the signed purchase data, after which the
        /// account is refreshed so the bought goods are consumed.
        /// </summary>
        public void GooglePlayValidatePurchace(string inAppPurchaseData, string inAppDataSignature, Action<bool> onValidatePurchase)
        {
            new GooglePlayBuyGoodsRequest()
                .SetSignature(inAppDataSignature)
                .SetSignedData(inAppPurchaseData)
                .Send((response) =>
                {
                    if (!response.HasErrors) {
                        onValidatePurchase(true);
                        UpdatePlayer();
                    }
                    else {
                        onValidatePurchase(false);
                    }
                });
        }

        /// <summary>
        /// If not logged in, the callback is never invoked. The callback gets elapsedLast only when
        /// the reward is unavailable, 0 when it is available, and (false, empty, 0) when the
        /// response has errors.
        /// </summary>
        public void CheckZeppelinReward (bool collect, Action<bool, string, int> availableCallback)
        {
            if (!isClientLoggedIn) {
                return;
            }

            var request = new LogEventRequest ();
            request.SetEventKey ("Zeppelin").SetEventAttribute ("collect", (!collect ? "false" : "true"));
            request.Send ((response) => {
                if (!response.HasErrors) {
                    bool available = response.ScriptData.GetBoolean("available").Value;
                    string bonus = response.ScriptData.GetString("reward");
                    int elapsedLast = response.ScriptData.GetInt("elapsedLast").Value;
                    if (available)
                        availableCallback(available, bonus, 0);
                    else
                        availableCallback(available, bonus, elapsedLast);
                } else {
                    availableCallback(false, string.Empty, 0);
                }
            });
        }
		
		/// <summary>
		/// Map data counts as present only when playerMap exists and is non-empty. Coins and play
		/// time are read only in that case, and null data leaves every field unchanged.
		/// </summary>
		private void LoadData (GSData data)
        {
			if (data != null) {
				hasMapData = data.ContainsKey("playerMap");
				if (hasMapData) {
					mapData = data.GetString("playerMap");
		            hasMapData = mapData.Length > 0;
					coins = data.GetString("playerCoins");
                    playTime = data.GetLong("playerTime").Value;
				} else {
					mapData = string.Empty;
				}
			}

            GameControl.game.OnGameSparksLoaded();
		}

        public void LoadGameUserId (string userId)
        { 
            return;
        }
        
		/// <summary>
		/// requestingDetails allows one pending refresh at a time. Calls made during the 0.5 second
		/// delay or before the response arrives are dropped.
		/// </summary>
		public void UpdatePlayer ()
        {
            if (!isClientLoggedIn) {
                return;
            }

			if (requestingDetails) {
				return;
			}
			
			requestingDetails = true;
			
			requestingDetails = true;
			// DOVirtual.DelayedCall from DOTween runs the account request after 0.5 seconds.
			DOVirtual.DelayedCall(0.5f, () => {
				var request = new AccountDetailsRequest();
	            request.Send((response) => {
					OnAcountDetails (response);
				});
			});
        }

        /// <summary>
        /// Clears the pending flag, then syncs the cola balance and goods. Any exception while
        /// reading the response is caught and ignored, keeping the values set before it.
        /// </summary>
        private void OnAcountDetails (AccountDetailsResponse obj)
        {
            if (!isClientLoggedIn) {
                return;
            }

            requestingDetails = false;

			try {
                bool hasGoods = false;

				userID = obj.UserId;
                RocketCola = (int)obj.Currencies.GetInt("RC");

                GameControl.game.gameData.cola = RocketCola;

				// The store label is refreshed only while the store is open; otherwise it is set
				// when the store is next shown.
				if (GameControl.game.uiGame.store.gameObject.activeSelf) {
					GameControl.game.uiGame.store.colaAmount.text = RocketCola.ToString();
				}
				
                // Each owned good is handled by short code. Owning 2 PB gives a boost multiplier
                // of 3, while every other good is consumed once per unit owned, for example three
                // ConsumeItem calls for a count of 3.
                foreach (string key in obj.VirtualGoods.BaseData.Keys) {
                    int good = int.Parse(obj.VirtualGoods.BaseData[key].ToString());
					if (key == "PB") {
						GameControl.game.gameData.boostMultiplier = good + 1;
						GameControl.game.uiGame.store.UpdateBoostAmount();
					} else {
                        for (int i=0; i<good; i++) {
                            ConsumeItem(key);
                            hasGoods = true;
                        }
                    }
                }

                // After consuming goods, the account is fetched again so counts and balances
                // reflect the consumption.
                if (hasGoods) {
                    UpdatePlayer();
                }
			} catch (Exception) {
			}
		}

        bool requestingDetails = false;

        /// <summary>
        /// Sends at most one error event per 5 seconds, and tabs and line breaks are stripped from
        /// the stack trace before it is sent.
        /// </summary>
        public void LogError (string message, string stackTrace)
        {
            if (!isClientLoggedIn) {
                return;
            }

            if (errorLogged) {
                return;
            }

            errorLogged = true;
            string eventKey = "Error";
            var eventAttributes = new Dictionary<string, object>();
            eventAttributes.Add("Message", message);
            eventAttributes.Add("StackTrace", Regex.Replace(stackTrace, @"\t|\n|\r", ""));
            LogEvent(eventKey, eventAttributes);
            DOVirtual.DelayedCall(5f, ()=> {
                errorLogged = false;
            });
        }

        /// <summary>
        /// Sends the same key to GameSparks analytics and Unity Analytics; the GameSparks response
        /// is ignored.
        /// </summary>
        public void LogEvent (string key)
        {
            if (!isClientLoggedIn) {
                return;
            }

            var request = new AnalyticsRequest().SetKey(key);
            request.Send((response) => {
            });
            UnityEngine.Analytics.Analytics.CustomEvent(key);
        }

        public void LogEvent (string key, Dictionary<string, object> dictionary)
        {
            if (!isClientLoggedIn) {
                return;
            }

            var request = new AnalyticsRequest().SetKey(key).SetData(new GSRequestData(dictionary));
            request.Send((response) => {
            });
            UnityEngine.Analytics.Analytics.CustomEvent(key, dictionary);
        }

        /// <summary>
        /// Requires login and connectivity and buys one unit paid in RC. A booster with no short
        /// code in the switch sends nothing.
        /// </summary>
        public void BuyItem (BoosterType booster)
        {
            if (!isClientLoggedIn) {
                return;
            }

            if (!_isOnline) {
                GameControl.game.uiGame.ShowAlert(offlineIcon, "You need to be online to use The Shop!");
                return;
            }

            string shortCode = string.Empty;
            switch (booster) {
                case BoosterType.TimeCrystals2: shortCode = "TC2"; break;
                case BoosterType.TimeCrystals24: shortCode = "TC24"; break;
                case BoosterType.TimeCrystals100: shortCode = "TC100"; break;
                case BoosterType.DoubleProduction4: shortCode = "D4"; break;
                case BoosterType.ProductionBoost: shortCode = "PB"; break;
                case BoosterType.DoubleProduction24: shortCode = "D24"; break;
                case BoosterType.ChangeTile: shortCode = "CHT"; break;
                case BoosterType.ResetKeep: shortCode = "RK"; break;
                case BoosterType.InstaReplenish: shortCode = "IR"; break;
                case BoosterType.InstaUpgrade: shortCode = "IU"; break;
                case BoosterType.Coins1: shortCode = "CN1"; break;
                case BoosterType.Coins2: shortCode = "CN2"; break;
                case BoosterType.Coins3: shortCode = "CN3"; break;
                default: break;
            }

            if (shortCode != string.Empty) {
                var buyGoodsRequest = new BuyVirtualGoodsRequest();
                buyGoodsRequest.SetCurrencyShortCode("RC").SetQuantity(1).SetShortCode(shortCode).Send((response) => {
                    if (!response.HasErrors) {
                        // Bought items are consumed right away so their boosters take effect. PB
                        // is skipped by ConsumeItem, so it gets its own event, success dialog and
                        // account refresh.
                        foreach (var item in response.BoughtItems) {
                            ConsumeItem(item.ShortCode);
                        }

                        if (shortCode == "PB") {
                            string eventKey = "Booster";
                            var eventAttributes = new Dictionary<string, object>();
                            eventAttributes.Add("Name", booster.ToString());
                            LogEvent(eventKey, eventAttributes);
                            GameControl.game.uiGame.succesfulPurchase.Open(booster, string.Empty);
                            UpdatePlayer();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// PB is never consumed, because OnAcountDetails derives boostMultiplier from the number of
        /// PB goods owned.
        /// </summary>
        void ConsumeItem(string shortCode)
        {
            if (!isClientLoggedIn) {
                return;
            }

            if (shortCode == "PB") return;

            var consume = new ConsumeVirtualGoodRequest();
            consume.SetQuantity(1).SetShortCode(shortCode).Send((response) => {
                if (!response.HasErrors) {
                    // Also maps short codes that BuyItem never buys, such as SP1, SP2, TC1 and
                    // CNB, which can still arrive through account details. Unknown codes are
                    // consumed with no booster.
                    switch (shortCode) {
                        case "TC2": GameControl.game.ActivateBooster(BoosterType.TimeCrystals2); break;
                        case "TC24": GameControl.game.ActivateBooster(BoosterType.TimeCrystals24); break;
                        case "TC100": GameControl.game.ActivateBooster(BoosterType.TimeCrystals100); break;
                        case "D4": GameControl.game.ActivateBooster(BoosterType.DoubleProduction4); break;
                        case "D24": GameControl.game.ActivateBooster(BoosterType.DoubleProduction24); break;
                        case "CHT": GameControl.game.ActivateBooster(BoosterType.ChangeTile); break;
                        case "RK": GameControl.game.ActivateBooster(BoosterType.ResetKeep); break;
                        case "IR": GameControl.game.ActivateBooster(BoosterType.InstaReplenish); break;
                        case "IU": GameControl.game.ActivateBooster(BoosterType.InstaUpgrade); break;
                        case "SP1": GameControl.game.ActivateBooster(BoosterType.SpecialPack1); break;
                        case "SP2": GameControl.game.ActivateBooster(BoosterType.SpecialPack2); break;
                        case "CN1": GameControl.game.ActivateBooster(BoosterType.Coins1); break;
                        case "CN2": GameControl.game.ActivateBooster(BoosterType.Coins2); break;
                        case "CN3": GameControl.game.ActivateBooster(BoosterType.Coins3); break;
                        case "TC1": GameControl.game.ActivateBooster(BoosterType.TimeCrystal); break;
                        case "CNB": GameControl.game.ActivateBooster(BoosterType.CoinsAssist); break;
                        default: break;
                    }

                    // Each successful consumption triggers an account refresh; overlapping
                    // refreshes are merged by the requestingDetails guard.
                    UpdatePlayer();
                }
            });
        }

        private void OnLoginSuccess(AuthenticationResponse result)
        {
            Debug.Log("GameSpark Login!");
            FinishLoginSuccess();
        }

        private void OnLoginFailure(AuthenticationResponse error)
        {
            Debug.LogWarning("GameSpark Login ERROR!");
            Debug.LogError(error.JSONString);
            FinishLoginFail();
        }
    }
}
