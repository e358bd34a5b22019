/*
 * Drives the game through button handlers and simulation ticks to check several behaviours: city
 * requests and upgrades, unlocking areas with keys, tech levels and the tech tree window, resets
 * that trade session cash for tech points, purchases paid with tech points, rocket launches that
 * open Mars, and how cities choose their requests. Each test starts with NewGameWithoutTutorial
 * and uses helpers imported with using static from TransportTests, such as Build, Factory, Tap, ui
 * and create. A test acts mostly by invoking a button's onClick as a tap would, then advances with
 * Play.Ticks or Play.Frames before it reads state. The game and the current map are always reached
 * through Play, so a test that switches or replaces the map must read Play.map again afterwards.
 */
using System;
using System.Linq;
using Xunit;
using meldenex.assets.values;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.map;
using meldenex.ui.components;
using static Game.Tests.TransportTests;

namespace Game.Tests
{
    public class CityTechTests
    {
        /// <summary>
        /// Read through Play.game rather than Play.map, so the value can still be compared after a
        /// reset replaces the map.
        /// </summary>
        static double TechPoints { get { return Play.game.gameData.techPoints; } }

        [Fact]
        public void ACityRequestDeliveredPaysItsRewardAndAsksForMore()
        {
            NewGameWithoutTutorial();
            Metropolis city = Play.map.metropolisBuildings[0];
            // A wood factory between the tutorial's wood extractor and the city.
            Build<ExtractorBuilding>(2, -1, create.Extractor);
            Factory(1, -1, ResourceType.Wood);
            Assert.Equal(ResourceType.Wood, city.task.resourceType);
            // Cash is taken as lifeTimeCash minus cashSession both before and after the delivery;
            // the change in that difference must equal the request's cashReward.
            double reward = city.task.cashReward, rewards = Play.map.lifeTimeCash - Play.map.cashSession;
            long xp = city.task.xpReward;

            // The loop allows at most 200 ticks for the wood to reach the city and stops as soon
            // as the level changes, so a delivery that never arrives fails the next assertion.
            for (int i = 0; i < 200 && city.level == 0; i++)
                Play.Ticks(1);
            Assert.Equal(1, city.level);
            Assert.Equal(3, city.friendliness);
            Assert.Equal(xp, city.xp);
            Assert.Equal(reward, Play.map.lifeTimeCash - Play.map.cashSession - rewards, 0.01);
            Assert.True(ui.cityReward.animator.GetBool("popup"));
            // A starting city then asks for the second entry of its list.
            Assert.Equal(ResourceType.Coal, city.factoryResource.ingredient1.type);
        }

        [Fact]
        public void ACityUpgradeRunsItsTimeThenRaisesTheAreaBoost()
        {
            NewGameWithoutTutorial();
            Metropolis city = Play.map.metropolisBuildings[0];
            var panel = ui.controls.metropolis;
            Tap(0, 0);
            Play.Ticks(1);
            Assert.False(panel.upgrade.gameObject.activeSelf);

            city.AddXP(city.requieredXp);
            Play.Ticks(1);
            panel.upgrade.onClick.Invoke();
            // After the upgrade button is pressed, the upgrade must still be running after 29
            // ticks and finished after 30, which fixes its length at 30 ticks.
            Play.Ticks(29);
            Assert.True(city.upgrading);
            Play.Ticks(1);
            Assert.Equal(2, city.baseLevel);
            Assert.Equal(1.1f, city.tile.area.boost, 5);

            // The ad ends the next upgrade on the next tick, even across a restart before it.
            city.AddXP(city.requieredXp);
            Play.Ticks(1);
            panel.upgrade.onClick.Invoke();
            panel.upgradeAds.onClick.Invoke();
            meldenex.serialize.SaveLoadManager.Save();
            Play.Restart();
            // The level is read again through Play.map after the restart, not through the old city
            // reference, so the check sees what the loaded game holds.
            Play.Ticks(1);
            Assert.Equal(3, Play.map.metropolisBuildings[0].baseLevel);
        }

        [Fact]
        public void AKeyUnlocksTheNeighbouringArea()
        {
            NewGameWithoutTutorial();
            var unlock = ui.controls.unlock;
            Area east = Play.map.GetArea(0, 1);
            // With no keys the unlock panel shows NotEnough, and pressing unlock leaves the area
            // unexplored.
            Tap(0, 7);
            Assert.True(unlock.NotEnough.activeSelf);
            unlock.unlock.onClick.Invoke();
            Assert.False(east.explored);

            // With one key, the same press spends the key and explores the area. Afterwards the
            // new city already has a request, area (0, 1) is level 2, area (0, -1) is level 3, and
            // an UnlockBuilding stands at (0, 20).
            Play.map.keys = 1;
            unlock.unlock.onClick.Invoke();
            Assert.Equal(0, Play.map.keys);
            Assert.True(east.explored);
            Assert.NotEqual(ResourceType.NULL, Assert.IsType<Metropolis>(Play.map.GetTile(0, 13).building).task.resourceType);
            Assert.Equal(2, east.level);
            Assert.Equal(3, Play.map.GetArea(0, -1).level);
            Assert.IsType<UnlockBuilding>(Play.map.GetTile(0, 20).building);
            // The redrawn map keeps the camera to its tiles and one tile around them.
            var at = Play.map.idTiles.Values.Select(t => HexMap.GetPosition(t.coords.row, t.coords.col)).ToList();
            UnityEngine.Rect bounds = Play.game.gameData.mapBounds;
            Assert.Equal(at.Min(p => p.x) - HexMap.TileWidth, bounds.xMin, 3);
            Assert.Equal(at.Max(p => p.y) + HexMap.TileHeight, bounds.yMax, 3);
        }

        [Fact]
        public void BuildingTheNextTabsResourceRaisesTheTechLevel()
        {
            NewGameWithoutTutorial();
            // The column goes up by one for each building. The four extractors take columns -3 to
            // 0 of row -3, the five factories take columns 1 to 5 of row 3, and the circuit board
            // factory ends up at column 6.
            int col = -3;
            foreach (ResourceType raw in new[] { ResourceType.RawWood, ResourceType.CopperOre, ResourceType.Water, ResourceType.Coal })
            {
                // A deposit of each, as a player would look for.
                Play.map.mapValues.SetBaseResource(Play.map.GetTile(-3, col), raw);
                Build<ExtractorBuilding>(-3, col++, create.Extractor);
            }
            foreach (ResourceType crafted in new[] { ResourceType.Wood, ResourceType.WoodPlanks, ResourceType.Carbon, ResourceType.CopperPlates, ResourceType.CopperWire })
                Factory(3, col++, crafted);
            // Five crafted resources leave the tech level at 1 with no popup; the sixth, the basic
            // circuit board, raises it to 2.
            Assert.Equal(1, Play.map.techLevel);
            Assert.False(ui.techLevelUp.animator.GetBool("popup"));

            Factory(3, col, ResourceType.BasicCircuitBoard);
            Assert.IsType<FactoryBuilding>(Play.map.GetTile(3, col).building);
            Assert.Equal(2, Play.map.techLevel);
            Assert.True(ui.techLevelUp.animator.GetBool("popup"));
            Assert.True(Play.map.mapValues.IsUnlocked(ResourceType.BasicElectronicComponents));

            // The window shows the first tab's page alone with its materials; an item fills the info card.
            ui.openTech.onClick.Invoke();
            Play.Frames(1);
            UITechItemTab[] tabs = Play.game.values.earthValues.techTabs.GetComponentsInChildren<UITechItemTab>(true);
            // The Earth tab set has eight tabs, and the first page holds ten tech items.
            Assert.Equal(8, tabs.Length);
            UITechItem[] items = ShownPage(ResourceType.BasicCircuitBoard).GetComponentsInChildren<UITechItem>(true);
            Assert.Equal(10, items.Length);
            items.First(i => i.TechType == ResourceType.RawWood).ClickArea.onClick.Invoke();
            Assert.Equal("Raw Wood", ui.techTree.tectItemInfo.title.text);
            // A later tab tapped first shows its page's raw materials unlocked, though it was never shown before.
            tabs[4].tabButton.onClick.Invoke();
            Play.Frames(1);
            UITechItem water = ShownPage(ResourceType.F1RocketEngine).GetComponentsInChildren<UITechItem>(true).First(i => i.TechType == ResourceType.Water);
            Assert.True(water.ClickArea.gameObject.activeSelf);
            Assert.False(water.LabelDisabled.gameObject.activeSelf);
            Assert.Equal("Water", water.Label.text);
            tabs[1].tabButton.onClick.Invoke();
            ShownPage(ResourceType.BasicElectronicComponents);

            // The last tab is the top level on both maps: nothing raises the level past it.
            Assert.False(Play.game.values.earthValues.UpdateTechLevel(8, ResourceType.Rocket));
            Assert.False(Play.game.values.marsValues.UpdateTechLevel(8, ResourceType.Freighter));
        }

        /// <summary>The one page the tech tree window shows, which must be the page of that tab.</summary>
        internal static UnityEngine.GameObject ShownPage(ResourceType tab)
        {
            // Assert.Single fails when no page is active or when more than one is, so a window
            // showing two pages at once fails here.
            var shown = Assert.Single(ui.techTree.pagesTypes, p => p.page.activeSelf);
            Assert.Equal(tab, shown.type);
            return shown.page;
        }

        [Fact]
        public void AResetTradesTheSessionCashForTechPointsOnANewMap()
        {
            NewGameWithoutTutorial();
            var special = ui.specialTech;
            Map old = Play.map;
            // A fresh map's lastSpecialLimit is 1e9, and the reset button stays disabled until
            // cash is added below.
            Assert.Equal(1e9, old.lastSpecialLimit);
            // A new train's panel, still waiting for a stop, goes with the old map.
            Build<TrainStation>(2, 1, create.Station);
            Tap(2, 1);
            ui.controls.station.Create.onClick.Invoke();
            ui.openSpecial.onClick.Invoke();
            Assert.False(special.reset.interactable);

            Play.map.AddCash(2.5e9 + 1);
            double session = Play.map.cashSession;
            // One tick after the cash is added is enough for the panel to enable reset.
            Play.Ticks(1);
            Assert.True(special.reset.interactable);
            special.reset.onClick.Invoke();
            special.resetConfirm.confirm.onClick.Invoke();

            Assert.NotSame(old, Play.map);
            Assert.False(ui.controls.train.gameObject.activeSelf);
            // Tech points equal the session cash in millions, rounded up: a session of
            // 2,500,000,001 gives ceil(2500.000001) = 2501.
            Assert.Equal(Math.Ceiling(session / 1e6), TechPoints);
            Assert.Equal(1, Play.map.resets);
            Assert.Equal(1, Play.map.keys);
            Assert.True(ui.techReward.animator.GetBool("popup"));
            // The next reset waits for the session cash of this one.
            Assert.Equal(session, Play.map.lastSpecialLimit);
            ui.openSpecial.onClick.Invoke();
            Assert.False(special.reset.interactable);
        }

        [Fact]
        public void TechPointsBuyBoostGoldAndKeysOnlyWhenTheyCoverThePrice()
        {
            NewGameWithoutTutorial();
            var special = ui.specialTech;
            Play.game.gameData.techPoints = 4000;
            double cash = Play.map.cash + 1e9, session = Play.map.cashSession;
            ui.openSpecial.onClick.Invoke();
            special.boost.onClick.Invoke();
            special.gold.onClick.Invoke();
            special.key.onClick.Invoke();
            // With 4000 points all three purchases go through, and 4000 - 111 - 150 - 3310 leaves
            // 429.
            Assert.Equal(4000 - 111 - 150 - 3310, TechPoints, 3);
            Assert.Equal(1.001f, Play.map.boost, 5);
            // Gold adds 1e9 to cash but leaves cashSession unchanged, so the bought cash adds
            // nothing to the tech points a reset would give.
            Assert.Equal(cash, Play.map.cash);
            Assert.Equal(session, Play.map.cashSession);
            Assert.Equal(1, Play.map.keys);

            // With 100 points, below every price, each tap is refused and no value changes.
            Play.game.gameData.techPoints = 100;
            special.boost.onClick.Invoke();
            special.gold.onClick.Invoke();
            special.key.onClick.Invoke();
            Assert.Equal(100, TechPoints);
            Assert.Equal(1, Play.map.keys);
            Assert.Equal(cash, Play.map.cash);
        }

        [Fact]
        public void RocketsLaunchedFromTheLaunchPadOpenMarsWithColonists()
        {
            NewGameWithoutTutorial();
            Map earth = Play.map;
            Play.map.cash = 1e10;
            Tap(3, 0);
            create.Special.onClick.Invoke();
            ui.createBuilding.CreateLauncher.clickArea.onClick.Invoke();
            LaunchPad pad = Assert.IsType<LaunchPad>(Play.map.GetTile(3, 0).building);
            // Building the launch pad charges 41497600 × 25.23, about 1.047e9, out of the 1e10
            // given; the tolerance of 1e4 absorbs floating-point error.
            Assert.Equal(1e10 - 41497600 * 25.23, Play.map.cash, 1e4);

            pad.AddResource(ResourceType.Rocket, 3);
            Play.Ticks(1);
            ui.controls.launchPad.Reset.onClick.Invoke();
            ui.controls.launchPad.resetConfirm.confirm.onClick.Invoke();
            Assert.Equal(0, pad.rockets);
            Assert.Equal(3, earth.rocketsLaunched);
            Map mars = Play.game.maps[MapAreaType.Mars];
            // Three launched rockets give Mars 30 special cash, ten per rocket.
            Assert.Equal(30, mars.specialCash);
            // The next launch waits a day.
            pad.AddResource(ResourceType.Rocket, 2);
            // Called directly within the day, LaunchRockets leaves both rockets on the pad, and
            // the next tick hides the launch button.
            Play.game.LaunchRockets(pad);
            Assert.Equal(2, pad.rockets);
            Play.Ticks(1);
            Assert.False(ui.controls.launchPad.Reset.gameObject.activeSelf);
            // Once the day has passed, the waiting rockets can be launched.
            pad.ReduceLaunchTime(86400);
            Play.Ticks(1);
            Assert.True(ui.controls.launchPad.Reset.gameObject.activeSelf);

            // A new train's panel, still waiting for a stop, closes with the map it belongs to.
            Build<TrainStation>(2, 1, create.Station);
            Tap(2, 1);
            ui.controls.station.Create.onClick.Invoke();
            var space = ui.spaceMap;
            ui.openSpaceMap.onClick.Invoke();
            Play.Frames(1);
            Assert.True(space.mars.interactable);
            space.mars.onClick.Invoke();
            // Switching makes the Mars map current, and the train panel opened on Earth is closed.
            Assert.Same(mars, Play.map);
            Assert.False(ui.controls.train.gameObject.activeSelf);
            // The tech tree shows the Mars tab set and its first page.
            Assert.True(Play.game.values.marsValues.techTabs.activeSelf);
            Assert.False(Play.game.values.earthValues.techTabs.activeSelf);
            ShownPage(ResourceType.PrintedCircuitBoard);
            Assert.True(ui.SpecialCashContainer.activeSelf);
            Play.Ticks(2);
            ui.openSpaceMap.onClick.Invoke();
            Play.Frames(1);
            space.earth.onClick.Invoke();
            // Coming back to Earth finds the same launch pad instance at (3, 0).
            Assert.Same(pad, Play.map.GetTile(3, 0).building);
        }

        [Fact]
        public void CitiesAskOnlyForRawOrUnlockedResourcesTheyHaveRequestsFor()
        {
            NewGameWithoutTutorial();
            foreach (MapValues values in new MapValues[] { Play.game.values.earthValues, Play.game.values.marsValues })
                foreach (MetropolisQuestsType type in new[] { MetropolisQuestsType.Starting, MetropolisQuestsType.Normal, MetropolisQuestsType.OnlySecondary })
                    for (int level = 0; level < values.startingQuests.Count + 10; level++)
                    {
                        ResourceType asked = values.questValues.GetRandomTypeBasedOnLevel(values, level, type, ResourceType.RawWood);
                        Assert.NotNull(values.questValues.GetEntry(asked));
                        // A starting city follows its list; otherwise a locked request falls back a level.
                        if (type == MetropolisQuestsType.Starting)
                            Assert.True(level >= values.startingQuests.Count || values.startingQuests[level] == asked);
                        else
                            Assert.True(values.rawMaterials.Contains(asked) || values.IsUnlocked(asked), type + " " + level + " " + asked);
                    }

            // At level 5 of a level-1 area the quantity grows by 1.05 twice; the reward is 150 times its value.
            Metropolis city = Play.map.metropolisBuildings[0];
            city.level = 5;
            city.SetTask(true, ResourceType.Coal);
            // The product is computed in float and truncated to long. For example, a base of 100
            // gives 100 × 1.05 × 1.05 = 110.25, which truncates to 110.
            long quantity = (long)(Play.map.mapValues.questValues.GetEntry(ResourceType.Coal).quantity * 1.05f * 1.05f);
            Assert.Equal(quantity, city.factoryResource.ingredient1.quantity);
            // 40 is used as coal's value, so a quantity of 110 would give 40 × 110 × 150 =
            // 660,000.
            Assert.Equal(40d * quantity * 150, city.task.cashReward, 0.01);
        }
    }
}
