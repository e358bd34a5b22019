using System;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using meldenex.control;
using meldenex.data;
using meldenex.industry;
using meldenex.serialize;
using meldenex.ui.panels;

namespace Game.Tests
{
    /// <summary>What the time and store tests share: a first extractor, time away, the server's file.</summary>
    internal static class Economy
    {
        /// <summary>A new install with the tutorial skipped.</summary>
        public static GameControl Fresh()
        {
            GameControl game = Play.NewInstall();
            game.uiGame.taskOverlays.Tutorial.Skip.onClick.Invoke();
            return game;
        }

        /// <summary>A new install with an extractor on the tutorial's wood tile, selling when asked.</summary>
        public static ExtractorBuilding Extractor(bool sell = false)
        {
            GameControl game = Fresh();
            game.OnSelectTile(Play.map.GetTile(2, -1));
            game.uiGame.controls.create.Extractor.onClick.Invoke();
            if (sell)
                game.uiGame.controls.extractor.buildingModeSlider.value = (float)BuildingMode.Sell;
            return (ExtractorBuilding)Play.map.GetTile(2, -1).building;
        }

        /// <summary>The app sent to the background and brought back the given seconds later.</summary>
        public static void AwayFor(int seconds)
        {
            EngineHost.Pause(true);
            Play.game.gameData.lastPauseTime = Play.game.gameData.lastPauseTime.AddSeconds(-seconds);
            EngineHost.Pause(false);
        }

        /// <summary>
        /// Saves as the autosave does (its 5 s throttle counts wall time, which tests do not wait
        /// for), then dates the save the given seconds back.
        /// </summary>
        public static void SavedAgo(int seconds)
        {
            SaveLoadManager.Save();
            string json = Encoding.ASCII.GetString(LZF_Decompress.Decompress(ObscuredPrefs.GetByteArray(Fields.Map)));
            json = Regex.Replace(json, "(\"" + Fields.LastTimeStamp + "\":\"?)(\\d+)", m => m.Groups[1].Value + (long.Parse(m.Groups[2].Value) - seconds * TimeSpan.TicksPerSecond));
            ObscuredPrefs.SetByteArray(Fields.Map, LZF_Compress.Compress(Encoding.ASCII.GetBytes(json)));
        }

        /// <summary>Saved now, then the program stopped and started; the account is read half a second after the load.</summary>
        public static GameControl Relaunch()
        {
            SavedAgo(0);
            Play.Restart();
            Play.Frames(10);
            return Play.game;
        }

        /// <summary>Changes this player's entry in the server's file (see GSServer).</summary>
        public static void Server(Action<JsonObject> edit)
        {
            string path = Path.Combine(Play.DataPath, "gamesparks.json");
            JsonObject store = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            JsonObject player = store["players"][(string)store["deviceUser"]].AsObject();
            edit(player);
            File.WriteAllText(path, store.ToJsonString());
        }

        public static long ServerRC()
        {
            long rc = 0;
            Server(p => rc = (long)p["rc"]);
            return rc;
        }
    }

    public class TimeTests
    {
        [Fact]
        public void ComingBackFiveMinutesAfterTheLastSaveAddsWhatTheEconomyEarnedAndTheAdDoublesIt()
        {
            Economy.Extractor(sell: true);
            Play.Ticks(1);
            double perTick = Play.map.moneyPS;
            Economy.SavedAgo(300);
            GameControl game = Play.Restart();
            double cash = Play.map.cash, session = Play.map.cashSession;
            Assert.True(game.uiGame.timeTravel.gameObject.activeSelf);

            Play.Frames(61, 0f);
            Assert.False(game.uiGame.timeTravel.gameObject.activeSelf);
            Assert.InRange(game.warp.seconds, 300, 302);
            Assert.Equal(game.warp.seconds * perTick, game.warp.earnedCash, 6);
            Assert.Equal(cash + game.warp.earnedCash, Play.map.cash, 6);
            UIResume resume = game.uiGame.resume;
            Assert.True(resume.gameObject.activeSelf);
            Assert.Equal("You were away for 05 minutes", resume.TimeLabel.text);

            // Once, as a bonus that is not session cash.
            resume.watchAd.onClick.Invoke();
            Assert.Equal(cash + 2 * game.warp.earnedCash, Play.map.cash, 6);
            Assert.Equal(session + game.warp.earnedCash, Play.map.cashSession, 6);
            Assert.False(resume.watchAd.interactable);
        }

        [Fact]
        public void TheTimeMachineSpendsACrystalForEachHourOfProduction()
        {
            Economy.Extractor(sell: true);
            Economy.Server(p => p["goods"]["TC1"] = 3);
            GameControl game = Economy.Relaunch();
            Play.Ticks(1);
            double perTick = Play.map.moneyPS, cash = Play.map.cash;
            Assert.Equal(3, (int)game.gameData.crystals);

            game.uiGame.openTimeMachine.onClick.Invoke();
            Play.Frames(1, 0f);
            UITimeMachine machine = game.uiGame.timeMachine;
            machine.timeAmount.value = 4;
            Assert.False(machine.confirm.interactable);
            machine.timeAmount.value = 2;
            machine.confirm.onClick.Invoke();
            Assert.Equal(1, (int)game.gameData.crystals);

            Play.Frames(61, 0f);
            Assert.Equal(7200, game.warp.seconds);
            Assert.Equal(cash + 7200 * perTick, Play.map.cash, 3);
        }

        [Fact]
        public void OfflineTimeCountsOnlyAfterThirtySecondsAndAtMostTwelveHours()
        {
            GameControl game = Play.NewInstall();
            Economy.AwayFor(30);
            Assert.False(game.uiGame.timeTravel.gameObject.activeSelf);
            Economy.AwayFor(13 * 3600);
            Assert.True(game.uiGame.timeTravel.gameObject.activeSelf);
            Assert.Equal(43200, game.warp.seconds);

            Economy.SavedAgo(13 * 3600);
            Assert.Equal(43200, Play.Restart().warp.seconds);
        }

        /// <summary>Issue 8: a warp of n seconds makes what n ticks make.</summary>
        [Fact]
        public void ATimeTravelEarnsAndStoresWhatTheSameTicksDoTheTVBoostEndingOnTheWay()
        {
            // Six hundred seconds fill the extractor's storage (500) and sell the rest.
            ExtractorBuilding extractor = Economy.Extractor();
            double start = Play.map.cash;
            Play.Ticks(600);
            double[] ticked = { Play.map.cash - start, extractor.storage.stored, extractor.tile.resource.remainingDeposits };
            Assert.True(ticked[0] > 0);

            extractor = Economy.Extractor();
            start = Play.map.cash;
            Economy.AwayFor(600);
            Play.Frames(61, 0f);
            Assert.Equal(ticked, new double[] { Play.map.cash - start, extractor.storage.stored, extractor.tile.resource.remainingDeposits });

            // Four hours of doubled sales, then one hour of plain ones.
            GameControl game = Play.game;
            game.uiGame.controls.extractor.buildingModeSlider.value = (float)BuildingMode.Sell;
            Play.Ticks(1);
            double perTick = Play.map.moneyPS;
            game.uiGame.tvBoost.OpenTV.onClick.Invoke();
            game.uiGame.tvPanel.WatchAd.onClick.Invoke();
            start = Play.map.cash;
            Economy.AwayFor(18000);
            Play.Frames(61, 0f);
            Assert.Equal(start + (14400 * 2 + 3600) * perTick, Play.map.cash, 3);
            Assert.False(game.gameData.tvBoost);
        }
    }
}
