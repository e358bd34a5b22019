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
            Assert.Equal(T(2, 0).hasAccess ? "Wood" : "", Play.game.uiGame.selected.ResType.text);

            Tile closed = T(2, -1).area.tiles.First(t => !t.hasAccess && !t.hasBuilding);
            Play.game.OnSelectTile(closed);
            Assert.Equal("", Play.game.uiGame.selected.ResType.text);
            Assert.True(ui.create.gameObject.activeSelf);
            Assert.False(ui.create.Extractor.gameObject.activeSelf);
            Assert.Equal(closed.friendlinessLevel.ToString(), ui.create.Friendliness.text);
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
            /// <summary>Builds from the special panel: 0 warehouse, 1 fabricator, 2 launch pad.</summary>
        internal static Building Special(int row, int col, int kind)
        {
            Play.game.OnSelectTile(T(row, col));
            ui.create.Special.onClick.Invoke();
            var panel = Play.game.uiGame.createBuilding;
            (kind == 0 ? panel.CreateWarehouse : kind == 1 ? panel.CreateFabricator : panel.CreateLauncher).clickArea.onClick.Invoke();
            return T(row, col).building;
        }

        /// <summary>A tap on a row of the resource picker.</summary>
        internal static void PickResource(ResourceType type)
        {
            Play.game.uiGame.changeResource.RList.itemsList.Cast<UIResourceType>().First(r => r.type == type).GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void AWarehouseSlotStoresANeighboursOutputAndFeedsAWarehouseThatRequestsIt()
        {
            Start();
            Play.map.cash = 1e11;
            Extractor(2, -1);
            double cash = Play.map.cash;
            Warehouse first = Special(3, -1, 0) as Warehouse;
            Assert.Equal(cash - 2e9 * 4.44f, Play.map.cash, 0);
            ui.warehouse.Create.onClick.Invoke();
            PickResource(ResourceType.RawWood);
            Warehouse second = Special(4, -1, 0) as Warehouse;
            ui.warehouse.Create.onClick.Invoke();
            PickResource(ResourceType.RawWood);
            Assert.Single(ui.warehouse.RList.itemsList);

            Play.Ticks(3);
            Assert.Equal(3, first.storages[ResourceType.RawWood].stored);
            Assert.Equal(0, second.storages[ResourceType.RawWood].stored);

            ((UIWarehouseSlot)ui.warehouse.RList.itemsList[0]).Request.isOn = true;
            Assert.True(second.HasRequest(ResourceType.RawWood));
            Play.Ticks(1);
            Assert.Equal(4, first.storages[ResourceType.RawWood].stored + second.storages[ResourceType.RawWood].stored);
            long sold = second.storages[ResourceType.RawWood].stored;
            Assert.True(sold > 0);

            cash = Play.map.cash;
            ((UIWarehouseSlot)ui.warehouse.RList.itemsList[0]).buttonSellAll.onClick.Invoke();
            Assert.Equal(0, second.storages[ResourceType.RawWood].stored);
            Assert.Equal(cash + sold * 12 * T(4, -1).area.boost, Play.map.cash, 6);
        }

        [Fact]
        public void AFabricatorMakesADrillThatRefillsADepletedExtractor()
        {
            Start();
            Play.map.cash = 1e17;
            ExtractorBuilding extractor = Extractor(2, -1);
            Fabricator fabricator = Special(-2, -2, 1) as Fabricator;
            Assert.Equal(1e17 - 1.223e15 * 12.23f, Play.map.cash, 1e4);
            ui.fabricator.slots.First(s => s.type == ResourceType.RawWood).Select.onClick.Invoke();
            Assert.True(fabricator.isGathering);
            // What trains and neighbours bring: engineers and the two ingredients of the drills.csv row.
            fabricator.AddResource(ResourceType.Engineer, 10);
            fabricator.AddResource(ResourceType.SteelPlates, 10000);
            Assert.False(fabricator.isReady);
            fabricator.AddResource(ResourceType.BasicElectronicBoard, 1000);
            Assert.True(fabricator.isReady);
            ui.fabricator.Create.onClick.Invoke();
            Assert.Equal(1, Play.game.gameData.GetDrills(ResourceType.RawWood));

            T(2, -1).resource.remainingDeposits = 2;
            Play.Ticks(3);
            Assert.True(extractor.depleted);
            Play.game.OnSelectTile(T(2, -1));
            Assert.True(ui.extractor.RedWarning.activeSelf);
            ui.extractor.UseDrill.onClick.Invoke();
            Assert.Equal(0, Play.game.gameData.GetDrills(ResourceType.RawWood));
            Assert.False(extractor.depleted);
            Assert.True(T(2, -1).resource.remainingDeposits > 1000);
            Play.Ticks(1);
            Assert.Equal(3, extractor.storage.stored);
        }

        [Fact]
        public void ChangingATileNeedsTheBoosterBoughtWithRC()
        {
            Start();
            Tile tile = T(2, 1);
            ResourceType before = tile.resource.type;
            ResourceType other = before == ResourceType.Coal ? ResourceType.Water : ResourceType.Coal;
            Play.game.uiGame.store.BuyChangeTile.onClick.Invoke();
            Assert.True(Play.game.uiGame.notEnoughCola.gameObject.activeSelf);
            Assert.False(Play.game.uiGame.changeResourceHelp.gameObject.activeSelf);
            Play.game.touchCamera.tileSelected(tile);
            Assert.False(Play.game.uiGame.changeResource.gameObject.activeSelf);

            GiveRC(150);
            Play.game.uiGame.store.BuyChangeTile.onClick.Invoke();
            Assert.True(Play.game.uiGame.changeResourceHelp.gameObject.activeSelf);
            Play.game.touchCamera.tileSelected(tile);
            PickResource(other);
            Assert.Equal(other, tile.resource.type);
            Play.Frames(10);
            Assert.Equal(0, Play.game.gameData.cola);
        }

        /// <summary>The server holds this player's RC; the game reads it at the next start.</summary>
        static void GiveRC(long rc)
        {
            string path = System.IO.Path.Combine(Play.DataPath, "gamesparks.json");
            var store = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(path));
            store["players"][store["deviceUser"].GetValue<string>()]["rc"] = rc;
            System.IO.File.WriteAllText(path, store.ToJsonString());
            Play.Restart();
        }

        [Fact]
        public void MassDeleteRemovesTappedBuildingsButNeverTheCity()
        {
            Start();
            Extractor(2, -1);
            Factory(2, 0, ResourceType.Wood);
            Play.game.uiGame.openMassDelete.onClick.Invoke();
            var massDelete = Play.game.uiGame.massDelete;
            massDelete.AutoDelete.isOn = true;
            Play.game.touchCamera.tileSelected(T(2, -1));
            Play.game.touchCamera.tileSelected(T(0, 0));
            Assert.False(T(2, -1).hasBuilding);
            Assert.True(T(0, 0).hasBuilding);
            Assert.Empty(Play.map.extractorsBuildings.Where(b => b.type == BuildingType.Extractor));

            massDelete.AutoDelete.isOn = false;
            Play.game.touchCamera.tileSelected(T(2, 0));
            Assert.True(T(2, 0).hasBuilding);
            massDelete.deleteConfirm.confirm.onClick.Invoke();
            Assert.False(T(2, 0).hasBuilding);
            Assert.Empty(Play.map.factoryBuildings.Where(b => b.type == BuildingType.Factory));

            massDelete.close.onClick.Invoke();
            Play.game.touchCamera.tileSelected(T(2, 1));
            Assert.Same(T(2, 1), Play.game.currentTile);
        }

        [Fact]
        public void TheHeadersDeleteButtonRemovesTheSelectedBuildingAfterConfirming()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            Play.game.OnSelectTile(T(2, -1));
            ui.extractor.Header.buttonDestroyBuilding.onClick.Invoke();
            Assert.True(Play.game.uiGame.deleteConfirm.gameObject.activeSelf);
            Play.game.uiGame.deleteConfirm.confirm.onClick.Invoke();
            Assert.False(T(2, -1).hasBuilding);
            Assert.DoesNotContain(extractor, Play.map.extractorsBuildings);
            Assert.True(ui.create.gameObject.activeSelf);
            Play.Ticks(2);
            Assert.Equal(0, extractor.storage.stored);
        }
    }
}
