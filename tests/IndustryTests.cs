using System.Linq;
using UnityEngine.UI;
using Xunit;
using meldenex.assets;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.ui.components;

namespace Game.Tests
{
    /// <summary>Building jobs on the start area, driven through the panels after skipping the tutorial.</summary>
    public class IndustryTests
    {
        internal static UIBuildingControls ui { get { return Play.game.uiGame.controls; } }

        internal static Tile T(int row, int col) { return Play.map.GetTile(row, col); }

        /// <summary>A new game with the tutorial skipped; (2,-1) is its Raw Wood tile, (2,0) beside it.</summary>
        internal static void Start()
        {
            Play.NewInstall();
            Play.game.uiGame.taskOverlays.Tutorial.Skip.onClick.Invoke();
            Play.Frames(3);
        }

        internal static ExtractorBuilding Extractor(int row, int col)
        {
            Play.game.OnSelectTile(T(row, col));
            ui.create.Extractor.onClick.Invoke();
            return T(row, col).building as ExtractorBuilding;
        }

        internal static FactoryBuilding Factory(int row, int col, ResourceType type)
        {
            Play.game.OnSelectTile(T(row, col));
            ui.create.Factory.onClick.Invoke();
            Play.game.uiGame.createBuilding.VList.GetComponentsInChildren<UICreateBuildingType>().First(r => r.type == type).clickArea.onClick.Invoke();
            return T(row, col).building as FactoryBuilding;
        }

        /// <summary>A tap on a buy amount choice; the scene's toggle group turned the others off.</summary>
        internal static void BuyAmount(int choice)
        {
            Toggle[] choices = Play.game.uiGame.buyAmount.Choices;
            for (int i = 0; i < choices.Length; i++)
                if (i != choice) choices[i].isOn = false;
            choices[choice].isOn = true;
        }

        [Fact]
        public void SelectingATileShowsItsResourceAndItsPanel()
        {
            Start();
            Play.game.OnSelectTile(T(2, -1));
            Assert.Equal("Raw Wood", Play.game.uiGame.selected.ResType.text);
            Assert.True(ui.create.gameObject.activeSelf);
            Assert.False(ui.extractor.gameObject.activeSelf);

            Extractor(2, -1);
            Play.game.OnSelectTile(T(2, 1));
            Play.game.OnSelectTile(T(2, -1));
            Assert.True(ui.extractor.gameObject.activeSelf);
            Assert.False(ui.create.gameObject.activeSelf);
            Assert.Equal(T(2, -1).building.name, ui.extractor.Header.Name.text);

            Factory(2, 0, ResourceType.Wood);
            Play.game.OnSelectTile(T(2, -1));
            Play.game.OnSelectTile(T(2, 0));
            Assert.True(ui.factory.gameObject.activeSelf);
            Assert.False(ui.extractor.gameObject.activeSelf);
            Assert.Equal("Wood", Play.game.uiGame.selected.ResType.text);
        }

        [Fact]
        public void BuildingAnExtractorChargesItsCostAndFillsStorageFromTheDeposit()
        {
            Start();
            double cash = Play.map.cash;
            long deposit = T(2, -1).resource.remainingDeposits;
            ExtractorBuilding extractor = Extractor(2, -1);

            Assert.NotNull(extractor);
            Assert.Equal(cash - 1200 * System.Math.Pow(1.29f, 3), Play.map.cash, 3);
            Play.Ticks(5);
            Assert.Equal(5, extractor.storage.stored);
            Assert.Equal(deposit - 5, T(2, -1).resource.remainingDeposits);
            Assert.Equal(cash - 1200 * System.Math.Pow(1.29f, 3), Play.map.cash, 3);
        }

        [Fact]
        public void UpgradingWithBuyAmountTenRaisesTheLevelByTenForTheBulkCost()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            BuyAmount(1);
            double cost = Values.CalculateValueBulk(1200, 1.07f, 10, 1);
            Assert.Equal(cost, extractor.updateCost, 3);
            double cash = Play.map.cash;

            ui.extractor.buttonUpdate.onClick.Invoke();
            Assert.Equal(11, extractor.level);
            Assert.Equal(cash - cost, Play.map.cash, 3);
            Play.Ticks(1);
            Assert.Equal(11, extractor.storage.stored);
        }

        [Fact]
        public void UpgradingStorageRaisesTheLimitOfTheMainAndTheFactoryInputStorage()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            double cash = Play.map.cash;
            ui.extractor.buttonUpdateStorage.onClick.Invoke();
            Assert.Equal(2, extractor.storage.level);
            Assert.Equal(1000, extractor.storage.limit);
            Assert.Equal(cash - 18000, Play.map.cash, 3);

            FactoryBuilding factory = Factory(2, 0, ResourceType.Wood);
            cash = Play.map.cash;
            ui.factory.buildingCrafting.buttonUpdateStorage1.onClick.Invoke();
            Assert.Equal(1000, factory.factoryStorages[ResourceType.RawWood].limit);
            Assert.Equal(cash - 18000, Play.map.cash, 3);
        }

        [Fact]
        public void TheModeSliderStopsProductionOrSellsItOnTheTick()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            ui.extractor.buildingModeSlider.value = 0;
            Assert.Equal(BuildingMode.Off, extractor.mode);
            Assert.True(ui.extractor.offIcon.activeSelf);
            Play.Ticks(3);
            Assert.Equal(0, extractor.storage.stored);

            ui.extractor.buildingModeSlider.value = 2;
            Assert.Equal(BuildingMode.Sell, extractor.mode);
            double cash = Play.map.cash;
            Play.Ticks(1);
            Assert.Equal(0, extractor.storage.stored);
            Assert.Equal(cash + 12 * 1.005, Play.map.cash, 3);
        }

        [Fact]
        public void ProduceAddsOneStepAndSellAllEmptiesStorageIntoCash()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            Play.Ticks(3);
            ui.extractor.buttonProduce.onClick.Invoke();
            Play.Ticks(1);
            Assert.Equal(5, extractor.storage.stored);

            double cash = Play.map.cash;
            ui.extractor.buttonSellAll.onClick.Invoke();
            Assert.Equal(0, extractor.storage.stored);
            Play.Ticks(1);
            Assert.Equal(cash + 5 * 12 * 1.005, Play.map.cash, 3);
            Assert.Equal(1, extractor.storage.stored);
        }

        [Fact]
        public void AWoodFactoryCraftsTheRawWoodOfItsNeighbourAndWarnsWhenItRunsOut()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            double cash = Play.map.cash;
            FactoryBuilding factory = Factory(2, 0, ResourceType.Wood);
            Assert.Equal(cash - 2400, Play.map.cash, 3);

            Play.Ticks(4);
            Assert.Equal(4, factory.storage.stored);
            Assert.Equal(0, extractor.storage.stored);
            Assert.False(ui.factory.WarningRed.activeSelf);

            Play.game.OnSelectTile(T(2, -1));
            ui.extractor.buildingModeSlider.value = 0;
            Play.game.OnSelectTile(T(2, 0));
            Play.Ticks(2);
            Assert.Equal(WarningType.Red, factory.warningType);
            Assert.True(ui.factory.WarningRed.activeSelf);
        }
    }
}
