using System.Linq;
using UnityEngine.UI;
using Xunit;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.ui.components;

namespace Game.Tests
{
    public class TransportTests
    {
        /// <summary>A new game with every tutorial skipped the way a player does.</summary>
        internal static void NewGameWithoutTutorial()
        {
            Play.NewInstall();
            Button skip = Play.game.uiGame.taskOverlays.Tutorial.Skip;
            skip.onClick.Invoke();
            // The city tutorial offers its skip once the city is tapped; the train, extractor and
            // factory tutorials end at once on an empty map; the tech one waits for the tech tree.
            Tap(0, 0);
            skip.onClick.Invoke();
            Play.game.uiGame.openTech.onClick.Invoke();
            skip.onClick.Invoke();
            Assert.Null(Play.game.taskControl.currentTask);
        }

        internal static Tile Tap(int row, int col)
        {
            Tile tile = Play.map.GetTile(row, col);
            Play.game.touchCamera.tileSelected(tile);
            return tile;
        }

        internal static UICreate create { get { return Play.game.uiGame.controls.create; } }

        internal static T Build<T>(int row, int col, Button button) where T : Building
        {
            Tap(row, col);
            button.onClick.Invoke();
            return Play.map.GetTile(row, col).building as T;
        }

        /// <summary>The tutorial's layout: wood extractor, wood factory, two stations, one track.</summary>
        internal static FactoryBuilding BuildWoodLine()
        {
            Build<ExtractorBuilding>(2, -1, create.Extractor);
            Tap(2, 0);
            create.Factory.onClick.Invoke();
            Play.game.uiGame.createBuilding.GetComponentsInChildren<UICreateBuildingType>()
                .First(t => t.type == ResourceType.Wood).clickArea.onClick.Invoke();
            Build<TrainStation>(2, 1, create.Station);
            Build<TrainTracks>(1, 1, create.Track);
            Build<TrainStation>(0, 1, create.Station);
            return Play.map.GetTile(2, 0).building as FactoryBuilding;
        }

        [Fact]
        public void StationsAndTracksAreChargedAndPlaced()
        {
            NewGameWithoutTutorial();
            double cash = Play.map.cash;

            TrainStation station = Build<TrainStation>(2, 1, create.Station);
            Assert.NotNull(station);
            Assert.Equal(cash - 5000 * 1.21, Play.map.cash, 0.01);
            cash = Play.map.cash;

            Assert.NotNull(Build<TrainTracks>(1, 1, create.Track));
            Assert.Equal(cash - 100 * 1.11, Play.map.cash, 0.01);
            cash = Play.map.cash;

            // The second station costs one step further along the curve.
            Assert.NotNull(Build<TrainStation>(0, 1, create.Station));
            Assert.Equal(cash - 5000 * 1.21 * 1.21, Play.map.cash, 0.01);
            Assert.Equal(2, Play.map.trainStations.Count);

            // Short of cash nothing is built and nothing is charged.
            Play.map.cash = 100;
            Assert.Null(Build<TrainTracks>(1, 2, create.Track));
            Assert.Equal(100, Play.map.cash);
            Assert.Single(Play.map.trainTracks);
        }

        [Fact]
        public void ATrainBoughtAtAStationCarriesWoodToTheCity()
        {
            NewGameWithoutTutorial();
            FactoryBuilding factory = BuildWoodLine();
            Metropolis city = Play.map.metropolisBuildings[0];
            Assert.Equal(ResourceType.Wood, city.factoryResource.ingredient1.type);
            long need = city.factoryResource.ingredient1.quantity;

            double cash = Play.map.cash;
            Tap(2, 1);
            Play.game.uiGame.controls.station.Create.onClick.Invoke();
            Train train = Assert.Single(Play.map.trains);
            Assert.Equal(cash - 10000 * 1.31, Play.map.cash, 0.01);

            // The route panel waits for a station: tapping the other one adds it.
            Tap(0, 1);
            Assert.Equal(2, train.route.Count);
            Assert.Equal(new[] { Play.map.GetTile(2, 1), Play.map.GetTile(1, 1), Play.map.GetTile(0, 1) }, train.path);

            Play.Ticks(20);
            Assert.True(city.factoryResource.ingredient1.quantity < need);

            // Upgrading the train from its panel raises its load limit.
            cash = Play.map.cash;
            double cost = train.updateCost;
            Play.game.uiGame.controls.train.buttonUpdateTrain.onClick.Invoke();
            Assert.Equal(2, train.level);
            Assert.Equal(320, train.weightLimit);
            Assert.Equal(cash - cost, Play.map.cash, 0.01);
        }
    
        /// <summary>
        /// Unlocks the area east of the start with a key, then joins both cities by a line of
        /// track along row 0 with a fabricator beside it building a wood drill, and buys a train.
        /// </summary>
        static Train BuildCityLine(out Metropolis home, out Metropolis east, out Fabricator fabricator)
        {
            NewGameWithoutTutorial();
            Play.map.keys = 1;
            Tap(0, 7);
            Play.game.uiGame.controls.unlock.unlock.onClick.Invoke();
            home = Play.map.metropolisBuildings[0];
            east = Play.map.GetTile(0, 13).building as Metropolis;
            Build<TrainStation>(0, 1, create.Station);
            for (int col = 2; col < 12; col++)
                Build<TrainTracks>(0, col, create.Track);
            Build<TrainStation>(0, 12, create.Station);
            Play.map.cash = 1e17;
            Tap(1, 5);
            create.Special.onClick.Invoke();
            Play.game.uiGame.createBuilding.CreateFabricator.clickArea.onClick.Invoke();
            fabricator = Play.map.GetTile(1, 5).building as Fabricator;
            Play.game.uiGame.controls.fabricator.slots[0].Select.onClick.Invoke();
            // What completed requests leave in the city: engineers and a passenger for the east.
            home.engineers = 3;
            home.AddPassenger(east.tile.area.level);
            Tap(0, 1);
            Play.game.uiGame.controls.station.Create.onClick.Invoke();
            Tap(0, 12);
            return Play.map.trains[0];
        }

        [Fact]
        public void TrainsTakePassengersToCitiesAndEngineersToFabricators()
        {
            BuildCityLine(out Metropolis home, out Metropolis east, out Fabricator fabricator);
            double rewards = Play.map.lifeTimeCash - Play.map.cashSession;
            double session = Play.map.cashSession;

            Play.Ticks(30);
            Assert.Equal(0, home.engineers);
            Assert.Equal(3, fabricator.engineers);
            Assert.Empty(home.inventory);
            // A passenger delivered pays 1 % of the session cash.
            Assert.Equal(session * 0.01, Play.map.lifeTimeCash - Play.map.cashSession - rewards, 0.1);
        }

        [Fact]
        public void ADeletedTrainReturnsItsCargoToItsSources()
        {
            Train train = BuildCityLine(out Metropolis home, out Metropolis east, out Fabricator fabricator);
            Play.Ticks(15);
            Assert.Equal(2, train.cargo.Count);
            Assert.Equal(0, home.engineers);

            Play.game.uiGame.controls.train.deleteTrain.onClick.Invoke();
            Play.game.uiGame.deleteTrain.confirm.onClick.Invoke();
            Assert.Empty(Play.map.trains);
            Assert.Equal(3, home.engineers);
            Assert.True(home.HasPassenger(east.tile.area.level));
        }
    
        static bool Warned(TrainStation station)
        {
            return Play.game.uiGame.controls.train.HListStops.GetComponentsInChildren<UITrainStop>()
                .Any(stop => stop.station == station && stop.warning.gameObject.activeSelf);
        }

        [Fact]
        public void ARouteFlagsItsUnreachableStationAndHoldsAtMostFive()
        {
            NewGameWithoutTutorial();
            TrainStation a = Build<TrainStation>(0, 1, create.Station);
            Build<TrainTracks>(0, 2, create.Track);
            TrainStation b = Build<TrainStation>(0, 3, create.Station);
            TrainStation lone = Build<TrainStation>(3, 3, create.Station);
            var panel = Play.game.uiGame.controls.train;

            Tap(0, 1);
            Play.game.uiGame.controls.station.Create.onClick.Invoke();
            Train train = Play.map.trains[0];
            Tap(3, 3);
            Assert.False(train.hasPath);
            Assert.True(Warned(lone));

            panel.addStation.onClick.Invoke();
            Tap(0, 3);
            Assert.False(Warned(b));
            // The same station twice in a row is refused.
            panel.addStation.onClick.Invoke();
            Tap(0, 3);
            Assert.Equal(new[] { a, lone, b }, train.route);

            panel.addStation.onClick.Invoke();
            Tap(0, 1);
            panel.addStation.onClick.Invoke();
            Tap(0, 3);
            Assert.Equal(5, train.route.Count);
            Assert.Equal("5/5", panel.Stations.text);
            Assert.False(panel.addPanel.activeSelf);
        }
    }
}
