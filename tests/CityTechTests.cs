using System;
using System.Linq;
using Xunit;
using meldenex.assets.values;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.ui.components;
using static Game.Tests.TransportTests;

namespace Game.Tests
{
    public class CityTechTests
    {
        static void Extractor(int row, int col, ResourceType type)
        {
            // A deposit of that type, as a player would look for one.
            Play.map.mapValues.SetBaseResource(Play.map.GetTile(row, col), type);
            Build<ExtractorBuilding>(row, col, create.Extractor);
        }

        static void Factory(int row, int col, ResourceType type)
        {
            Tap(row, col);
            create.Factory.onClick.Invoke();
            Play.game.uiGame.createBuilding.GetComponentsInChildren<UICreateBuildingType>()
                .First(t => t.type == type).clickArea.onClick.Invoke();
        }

        [Fact]
        public void ACityRequestDeliveredPaysItsRewardAndAsksForMore()
        {
            NewGameWithoutTutorial();
            Metropolis city = Play.map.metropolisBuildings[0];
            // The wood factory sits between the tutorial's wood extractor and the city.
            Build<ExtractorBuilding>(2, -1, create.Extractor);
            Factory(1, -1, ResourceType.Wood);
            Assert.Equal(ResourceType.Wood, city.task.resourceType);
            double reward = city.task.cashReward;
            long xp = city.task.xpReward;
            double rewards = Play.map.lifeTimeCash - Play.map.cashSession;

            for (int i = 0; i < 200 && city.level == 0; i++)
                Play.Ticks(1);
            Assert.Equal(1, city.level);
            Assert.Equal(1, city.engineers);
            Assert.Equal(3, city.friendliness);
            Assert.Equal(xp, city.xp);
            Assert.Equal(reward, Play.map.lifeTimeCash - Play.map.cashSession - rewards, 0.01);
            Assert.True(Play.game.uiGame.cityReward.animator.GetBool("popup"));
            // A starting city asks next for the second entry of the starting list.
            Assert.Equal(ResourceType.Coal, city.task.resourceType);
            Assert.Equal(ResourceType.Coal, city.factoryResource.ingredient1.type);
        }

        [Fact]
        public void ACityUpgradeRunsItsTimeThenRaisesTheAreaBoost()
        {
            NewGameWithoutTutorial();
            Metropolis city = Play.map.metropolisBuildings[0];
            var panel = Play.game.uiGame.controls.metropolis;
            Tap(0, 0);
            Play.Ticks(1);
            Assert.False(panel.upgrade.gameObject.activeSelf);

            // The XP of completed requests.
            city.AddXP(city.requieredXp);
            Play.Ticks(1);
            Assert.True(panel.upgrade.gameObject.activeSelf);
            panel.upgrade.onClick.Invoke();
            Assert.True(city.upgrading);
            Play.Ticks(29);
            Assert.Equal(1, city.baseLevel);
            Play.Ticks(1);
            Assert.Equal(2, city.baseLevel);
            Assert.False(city.upgrading);
            Assert.Equal(1.1f, city.tile.area.boost, 5);
        }
    
        [Fact]
        public void AKeyUnlocksTheNeighbouringArea()
        {
            NewGameWithoutTutorial();
            var unlock = Play.game.uiGame.controls.unlock;
            Area east = Play.map.GetArea(0, 1);
            Tap(0, 7);
            Assert.True(unlock.NotEnough.activeSelf);
            unlock.unlock.onClick.Invoke();
            Assert.False(east.explored);

            Play.map.keys = 1;
            unlock.unlock.onClick.Invoke();
            Assert.Equal(0, Play.map.keys);
            Assert.True(east.explored);
            Assert.False(Play.map.GetTile(0, 7).building is UnlockBuilding);
            Metropolis city = Assert.IsType<Metropolis>(Play.map.GetTile(0, 13).building);
            Assert.NotEqual(ResourceType.NULL, city.task.resourceType);
            Assert.Equal(2, east.level);
            Assert.Equal(3, Play.map.GetArea(0, -1).level);
            // The areas beyond it show their own unlock tiles.
            Assert.IsType<UnlockBuilding>(Play.map.GetTile(0, 20).building);
        }

        [Fact]
        public void BuildingTheNextTabsResourceRaisesTheTechLevel()
        {
            NewGameWithoutTutorial();
            Extractor(-3, -3, ResourceType.RawWood);
            Extractor(-3, -1, ResourceType.CopperOre);
            Extractor(-3, 1, ResourceType.Water);
            Extractor(-3, 3, ResourceType.Coal);
            Factory(3, -3, ResourceType.Wood);
            Factory(3, -2, ResourceType.WoodPlanks);
            Factory(3, -1, ResourceType.Carbon);
            Factory(3, 0, ResourceType.CopperPlates);
            Factory(3, 1, ResourceType.CopperWire);
            Assert.Equal(1, Play.map.techLevel);
            Assert.False(Play.game.uiGame.techLevelUp.animator.GetBool("popup"));

            Factory(3, 2, ResourceType.BasicCircuitBoard);
            Assert.IsType<FactoryBuilding>(Play.map.GetTile(3, 2).building);
            Assert.Equal(2, Play.map.techLevel);
            Assert.True(Play.game.uiGame.techLevelUp.animator.GetBool("popup"));
            Assert.True(Play.map.mapValues.IsUnlocked(ResourceType.BasicElectronicComponents));
        }

        [Fact]
        public void AResetTradesTheSessionCashForTechPointsOnANewMap()
        {
            NewGameWithoutTutorial();
            var special = Play.game.uiGame.specialTech;
            Map old = Play.map;
            Assert.Equal(1e9, old.lastSpecialLimit);
            Play.game.uiGame.openSpecial.onClick.Invoke();
            Assert.False(special.reset.interactable);

            Play.map.AddCash(2.5e9 + 1);
            double session = Play.map.cashSession;
            Play.Ticks(1);
            Assert.True(special.reset.interactable);
            special.reset.onClick.Invoke();
            special.resetConfirm.confirm.onClick.Invoke();

            Assert.NotSame(old, Play.map);
            Assert.Equal(Math.Ceiling(session / 1e6), (double)Play.game.gameData.techPoints);
            Assert.Equal(2000000d, Play.map.cash);
            Assert.Equal(1, Play.map.resets);
            Assert.Equal(1, Play.map.keys);
            Assert.True(Play.game.uiGame.techReward.animator.GetBool("popup"));
            // The next reset waits for the session cash of this one.
            Assert.Equal(session, Play.map.lastSpecialLimit);
            Play.game.uiGame.openSpecial.onClick.Invoke();
            Assert.False(special.reset.interactable);
        }

        [Fact]
        public void TechPointsBuyBoostGoldAndKeysOnlyWhenTheyCoverThePrice()
        {
            NewGameWithoutTutorial();
            var special = Play.game.uiGame.specialTech;
            Play.game.gameData.techPoints = 4000;
            double cash = Play.map.cash, session = Play.map.cashSession;

            special.boost.onClick.Invoke();
            Assert.Equal(4000 - 111, (double)Play.game.gameData.techPoints, 3);
            Assert.Equal(1.001f, Play.map.boost, 5);
            special.gold.onClick.Invoke();
            Assert.Equal(cash + 1e9, Play.map.cash);
            Assert.Equal(session, Play.map.cashSession);
            special.key.onClick.Invoke();
            Assert.Equal(1, Play.map.keys);
            Assert.Equal(4000 - 111 - 150 - 3310, (double)Play.game.gameData.techPoints, 3);

            Play.game.gameData.techPoints = 100;
            special.boost.onClick.Invoke();
            special.gold.onClick.Invoke();
            special.key.onClick.Invoke();
            Assert.Equal(100, (double)Play.game.gameData.techPoints);
            Assert.Equal(1, Play.map.boostLevels);
            Assert.Equal(1, Play.map.keys);
            Assert.Equal(cash + 1e9, Play.map.cash);
        }

        [Fact]
        public void RocketsLaunchedFromTheLaunchPadOpenMarsWithColonists()
        {
            NewGameWithoutTutorial();
            Map earth = Play.map;
            Play.map.cash = 1e10;
            Tap(3, 0);
            create.Special.onClick.Invoke();
            Play.game.uiGame.createBuilding.CreateLauncher.clickArea.onClick.Invoke();
            LaunchPad pad = Assert.IsType<LaunchPad>(Play.map.GetTile(3, 0).building);
            Assert.Equal(1e10 - 41497600 * 25.23, Play.map.cash, 1e10 * 1e-6);

            // Three rockets delivered.
            pad.AddResource(ResourceType.Rocket, 3);
            var panel = Play.game.uiGame.controls.launchPad;
            Play.Ticks(1);
            panel.Reset.onClick.Invoke();
            panel.resetConfirm.confirm.onClick.Invoke();
            Assert.Equal(0, pad.rockets);
            Assert.Equal(3, earth.rocketsLaunched);
            Map mars = Play.game.maps[MapAreaType.Mars];
            Assert.Equal(30, mars.specialCash);
            Assert.Equal(2000000d, mars.cash);
            // A second launch waits a day.
            pad.AddResource(ResourceType.Rocket, 2);
            Play.game.LaunchRockets(pad);
            Assert.Equal(2, pad.rockets);

            var space = Play.game.uiGame.spaceMap;
            Play.game.uiGame.openSpaceMap.onClick.Invoke();
            Play.Frames(1);
            Assert.True(space.mars.interactable);
            space.mars.onClick.Invoke();
            Assert.Same(mars, Play.map);
            Assert.True(Play.game.uiGame.SpecialCashContainer.activeSelf);
            Play.Ticks(2);

            Play.game.uiGame.openSpaceMap.onClick.Invoke();
            Play.Frames(1);
            space.earth.onClick.Invoke();
            Assert.Same(earth, Play.map);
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
                        // A starting city follows its fixed list; for the other types a locked
                        // request falls back to a lower level.
                        if (type == MetropolisQuestsType.Starting)
                            Assert.True(level >= values.startingQuests.Count || values.startingQuests[level] == asked);
                        else
                            Assert.True(values.rawMaterials.Contains(asked) || values.IsUnlocked(asked), type + " " + level + " " + asked);
                    }

            // At level 5 of a level-1 area the quantity grows by 1.05 twice; the reward is 150 times its value.
            Metropolis city = Play.map.metropolisBuildings[0];
            city.level = 5;
            city.SetTask(true, ResourceType.Coal);
            long quantity = (long)(Play.map.mapValues.questValues.GetEntry(ResourceType.Coal).quantity * 1.05f * 1.05f);
            Assert.Equal(quantity, city.factoryResource.ingredient1.quantity);
            Assert.Equal(40d * quantity * 150, city.task.cashReward, 0.01);
        }
    }
}
