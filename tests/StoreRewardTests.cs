/*
 * Tests the store, the TV ad boost, the daily reward, the zeppelin crate and wheel, the drill ad
 * and the prestige ad, all through button clicks. Economy sets up a map, writes fields on the
 * mocked server profile and relaunches the game so that the values are loaded. Play advances ticks
 * or frames so that delayed callbacks finish. Each test then compares local game data with the
 * server copy read back through Economy.ServerRC.
 */
using System;
using System.Linq;
using GameSparks.Core;
using Xunit;
using meldenex.control;
using meldenex.industry;
using meldenex.ui.panels;
using meldenex.utils;

namespace Game.Tests
{
    public class StoreRewardTests
    {
        [Fact]
        public void ABoosterBoughtWithRocketColaIsActivatedAndOneShortOfColaOrUnpaidIsRefused()
        {
            Economy.Fresh();
            // The server's "rc" field is read as cola on relaunch, as the next assertion shows.
            Economy.Server(p => p["rc"] = 15);
            GameControl game = Economy.Relaunch();
            UIStore store = game.uiGame.store;
            Assert.Equal(15, game.gameData.cola);

            game.uiGame.openShop.onClick.Invoke();
            // Two crystals cost ten cola here: 15 becomes 5, both locally and on the server.
            store.BuyCrystals2.onClick.Invoke();
            Play.Frames(10);
            Assert.Equal(2, (int)game.gameData.crystals);
            Assert.Equal(5, game.gameData.cola);
            Assert.Equal(5, Economy.ServerRC());
            Assert.True(game.uiGame.succesfulPurchase.gameObject.activeSelf);

            game.uiGame.openShop.onClick.Invoke();
            // Five cola is short of the ten needed, so the purchase is refused and the server
            // value stays 5.
            store.BuyCrystals2.onClick.Invoke();
            Play.Frames(10);
            Assert.True(game.uiGame.notEnoughCola.gameObject.activeSelf);
            Assert.Equal(5, Economy.ServerRC());

            // A real-money pack that billing never charged grants nothing.
            double cash = Play.map.cash;
            game.uiGame.starterPack.onClick.Invoke();
            store.specialPack1.onClick.Invoke();
            Play.Frames(10);
            // Cash and crystals are compared with their values before the click, so any grant
            // would show.
            Assert.Equal(cash, Play.map.cash);
            Assert.Equal(2, (int)game.gameData.crystals);
        }

        [Fact]
        public void TheStoreRefusesOfflineAndTheProductionBoostStaysAPermanentMultiplier()
        {
            Economy.Extractor();
            Economy.Server(p => p["rc"] = 40);
            GameControl game = Economy.Relaunch();
            UIStore store = game.uiGame.store;

            // With GameSparks reported unavailable, both store purchases must be refused before
            // anything is charged.
            GS.GameSparksAvailable(false);
            game.uiGame.openShop.onClick.Invoke();
            store.BuyBoost.onClick.Invoke();
            // Refused by the store itself, which stays open; then a cola pack is refused as well.
            Assert.True(store.gameObject.activeSelf);
            // The label is cleared first so that the assertion only sees text written by the cola
            // purchase.
            game.uiGame.alert.label2.text = "";
            game.uiGame.buyCola.onClick.Invoke();
            store.cola1.onClick.Invoke();
            Play.Frames(10);
            Assert.Equal("You need to be online to use The Shop!", game.uiGame.alert.label2.text);
            Assert.Equal(40, Economy.ServerRC());
            Assert.Equal(1, game.gameData.boostMultiplier);

            GS.GameSparksAvailable(true);
            // Once online, the boost costs 20 cola: 40 becomes 20, and the multiplier goes from 1
            // to 2.
            store.BuyBoost.onClick.Invoke();
            Play.Frames(10);
            Assert.Equal(2, game.gameData.boostMultiplier);
            Assert.Equal(20, game.gameData.cola);
            ExtractorBuilding extractor = (ExtractorBuilding)Play.map.GetTile(2, -1).building;
            long stored = extractor.storage.stored;
            // One tick now adds 2 units to the extractor's storage, which shows the multiplier
            // applied to production.
            Play.Ticks(1);
            Assert.Equal(stored + 2, extractor.storage.stored);
            // The multiplier is read from a fresh relaunch, so it must have been saved.
            Assert.Equal(2, Economy.Relaunch().gameData.boostMultiplier);
        }

        [Fact]
        public void TheTVAdDoublesIncomeWhileTheBoostCountsDownUpToTheCap()
        {
            Economy.Extractor(sell: true);
            Play.Ticks(1);
            // The income rate is taken after one tick, before any boost, as the baseline to
            // double.
            double perTick = Play.map.moneyPS;
            GameControl game = Play.game;
            UITVPanel tv = game.uiGame.tvPanel;

            game.uiGame.tvBoost.OpenTV.onClick.Invoke();
            tv.WatchAd.onClick.Invoke();
            Play.Ticks(10);
            Assert.True(game.gameData.tvBoost);
            // Compared to six decimal places, since the boosted rate is a product of doubles.
            Assert.Equal(2 * perTick, Play.map.moneyPS, 6);
            // The boost time is read after the ten ticks have counted it down.
            Assert.Equal(14390, game.gameData.boostTVTime);

            // Over four hours the panel offers no more ads.
            Assert.True(tv.WatchAd.interactable);
            tv.WatchAd.onClick.Invoke();
            Assert.False(tv.WatchAd.interactable);
            Assert.True(tv.MaxLabel.gameObject.activeSelf);
        }

        [Fact]
        public void TheDailyRewardShownAfterALoadPaysTheDaysBonusOnceADay()
        {
            Economy.Fresh();
            GameControl game = Economy.Relaunch();
            UIDailyReward daily = game.uiGame.dailyReward;
            Assert.True(daily.gameObject.activeSelf);
            // The bonus is computed from cashSession before Collect runs, since collecting changes
            // the cash.
            double cash = Play.map.cash, bonus = Play.map.cashSession * 0.123f;
            daily.Collect.onClick.Invoke();
            Play.Frames(10);
            Assert.Equal(cash + bonus, Play.map.cash, 3);
            Assert.False(daily.gameObject.activeSelf);
            // A relaunch on the same day must not show the panel again.
            Assert.False(Economy.Relaunch().uiGame.dailyReward.gameObject.activeSelf);

            // The next day the slots read Day 1 to 8: the first collected, today's the gold Collect pays.
            Economy.Server(p => p["dailyLast"] = DateTime.UtcNow.Date.AddDays(-1).ToString("yyyy-MM-dd'T'00:00:00'Z'"));
            daily = Economy.Relaunch().uiGame.dailyReward;
            string gold = Formater.FormatNumber(Play.map.cashSession * 0.123f, true);
            Assert.Equal(new[] { "Day 1 Collected!", "Day 2 " + gold, "Day 3 x 1", "Day 4 Bonus!", "Day 5 Bonus!", "Day 6 x 2", "Day 7 Bonus!", "Day 8 10" },
                daily.rewards.Select(slot => slot.labelDay.text + " " + slot.labelAmount.text).OrderBy(label => label));
        }

        [Fact]
        public void ATapOnTheZeppelinDropsACrateOfEightPercentAndTheAdSpinsTheWheelOncePerCooldown()
        {
            GameControl game = Economy.Fresh();
            UIZeppelinReward reward = game.uiGame.zeppelinReward;
            // Sixty ticks are enough for the zeppelin to appear.
            Play.Ticks(60);
            Assert.True(game.hexMap.zeppelin.isActive);
            // The crate is 8 % of cashSession; for example, 1,000,000 session cash gives 80,000.
            double cash = Play.map.cash, crate = Play.map.cashSession * 0.08f;
            game.DropCrate();
            Assert.False(game.hexMap.zeppelin.isActive);
            Play.Frames(20);
            Assert.Equal(cash + crate, Play.map.cash, 3);

            cash = Play.map.cash;
            double gold = Play.map.cashSession * 0.123f;
            reward.WatchAd.onClick.Invoke();
            Play.Frames(80);
            Assert.True(reward.Reward2.gameObject.activeSelf);
            // The wheel lands on one of three prizes: one crystal, ten cola, or the gold amount
            // added to cash.
            Assert.True(game.gameData.crystals == 1 || game.gameData.cola == 10 || Math.Abs(Play.map.cash - cash - gold) < 0.01);
            reward.Close.onClick.Invoke();

            // The next two shows are skipped; on the next crate the wheel waits out 480 s.
            Play.Ticks(120);
            Assert.False(game.hexMap.zeppelin.isActive);
            Play.Ticks(60);
            Assert.True(game.hexMap.zeppelin.isActive);
            // The last spin is moved 200 s into the past, so 480 − 200 = 280 s are left before the
            // next spin.
            Economy.Server(p => p["zeppelinLast"] = DateTime.UtcNow.AddSeconds(-200).ToString("o"));
            game.DropCrate();
            Play.Frames(20);
            Assert.False(reward.WatchAd.interactable);
            Assert.Equal("Next Spin\nin " + Formater.FormatTimeSingle(280), reward.WatchAdLabel.text);
        }

        [Fact]
        public void TheDrillAdRefillsTheDepositAndThePrestigeAdResetsTheMapForTechPoints()
        {
            ExtractorBuilding extractor = Economy.Extractor(sell: true);
            GameControl game = Play.game;
            // With one unit left, two ticks use up the deposit.
            extractor.tile.resource.remainingDeposits = 1;
            Play.Ticks(2);
            Assert.True(extractor.depleted);
            game.uiGame.controls.extractor.AdReplenish.onClick.Invoke();
            Assert.False(extractor.depleted);
            // The ad refills the deposit to its full total rather than adding a fixed amount.
            Assert.Equal(extractor.tile.resource.totalDeposits, extractor.tile.resource.remainingDeposits);

            Play.Ticks(5);
            // Computed before the reset clears cashSession; for example, 2500 session cash at a
            // tech gold cost of 1000 gives ceil(2.5) = 3 points.
            double points = Math.Ceiling(Play.map.cashSession / Play.map.mapValues.TechGoldCost);
            game.uiGame.openSpecial.onClick.Invoke();
            game.uiGame.specialTech.watchVideo.onClick.Invoke();
            Assert.Equal(points, (double)game.gameData.techPoints);
            Assert.Equal(1, Play.map.resets);
            // Cash returns to the start value also checked on a new install, and the extractor at
            // (2,-1) is removed.
            Assert.Equal(2000000d, (double)Play.map.cash);
            Assert.False(Play.map.GetTile(2, -1).hasBuilding);
            Assert.False(game.uiGame.specialTech.gameObject.activeSelf);
        }
    }
}
