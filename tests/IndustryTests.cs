/*
 * Plays the start area through the building panels after a skipped tutorial: selecting tiles,
 * building extractors, factories, warehouses and a fabricator, upgrading, selling, changing a
 * tile's resource and deleting. The internal static helpers at the top are shared with CostTests.
 * They read Play.game on every use, so they still point at the current game after Play.Restart or
 * a new install. Each builder selects its tile before pressing a create button and returns the
 * tile's building afterwards, or null when nothing was built. Prices and production are checked
 * against worked numbers, with tolerances for the float growth rates.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine.UI;
using Xunit;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.ui;
using meldenex.ui.components;

namespace Game.Tests
{
    /// <summary>Building jobs on the start area, through the panels, the tutorial skipped.</summary>
    public class IndustryTests
    {
        internal static GameControl G { get { return Play.game; } }
        internal static UIGameControl U { get { return Play.game.uiGame; } }
        internal static UIBuildingControls ui { get { return Play.game.uiGame.controls; } }
        internal static Tile T(int row, int col) { return Play.map.GetTile(row, col); }
        internal static void Select(int row, int col) { G.OnSelectTile(T(row, col)); }

        /// <summary>A new game, tutorial skipped: (2,-1) is Raw Wood with access, (2,0) beside it.</summary>
        internal static void Start()
        {
            Play.NewInstall();
            U.taskOverlays.Tutorial.Skip.onClick.Invoke();
            Play.Frames(3);
        }

        internal static ExtractorBuilding Extractor(int row, int col)
        {
            Select(row, col);
            ui.create.Extractor.onClick.Invoke();
            // The as cast yields null when the click built nothing, as with too little cash, which
            // CostTests relies on.
            return T(row, col).building as ExtractorBuilding;
        }

        internal static FactoryBuilding Factory(int row, int col, ResourceType type)
        {
            Select(row, col);
            ui.create.Factory.onClick.Invoke();
            // The create panel lists one row per product; First picks the row for type and throws
            // if the panel offers none.
            U.createBuilding.VList.GetComponentsInChildren<UICreateBuildingType>().First(r => r.type == type).clickArea.onClick.Invoke();
            return T(row, col).building as FactoryBuilding;
        }

        /// <summary>The special panel's warehouse (true) or fabricator (false) row.</summary>
        internal static Building Special(int row, int col, bool warehouse)
        {
            Select(row, col);
            ui.create.Special.onClick.Invoke();
            (warehouse ? U.createBuilding.CreateWarehouse : U.createBuilding.CreateFabricator).clickArea.onClick.Invoke();
            return T(row, col).building;
        }

        /// <summary>A tap on a buy amount choice; the scene's toggle group turns the others off.</summary>
        internal static void BuyAmount(int choice)
        {
            U.buyAmount.Choices[choice].isOn = true;
        }

        static void PickResource(ResourceType type)
        {
            // Cast throws if a list item is not a UIResourceType, and First throws if the type is
            // not offered.
            U.changeResource.RList.itemsList.Cast<UIResourceType>().First(r => r.type == type).GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void SelectingATileShowsItsResourceAndItsPanel()
        {
            Start();
            Select(2, -1);
            // The selected-tile panel names the tile's resource, and an empty reachable tile shows
            // the create panel.
            Assert.Equal("Raw Wood", U.selected.ResType.text);
            Assert.True(ui.create.gameObject.activeSelf);
            Extractor(2, -1);
            Factory(2, 0, ResourceType.Wood);
            Select(2, -1);
            // Once the tile is built on, selecting it swaps the create panel for the building's
            // own panel, headed with the building's name.
            Assert.True(ui.extractor.gameObject.activeSelf);
            Assert.False(ui.create.gameObject.activeSelf);
            Assert.Equal(T(2, -1).building.name, ui.extractor.Header.Name.text);
            Select(2, 0);
            Assert.True(ui.factory.gameObject.activeSelf);
            Assert.False(ui.extractor.gameObject.activeSelf);
            // On the factory tile the resource line reads "Wood" when the tile has access, and is
            // empty otherwise.
            Assert.Equal(T(2, 0).hasAccess ? "Wood" : "", U.selected.ResType.text);

            // First throws if the area has no closed, empty tile. A closed tile shows no resource,
            // hides the extractor button and shows its friendliness level.
            Tile closed = T(2, -1).area.tiles.First(t => !t.hasAccess && !t.hasBuilding);
            G.OnSelectTile(closed);
            Assert.Equal("", U.selected.ResType.text);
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
            // The first extractor costs 1200 × 1.29^3, about 2576.03, the same as
            // GetExtractorBaseCost(1200, 1).
            Assert.Equal(cash - 1200 * System.Math.Pow(1.29f, 3), Play.map.cash, 3);
            Play.Ticks(5);
            // Its panel shows no depleted marker while the deposit lasts.
            Assert.True(ui.extractor.gameObject.activeSelf);
            Assert.False(ui.extractor.DepletedGO.activeSelf);
            // At level 1 each tick makes one unit: five ticks put 5 in storage and take 5 from the
            // deposit.
            Assert.Equal(5, extractor.storage.stored);
            Assert.Equal(deposit - 5, T(2, -1).resource.remainingDeposits);

            // A second extractor of the same resource is priced two steps further along.
            Play.map.mapValues.SetBaseResource(T(2, 1), ResourceType.RawWood);
            cash = Play.map.cash;
            Extractor(2, 1);
            // Setting (2,1) to RawWood lets a second extractor of that resource go there, costing
            // 1200 × 1.29^5, about 4286.77.
            Assert.Equal(cash - 1200 * System.Math.Pow(1.29f, 5), Play.map.cash, 3);
        }

        [Fact]
        public void UpgradingWithBuyAmountTenRaisesTheLevelByTenForTheBulkCost()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            BuyAmount(1);
            double cash = Play.map.cash, cost = extractor.updateCost;
            // From level 1, ten levels cost 1200 × (1.07^2 + ... + 1.07^11), and exactly that
            // amount leaves cash.
            Assert.Equal(meldenex.assets.Values.CalculateValueBulk(1200, 1.07f, 10, 1), cost, 3);
            ui.extractor.buttonUpdate.onClick.Invoke();
            Assert.Equal(11, extractor.level);
            Assert.Equal(cash - cost, Play.map.cash, 3);
            Play.Ticks(1);
            // At level 11 a single tick stores 11.
            Assert.Equal(11, extractor.storage.stored);
        }

        [Fact]
        public void UpgradingStorageRaisesTheLimitOfTheMainAndTheFactoryInputStorage()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            double cash = Play.map.cash;
            // One storage upgrade costs 18,000 and lifts the limit to 1000. The factory's RawWood
            // input storage has its own button at the same price.
            ui.extractor.buttonUpdateStorage.onClick.Invoke();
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
            // Slider value 0 switches production off and shows the off icon, so three ticks store
            // nothing.
            ui.extractor.buildingModeSlider.value = 0;
            Assert.True(ui.extractor.offIcon.activeSelf);
            Play.Ticks(3);
            Assert.Equal(0, extractor.storage.stored);

            // At 2 the tick's output is sold instead of stored: 12 × 1.005 = 12.06 for the one
            // unit made at level 1.
            ui.extractor.buildingModeSlider.value = 2;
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
            // Three ticks store 3; Produce adds one step and the next tick another, for 5.
            ui.extractor.buttonProduce.onClick.Invoke();
            Play.Ticks(1);
            Assert.Equal(5, extractor.storage.stored);

            double cash = Play.map.cash;
            // Sell all empties storage at once. Cash is checked only after one tick, expecting 5 ×
            // 12 × 1.005 = 60.3 more.
            ui.extractor.buttonSellAll.onClick.Invoke();
            Assert.Equal(0, extractor.storage.stored);
            Play.Ticks(1);
            Assert.Equal(cash + 5 * 12 * 1.005, Play.map.cash, 3);
        }

        [Fact]
        public void AWoodFactoryCraftsTheRawWoodOfItsNeighbourAndWarnsWhenItRunsOut()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            double cash = Play.map.cash;
            FactoryBuilding factory = Factory(2, 0, ResourceType.Wood);
            // The factory costs 2400.
            Assert.Equal(cash - 2400, Play.map.cash, 3);
            Play.Ticks(4);
            // The factory draws all of its neighbour's raw wood: after four ticks it holds 4 and
            // the extractor 0.
            Assert.Equal(4, factory.storage.stored);
            Assert.Equal(0, extractor.storage.stored);
            Assert.False(ui.factory.WarningRed.activeSelf);

            Select(2, -1);
            // With the extractor switched off, two ticks bring the factory's red warning and its
            // panel's red marker.
            ui.extractor.buildingModeSlider.value = 0;
            Select(2, 0);
            Play.Ticks(2);
            Assert.Equal(WarningType.Red, factory.warningType);
            Assert.True(ui.factory.WarningRed.activeSelf);
        }

        [Fact]
        public void AWarehouseSlotStoresANeighboursOutputAndFeedsAWarehouseThatRequestsIt()
        {
            Start();
            // 1e11 cash covers two warehouses at 2e9 × 4.44, about 8.88e9 each; the first charge
            // is checked to one decimal place.
            Play.map.cash = 1e11;
            Extractor(2, -1);
            double cash = Play.map.cash;
            // The first warehouse at (3,-1) sits beside the extractor, the second at (4,-1). Each
            // gets a RawWood slot from Create and PickResource while it is selected.
            Warehouse first = Special(3, -1, true) as Warehouse;
            Assert.Equal(cash - 2e9 * 4.44f, Play.map.cash, 1);
            ui.warehouse.Create.onClick.Invoke();
            PickResource(ResourceType.RawWood);
            Warehouse second = Special(4, -1, true) as Warehouse;
            ui.warehouse.Create.onClick.Invoke();
            PickResource(ResourceType.RawWood);
            // The panel now shows the second warehouse, whose only slot is the RawWood one; Single
            // fails otherwise.
            var slot = (UIWarehouseSlot)ui.warehouse.RList.itemsList.Single();
            Play.Ticks(3);
            // Without a request the second warehouse receives nothing: three ticks leave 3 in the
            // first warehouse and 0 in the slot.
            Assert.Equal(3, first.storages[ResourceType.RawWood].stored);
            Assert.Equal(0, slot.storageData.stored);

            slot.Request.isOn = true;
            Play.Ticks(1);
            long moved = slot.storageData.stored;
            // With Request on, the next tick's unit is shared out: what stays in the first
            // warehouse and what moved add up to 4, and some must have moved.
            Assert.Equal(4, first.storages[ResourceType.RawWood].stored + moved);
            Assert.True(moved > 0);

            cash = Play.map.cash;
            slot.buttonSellAll.onClick.Invoke();
            Assert.Equal(0, slot.storageData.stored);
            // The sale pays 12 per unit times the boost of the second warehouse's area.
            Assert.Equal(cash + moved * 12 * T(4, -1).area.boost, Play.map.cash, 6);
        }

        [Fact]
        public void AFabricatorMakesADrillThatRefillsADepletedExtractor()
        {
            Start();
            Play.map.cash = 1e17;
            ExtractorBuilding extractor = Extractor(2, -1);
            Fabricator fabricator = Special(-2, -2, false) as Fabricator;
            // The fabricator costs 1.223e15 × 12.23, about 1.4957e16, checked within 1e4.
            Assert.Equal(1e17 - 1.223e15 * 12.23f, Play.map.cash, 1e4);
            ui.fabricator.slots.First(s => s.type == ResourceType.RawWood).Select.onClick.Invoke();
            // Trains and neighbours bring the engineers and ingredients of drills.csv's row.
            fabricator.AddResource(ResourceType.Engineer, 10);
            fabricator.AddResource(ResourceType.SteelPlates, 10000);
            // Engineers and steel plates alone do not make the order ready. The electronic boards
            // complete it, and Create then adds one RawWood drill.
            Assert.False(fabricator.isReady);
            fabricator.AddResource(ResourceType.BasicElectronicBoard, 1000);
            ui.fabricator.Create.onClick.Invoke();
            Assert.Equal(1, G.gameData.GetDrills(ResourceType.RawWood));

            // With 2 left in the deposit, three ticks use it up and turn the extractor's warning
            // red.
            T(2, -1).resource.remainingDeposits = 2;
            Play.Ticks(3);
            Select(2, -1);
            Assert.True(ui.extractor.RedWarning.activeSelf);
            ui.extractor.UseDrill.onClick.Invoke();
            Assert.Equal(0, G.gameData.GetDrills(ResourceType.RawWood));
            // The drill is spent and refills the deposit past 1000, so the next tick brings
            // storage from 2 to 3.
            Assert.True(T(2, -1).resource.remainingDeposits > 1000);
            Play.Ticks(1);
            Assert.Equal(3, extractor.storage.stored);

            // A ready order given up and picked again starts from nothing.
            Select(-2, -2);
            ui.fabricator.slots.First(s => s.type == ResourceType.RawWood).Select.onClick.Invoke();
            fabricator.AddResource(ResourceType.Engineer, 10);
            fabricator.AddResource(ResourceType.SteelPlates, 10000);
            fabricator.AddResource(ResourceType.BasicElectronicBoard, 1000);
            // After Back, the Create button is hidden, and a direct click on it still leaves the
            // drill count at 0.
            ui.fabricator.Back.onClick.Invoke();
            ui.fabricator.slots.First(s => s.type == ResourceType.RawWood).Select.onClick.Invoke();
            Assert.False(ui.fabricator.Create.gameObject.activeSelf);
            ui.fabricator.Create.onClick.Invoke();
            Assert.Equal(0, G.gameData.GetDrills(ResourceType.RawWood));

            // The panel's slots are the same on both maps, and each has a drill on both.
            foreach (UIFabricatorSlot slot in ui.fabricator.slots)
                foreach (var values in new meldenex.assets.values.MapValues[] { G.values.earthValues, G.values.marsValues })
                    Assert.NotNull(values.drillValues.GetEntry(slot.type));
        }

        [Fact]
        public void ChangingATileNeedsTheBoosterBoughtWithRC()
        {
            Start();
            Tile tile = T(2, 1);
            // Coal is picked unless the tile already has it, so the pick always changes the
            // resource type.
            ResourceType other = tile.resource.type == ResourceType.Coal ? ResourceType.Water : ResourceType.Coal;
            U.openShop.onClick.Invoke();
            Play.Frames(1, 0f);
            U.store.BuyChangeTile.onClick.Invoke();
            // With no RC the booster purchase shows the not-enough message, and selecting a tile
            // then does not open the resource picker.
            Assert.True(U.notEnoughCola.gameObject.activeSelf);
            G.touchCamera.tileSelected(tile);
            Assert.False(U.changeResource.gameObject.activeSelf);

            // The server holds the player's RC; the game reads it at the next start.
            string path = Path.Combine(Play.DataPath, "gamesparks.json");
            // The test sets the device user's rc to 150 in the JSON file under Play.DataPath; the
            // indexers throw if those keys are absent.
            JsonNode store = JsonNode.Parse(File.ReadAllText(path));
            store["players"][store["deviceUser"].GetValue<string>()]["rc"] = 150;
            File.WriteAllText(path, store.ToJsonString());
            Play.Restart();

            U.openShop.onClick.Invoke();
            Play.Frames(1, 0f);
            U.store.BuyChangeTile.onClick.Invoke();
            G.touchCamera.tileSelected(tile);
            Play.Frames(1, 0f);
            PickResource(other);
            Assert.Equal(other, tile.resource.type);
            Play.Frames(10);
            Assert.Equal(0, G.gameData.cola);
        }

        [Fact]
        public void MassDeleteRemovesTappedBuildingsButNeverTheCity()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            FactoryBuilding factory = Factory(2, 0, ResourceType.Wood);
            U.openMassDelete.onClick.Invoke();
            // With AutoDelete on, a tap deletes at once. The city at (0,0) stays, and the
            // extractor also leaves extractorsBuildings.
            U.massDelete.AutoDelete.isOn = true;
            G.touchCamera.tileSelected(T(2, -1));
            G.touchCamera.tileSelected(T(0, 0));
            Assert.False(T(2, -1).hasBuilding);
            Assert.True(T(0, 0).hasBuilding);
            Assert.DoesNotContain(extractor, Play.map.extractorsBuildings);

            U.massDelete.AutoDelete.isOn = false;
            // With AutoDelete off a tap leaves the building in place; the confirm button then
            // removes it.
            G.touchCamera.tileSelected(T(2, 0));
            Assert.True(T(2, 0).hasBuilding);
            U.massDelete.deleteConfirm.confirm.onClick.Invoke();
            Assert.DoesNotContain(factory, Play.map.factoryBuildings);

            U.massDelete.close.onClick.Invoke();
            // Once mass delete is closed, a tap selects the tile again.
            G.touchCamera.tileSelected(T(2, 1));
            Assert.Same(T(2, 1), G.currentTile);
        }

        [Fact]
        public void TheHeadersDeleteButtonRemovesTheSelectedBuildingAfterConfirming()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            ui.extractor.Header.buttonDestroyBuilding.onClick.Invoke();
            // Confirming deletes the extractor and shows the create panel for the emptied tile.
            U.deleteConfirm.confirm.onClick.Invoke();
            Assert.False(T(2, -1).hasBuilding);
            Assert.DoesNotContain(extractor, Play.map.extractorsBuildings);
            Assert.True(ui.create.gameObject.activeSelf);

            // Tracks have no panel, only the delete-tracks button.
            Select(1, 1);
            // Building tracks opens no confirm dialog; the deleteTracks button opens it, and
            // confirming clears the tile.
            ui.create.Track.onClick.Invoke();
            Assert.IsType<TrainTracks>(T(1, 1).building);
            Assert.False(U.deleteConfirm.gameObject.activeSelf);
            U.deleteTracks.GetComponent<Button>().onClick.Invoke();
            Assert.True(U.deleteConfirm.gameObject.activeSelf);
            U.deleteConfirm.confirm.onClick.Invoke();
            Assert.False(T(1, 1).hasBuilding);
        }
    }
}
