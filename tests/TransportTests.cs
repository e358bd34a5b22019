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
    }
}
