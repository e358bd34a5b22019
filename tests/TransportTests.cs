/*
 * Drives the train system the way a player would: tap tiles, click build buttons, then run ticks.
 * The static helpers start a game with the tutorials skipped, select tiles, build, buy trains, and
 * set up a two-city line with a fabricator. The tests use them to check charges, paths, routes,
 * cargo delivery, cargo returned when a train is deleted, warehouse stock, and route limits. The
 * helpers read the UI through Play.game on each call, so they keep working after NewInstall
 * replaces the game.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.ui;
using meldenex.ui.components;

namespace Game.Tests
{
    public class TransportTests
    {
        /// <summary>
        /// This is a property rather than a field, so it always reads the current game's UI and
        /// never one left over from an earlier install.
        /// </summary>
        internal static UIGameControl ui { get { return Play.game.uiGame; } }
        internal static UICreate create { get { return ui.controls.create; } }

        /// <summary>A new game with each tutorial skipped as a player does.</summary>
        internal static void NewGameWithoutTutorial()
        {
            Play.NewInstall();
            Button skip = ui.taskOverlays.Tutorial.Skip;
            skip.onClick.Invoke();
            // The city tutorial offers a skip once the city is tapped, the tech one once the tech
            // tree opens; the others end by themselves on an empty map.
            Tap(0, 0);
            skip.onClick.Invoke();
            ui.openTech.onClick.Invoke();
            skip.onClick.Invoke();
            // No tutorial may remain, or the tests' taps would drive its steps instead of normal
            // play.
            Assert.Null(Play.game.taskControl.currentTask);
        }

        internal static void Tap(int row, int col)
        {
            // Goes through the touch camera's selection handler, the same path a real tap takes.
            Play.game.touchCamera.tileSelected(Play.map.GetTile(row, col));
        }

        internal static T Build<T>(int row, int col, Button button) where T : Building
        {
            Tap(row, col);
            button.onClick.Invoke();
            // Returns null when the click built nothing, for example for lack of cash, or when it
            // built some other type.
            return Play.map.GetTile(row, col).building as T;
        }

        internal static void Factory(int row, int col, ResourceType type)
        {
            Tap(row, col);
            create.Factory.onClick.Invoke();
            // Chooses the factory type from the opened building list; First throws if the type is
            // not offered.
            ui.createBuilding.GetComponentsInChildren<UICreateBuildingType>().First(t => t.type == type).clickArea.onClick.Invoke();
        }

        static Train BuyTrain(int row, int col)
        {
            Tap(row, col);
            ui.controls.station.Create.onClick.Invoke();
            // Assumes that the train just bought is appended at the end of the map's train list.
            return Play.map.trains.Last();
        }

        [Fact]
        public void StationsAndTracksAreChargedAndPlaced()
        {
            NewGameWithoutTutorial();
            double cash = Play.map.cash;
            Assert.NotNull(Build<TrainStation>(2, 1, create.Station));
            Assert.NotNull(Build<TrainTracks>(1, 1, create.Track));
            Assert.NotNull(Build<TrainStation>(0, 1, create.Station));
            // Each one costs a step further along its curve.
            Assert.Equal(cash - 5000 * 1.21 - 100 * 1.11 - 5000 * 1.21 * 1.21, Play.map.cash, 0.01);

            Play.map.cash = 100;
            // With 100 cash, a track at the next cost step is refused, and nothing is charged.
            Assert.Null(Build<TrainTracks>(1, 2, create.Track));
            Assert.Equal(100, Play.map.cash);
        }

        [Fact]
        public void ATrainBoughtAtAStationCarriesWoodToTheCity()
        {
            NewGameWithoutTutorial();
            // The tutorial's layout: wood extractor and factory, two stations and a track.
            Build<ExtractorBuilding>(2, -1, create.Extractor);
            Factory(2, 0, ResourceType.Wood);
            Build<TrainStation>(2, 1, create.Station);
            Build<TrainTracks>(1, 1, create.Track);
            Build<TrainStation>(0, 1, create.Station);
            Metropolis city = Play.map.metropolisBuildings[0];
            long need = city.factoryResource.ingredient1.quantity;

            double cash = Play.map.cash;
            Train train = BuyTrain(2, 1);
            // The first train costs 10000 × 1.31 = 13100.
            Assert.Equal(cash - 10000 * 1.31, Play.map.cash, 0.01);
            // The route panel waits for a station: tapping the other one adds it.
            Tap(0, 1);
            // The path includes the track tile between the two stations, in travel order.
            Assert.Equal(new[] { Play.map.GetTile(2, 1), Play.map.GetTile(1, 1), Play.map.GetTile(0, 1) }, train.path);
            Play.Ticks(20);
            Assert.True(city.factoryResource.ingredient1.quantity < need);

            // updateCost is read before the click, so the expected cash uses the price actually
            // charged.
            cash = Play.map.cash - train.updateCost;
            ui.controls.train.buttonUpdateTrain.onClick.Invoke();
            // After the upgrade the train's weight limit is 320.
            Assert.Equal(320, train.weightLimit);
            Assert.Equal(cash, Play.map.cash, 0.01);

            ui.controls.train.close.onClick.Invoke();
            Assert.False(ui.controls.train.gameObject.activeSelf);
        }

        // The east area unlocked, a line on row 0 from city to city, a fabricator beside it, a train.
        static Train CityLine(out Metropolis home, out Metropolis east, out Fabricator fabricator)
        {
            NewGameWithoutTutorial();
            // One key pays for unlocking the area tapped at (0,7), where the second city at (0,13)
            // lies.
            Play.map.keys = 1;
            Tap(0, 7);
            ui.controls.unlock.unlock.onClick.Invoke();
            home = Play.map.metropolisBuildings[0];
            east = Play.map.GetTile(0, 13).building as Metropolis;
            Build<TrainStation>(0, 1, create.Station);
            // Ten track tiles, columns 2 to 11, join the stations at columns 1 and 12.
            for (int col = 2; col < 12; col++)
                Build<TrainTracks>(0, col, create.Track);
            Build<TrainStation>(0, 12, create.Station);
            // Enough cash that the fabricator and train are never refused.
            Play.map.cash = 1e17;
            Tap(1, 5);
            create.Special.onClick.Invoke();
            ui.createBuilding.CreateFabricator.clickArea.onClick.Invoke();
            fabricator = Play.map.GetTile(1, 5).building as Fabricator;
            ui.controls.fabricator.slots[0].Select.onClick.Invoke();
            // What completed requests leave in a city.
            home.engineers = 3;
            // The passenger is bound for the east city's area level, so the line has both
            // engineers and a passenger to carry.
            home.AddPassenger(east.tile.area.level);
            Train train = BuyTrain(0, 1);
            // This tap adds the east station as the train's second stop.
            Tap(0, 12);
            return train;
        }

        [Fact]
        public void TrainsTakePassengersToCitiesAndEngineersToFabricators()
        {
            CityLine(out Metropolis home, out Metropolis east, out Fabricator fabricator);
            // Reward cash is lifeTimeCash minus cashSession; taking this baseline leaves only what
            // the trip adds.
            double rewards = Play.map.lifeTimeCash - Play.map.cashSession, session = Play.map.cashSession;
            Play.Ticks(30);
            Assert.Equal(0, home.engineers);
            Assert.Equal(3, fabricator.engineers);
            Assert.Empty(home.inventory);
            // A passenger pays 1 % of the session cash.
            Assert.Equal(session * 0.01, Play.map.lifeTimeCash - Play.map.cashSession - rewards, 0.1);
        }

        [Fact]
        public void ADeletedTrainReturnsItsCargoToItsSources()
        {
            Train train = CityLine(out Metropolis home, out Metropolis east, out Fabricator fabricator);
            Play.Ticks(15);
            // After 15 ticks the train holds two cargos: the engineers and the passenger.
            Assert.Equal(2, train.cargo.Count);
            ui.controls.train.deleteTrain.onClick.Invoke();
            ui.deleteTrain.confirm.onClick.Invoke();
            // Deleting the train gives the engineers and the passenger back to the home city they
            // came from.
            Assert.Equal(3, home.engineers);
            Assert.True(home.HasPassenger(east.tile.area.level));
        }

        [Fact]
        public void ACargoItsTargetNoLongerNeedsGoesBackAndFreesItsRoom()
        {
            Train train = CityLine(out Metropolis home, out Metropolis east, out Fabricator fabricator);
            Play.Ticks(15);
            // Four is the weight of the three engineers plus the one passenger.
            Assert.Equal(4, train.weight);
            // The fabricator gets its engineers from elsewhere while these are on the way.
            fabricator.AddResource(ResourceType.Engineer, fabricator.resource.GetEngineers());
            // Runs ticks, at most 30, until a cargo has left the train.
            for (int i = 0; i < 30 && train.cargo.Count == 2; i++)
                Play.Ticks(1);
            Assert.Equal(3, home.engineers);
            // The weight left matches the cargo still on board, so the room of the unloaded cargo
            // was freed.
            Assert.Equal(train.cargo.Sum(c => c.amount), train.weight);
        }

        [Fact]
        public void ATrainTakesAWarehousesStockByTypeToACityAndTheLaunchPad()
        {
            NewGameWithoutTutorial();
            Play.map.cash = 1e17;
            Build<TrainStation>(2, 1, create.Station);
            Build<TrainTracks>(1, 1, create.Track);
            Build<TrainStation>(0, 1, create.Station);
            Tap(0, 2);
            create.Special.onClick.Invoke();
            ui.createBuilding.CreateLauncher.clickArea.onClick.Invoke();
            LaunchPad pad = Assert.IsType<LaunchPad>(Play.map.GetTile(0, 2).building);
            Tap(2, 0);
            create.Special.onClick.Invoke();
            ui.createBuilding.CreateWarehouse.clickArea.onClick.Invoke();
            Warehouse warehouse = Assert.IsType<Warehouse>(Play.map.GetTile(2, 0).building);
            Metropolis city = Play.map.metropolisBuildings[0];
            ResourceType asked = city.factoryResource.ingredient1.type;
            long need = city.factoryResource.ingredient1.quantity;
            // Two slots, five units each: the city's first ingredient and rockets for the pad.
            foreach (ResourceType type in new[] { asked, ResourceType.Rocket })
            {
                warehouse.AddSlot(type);
                warehouse.AddAmount(type, 5);
            }

            // Each slot loads its own stock, and a train deleted on the way gives it back to it.
            Train train = BuyTrain(2, 1);
            Tap(0, 1);
            // Runs ticks, at most ten, until the train has loaded something.
            for (int i = 0; i < 10 && train.cargo.Count == 0; i++)
                Play.Ticks(1);
            // The train took 5 + 5 = 10, which empties both slots.
            Assert.Equal(10, train.weight);
            Assert.Equal(0, warehouse.storages[ResourceType.Rocket].stored + warehouse.storages[asked].stored);
            ui.controls.train.deleteTrain.onClick.Invoke();
            ui.deleteTrain.confirm.onClick.Invoke();
            Assert.Equal(5, warehouse.storages[ResourceType.Rocket].stored);
            Assert.Equal(5, warehouse.storages[asked].stored);

            BuyTrain(2, 1);
            Tap(0, 1);
            Play.Ticks(10);
            Assert.Equal(5, pad.rockets);
            // The city's need goes down by the 5 units delivered, and the pad receives the 5
            // rockets.
            Assert.Equal(need - 5, city.factoryResource.ingredient1.quantity);
            Assert.Equal(0, warehouse.storages[asked].stored);
        }

        static bool Warned(TrainStation station)
        {
            // True when a stop entry for this station shows its warning icon in the train panel.
            return ui.controls.train.HListStops.GetComponentsInChildren<UITrainStop>().Any(s => s.station == station && s.warning.gameObject.activeSelf);
        }

        [Fact]
        public void ARouteFlagsItsUnreachableStationAndHoldsAtMostFive()
        {
            NewGameWithoutTutorial();
            TrainStation a = Build<TrainStation>(0, 1, create.Station);
            Build<TrainTracks>(0, 2, create.Track);
            TrainStation b = Build<TrainStation>(0, 3, create.Station);
            TrainStation lone = Build<TrainStation>(3, 3, create.Station);
            var panel = ui.controls.train;
            Train train = BuyTrain(0, 1);
            // The lone station has no track to the others, so it is added and flagged.
            Tap(3, 3);
            Assert.True(Warned(lone));

            // Column 3 adds b, the second 3 is refused as a repeat, 1 adds a, and 3 adds b again,
            // making five stops.
            foreach (int col in new[] { 3, 3, 1, 3 })
            {
                panel.addStation.onClick.Invoke();
                Tap(0, col);
            }
            // The same station twice in a row was refused.
            Assert.Equal(new[] { a, lone, b, a, b }, train.route);
            Assert.False(Warned(b));
            // At five stops the counter reads 5/5 and the add panel closes.
            Assert.Equal("5/5", panel.Stations.text);
            Assert.False(panel.addPanel.activeSelf);

            // A change works on the slot tapped, the last b here, not on the first b.
            panel.HListStops.GetComponentsInChildren<UITrainStop>()[4].changeStation.onClick.Invoke();
            Tap(3, 3);
            Assert.Equal(new[] { a, lone, b, a, lone }, train.route);

            // A replacement given up on does not carry over to the next train's first pick.
            panel.HListStops.GetComponentsInChildren<UITrainStop>().First().changeStation.onClick.Invoke();
            panel.cancelSelect.onClick.Invoke();
            Train next = BuyTrain(0, 3);
            Tap(0, 1);
            // The cancelled change leaves nothing behind: the new train starts at b, and the tap
            // adds a.
            Assert.Equal(new[] { b, a }, next.route);
        }
    }
}
