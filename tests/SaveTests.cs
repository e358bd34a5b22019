using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;
using CodeStage.AntiCheat.ObscuredTypes;
using meldenex.data;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.map.moving;
using meldenex.serialize;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>Skips the tutorial as a player does, then builds an extractor on (2,-1).</summary>
        internal static ExtractorBuilding SkipAndBuild()
        {
            Play.game.uiGame.taskOverlays.Tutorial.Skip.onClick.Invoke();
            return (ExtractorBuilding)Build(2, -1, Play.game.uiGame.controls.create.Extractor);
        }

        internal static Building Build(int row, int col, UnityEngine.UI.Button create)
        {
            Play.game.OnSelectTile(Play.map.GetTile(row, col));
            create.onClick.Invoke();
            return Play.map.GetTile(row, col).building;
        }

        static string ServerFile { get { return Path.Combine(Play.DataPath, "gamesparks.json"); } }

        static JsonObject Server(JsonObject store = null)
        {
            store = store ?? JsonNode.Parse(File.ReadAllText(ServerFile)).AsObject();
            return store["players"][(string)store["deviceUser"]].AsObject();
        }

        /// <summary>Sets the play time the server holds with the cloud save.</summary>
        static void SetCloudTime(long seconds)
        {
            JsonObject store = JsonNode.Parse(File.ReadAllText(ServerFile)).AsObject();
            Server(store)["time"] = seconds;
            File.WriteAllText(ServerFile, store.ToJsonString());
        }

        /// <summary>A cloud save of a map with an extractor, then a local save that also has a station on (2,1).</summary>
        static long CloudThenLocalSave()
        {
            Play.NewInstall();
            SkipAndBuild();
            // The hand save sends the last local save; the autosave would have made this one.
            SaveLoadManager.Save();
            Play.game.uiGame.openOptions.onClick.Invoke();
            Play.game.uiGame.options.SaveGame.onClick.Invoke();
            Play.Frames(2);
            Build(2, 1, Play.game.uiGame.controls.create.Station);
            SaveLoadManager.Save();
            return ObscuredPrefs.GetLong(Fields.StartTimeStamp);
        }

        static bool LocalLoaded { get { return Play.map.GetTile(2, 1).building is TrainStation; } }

        [Fact]
        public void TheSavedBuildingAndCashComeBackAfterARestart()
        {
            Play.NewInstall();
            SkipAndBuild();
            // A train whose only station is deleted stays where it stood.
            Build(2, 1, Play.game.uiGame.controls.create.Station);
            Play.game.uiGame.controls.station.Create.onClick.Invoke();
            Play.game.uiGame.controls.train.close.onClick.Invoke();
            Play.game.OnSelectTile(Play.map.GetTile(2, 1));
            Play.game.ConfirmDeleteBuilding();
            Play.game.uiGame.deleteConfirm.confirm.onClick.Invoke();
            Play.Ticks(30);
            // The autosave's Save() is held back for 5 s of wall-clock time; this is the save it makes.
            SaveLoadManager.Save();
            double cash = Play.map.cash;

            Play.Restart();

            Assert.IsType<ExtractorBuilding>(Play.map.GetTile(2, -1).building);
            Assert.Equal(cash, Play.map.cash, 0);
            Assert.Same(Play.map.GetTile(2, 1), Assert.Single(Play.map.trains).currenTile);
        }

        [Fact]
        public void SavingToTheCloudByHandStoresTheMapOnTheServer()
        {
            Play.NewInstall();
            SkipAndBuild();
            Play.game.uiGame.openOptions.onClick.Invoke();
            Play.game.uiGame.options.SaveGame.onClick.Invoke();
            Play.Frames(2);

            Assert.StartsWith("Last Save: ", Play.game.uiGame.options.LastSaveLabel.text);
            Assert.Equal(SaveLoadManager.SaveString, (string)Server()["map"]);
            Assert.Equal("0.56", (string)Server()["version"]);
        }

        [Fact]
        public void PlayTimesFarApartAskWhichSaveToLoadAndLoadTheChosenOne()
        {
            long local = CloudThenLocalSave();
            SetCloudTime(local + 200);

            Play.Restart();
            Assert.True(Play.game.uiGame.welcome.Conflict.activeSelf);
            Assert.Null(Play.map);
            Play.game.uiGame.welcome.Remote.onClick.Invoke();
            Assert.False(Play.game.uiGame.welcome.Conflict.activeSelf);
            Assert.IsType<ExtractorBuilding>(Play.map.GetTile(2, -1).building);
            Assert.False(LocalLoaded);

            Play.Restart();
            Play.game.uiGame.welcome.Local.onClick.Invoke();
            Assert.True(LocalLoaded);
        }

        [Fact]
        public void PlayTimesWithin95SecondsLoadTheLaterSaveAndATieLoadsTheCloud()
        {
            long local = CloudThenLocalSave();

            SetCloudTime(local + 95);
            Play.Restart();
            Assert.False(LocalLoaded);

            SetCloudTime(local - 95);
            Play.Restart();
            Assert.True(LocalLoaded);

            SetCloudTime(local);
            Play.Restart();
            Assert.False(LocalLoaded);
            Assert.False(Play.game.uiGame.welcome.Conflict.activeSelf);

            // Without a local save (a new device) the cloud save loads.
            SetCloudTime(local - 95);
            File.Delete(Path.Combine(Play.DataPath, "ObscuredPrefs.json"));
            Play.Restart();
            Assert.IsType<ExtractorBuilding>(Play.map.GetTile(2, -1).building);
        }

        [Fact]
        public void MapAndGameDataValuesSurviveASaveAndLoad()
        {
            // No tutorial step is left to set a city request after the load.
            TransportTests.NewGameWithoutTutorial();
            var create = Play.game.uiGame.controls.create;
            ExtractorBuilding mill = (ExtractorBuilding)Build(2, -1, create.Extractor);
            mill.name = "Mill";
            mill.tile.resource.remainingDeposits = 1;
            Play.Ticks(1);
            TrainStation station = (TrainStation)Build(0, 6, create.Station);
            for (int col = 5; col > 0; col--)
                Build(0, col, col > 1 ? create.Track : create.Station);
            Train train = Play.game.CreateTrain(station);
            Play.game.UpdateTrain(train);
            // The line passes the unlock building on (0,7), which the stops take for a source; a
            // stop set by hand saves the ids of the enabled ones.
            train.CreatePath(new List<TrainStation> { station, (TrainStation)Play.map.GetTile(0, 1).building });
            train.UpdateStops();
            train.autoStops = false;
            Play.map.AddCash(1234);
            Play.map.AddCash(100, false);
            Play.map.AddKey();
            Play.map.metropolisBuildings[0].AddPassenger(2);
            Play.map.resets = 2;
            Play.map.IncreaseTechLevel();
            Play.map.boostLevels = 7;
            Play.map.UpdateBoost();
            Play.game.gameData.AddDrill(ResourceType.Coal);
            Play.game.gameData.techPoints = 42;
            Play.game.gameData.AddTVBoost(600);
            // A city request rolled with the city's tech boost pays that boost.
            Metropolis city = Play.map.metropolisBuildings[0];
            city.IncreaseTechBoost(2);
            city.LoadTask(true);
            double reward = city.task.cashReward;
            var map = Play.map;
            SaveLoadManager.Save();

            Play.Restart();

            Assert.Equal(map.cash, Play.map.cash, 0);
            Assert.Equal(map.cashSession, Play.map.cashSession, 0);
            Assert.Equal(map.lifeTimeCash, Play.map.lifeTimeCash, 0);
            Assert.Equal((map.keys, map.keysSession, map.resets, map.techLevel), (Play.map.keys, Play.map.keysSession, Play.map.resets, Play.map.techLevel));
            Assert.Equal(1.007f, Play.map.boost, 4);
            Assert.True(Play.map.metropolisBuildings[0].HasPassenger(2));
            Assert.Equal(reward, Play.map.metropolisBuildings[0].task.cashReward, 6);
            Assert.Equal(1, Play.game.gameData.GetDrills(ResourceType.Coal));
            Assert.Equal(42d, (double)Play.game.gameData.techPoints);
            // A TV boost still running doubles the income again.
            Assert.Equal(2, Play.game.gameData.boostGoldMultiplier);
            Assert.Equal("Mill", Play.map.GetTile(2, -1).building.name);
            Assert.True(((ExtractorBuilding)Play.map.GetTile(2, -1).building).depleted);
            Train loaded = Assert.Single(Play.map.trains);
            Assert.Equal((train.level, train.weightLimit), (loaded.level, loaded.weightLimit));
            Assert.Same(Play.map.GetTile(0, 6).building, loaded.station);
            // Unlock buildings are rebuilt on load, with ids no loaded building has.
            var ids = Play.map.idTiles.Values.Where(t => t.hasBuilding).Select(t => t.building.id);
            Assert.Equal(ids.Count(), ids.Distinct().Count());
        }

        /// <summary>Stations on (2,1) and (0,1), tracks on (1,1), and a train between them.</summary>
        static Train Line()
        {
            var create = Play.game.uiGame.controls.create;
            TrainStation start = (TrainStation)Build(2, 1, create.Station);
            Build(1, 1, create.Track);
            Train train = Play.game.CreateTrain(start);
            train.CreatePath(new List<TrainStation> { start, (TrainStation)Build(0, 1, create.Station) });
            return train;
        }

        [Fact]
        public void AGameLoadsWithGoodsOfADeletedBuildingOnATrainAndALaunchPadOnMarsBesideALine()
        {
            TransportTests.NewGameWithoutTutorial();
            Build(2, -1, Play.game.uiGame.controls.create.Extractor);
            TransportTests.Factory(2, 0, ResourceType.Wood);
            Train train = Line();
            Play.Ticks(5);
            Assert.NotEmpty(train.cargo);
            Play.game.OnSelectTile(Play.map.GetTile(2, 0));
            Play.game.DeleteBuilding();
            Play.game.CreateMap(MapAreaType.Mars);
            Play.game.ChangeMap(MapAreaType.Mars);
            Play.map.cash = 1e17;
            foreach (var (row, col) in new[] { (2, 1), (1, 1), (0, 1), (2, 0), (1, 2) })
                Play.map.GetTile(row, col).hasAccess = true;
            Line();
            // The line passes a warehouse, then the launch pad, which has no recipe on Mars.
            IndustryTests.Special(2, 0, true);
            Build(1, 2, Play.game.uiGame.controls.create.Special);
            Play.game.uiGame.createBuilding.CreateLauncher.clickArea.onClick.Invoke();
            SaveLoadManager.Save();

            Play.Restart();

            // The save loads instead of a new game starting; the goods went with their source.
            Assert.IsType<LaunchPad>(Play.map.GetTile(1, 2).building);
            Assert.Single(Play.map.trains);
            Assert.Empty(Assert.Single(Play.game.maps[MapAreaType.Earth].trains).cargo);
        }

        [Fact]
        public void ASaveWhoseDataRefersBeforeItsStartIsRefusedAtOnce()
        {
            // No larger output buffer decodes a back reference before the start of the output.
            Assert.Throws<System.FormatException>(() => LZF_Decompress.Decompress(new byte[] { 0x20, 0x00 }));
        }

        static string Int(int v) { return "{\"$type\":\"System.Int32\",\"$content\":" + v + "}"; }

        [Fact]
        public void ASaveInThe055FormatLoadsWithOneViewForEachTrain()
        {
            // What LoadManager055 reads: typed values where it casts, lists of dictionaries where it expects them.
            const string Dicts = "\"System.Collections.Generic.List`1[System.Collections.Generic.Dictionary`2[System.String,System.Object]]\"";
            string tile = "{\"Id\":" + Int(0) + ",\"AreaType\":" + Int(0) + ",\"TileType\":5,\"Row\":" + Int(0) + ",\"Col\":" + Int(0)
                + ",\"Type\":{\"Type\":" + (int)ResourceType.RawWood + ",\"Value\":500,\"Value2\":500}}";
            string json = "{\"Version\":{\"$type\":\"System.Single\",\"$content\":0.55},\"LoaderVersion\":{\"$type\":\"System.Single\",\"$content\":0.55}"
                + ",\"Stats\":{\"MapType\":0,\"Seed\":" + Int(7) + ",\"drw\":" + Int(3) + ",\"Cash\":4321,\"Keys\":2}"
                + ",\"Areas\":[{\"Id\":" + Int(0) + ",\"Row\":" + Int(0) + ",\"Col\":" + Int(0) + ",\"Value\":true}]"
                + ",\"Tiles\":[" + tile + "," + tile.Replace("\"Id\":" + Int(0), "\"Id\":" + Int(1)).Replace("\"Col\":" + Int(0), "\"Col\":" + Int(1)) + "]"
                + ",\"Extractors\":{\"$type\":" + Dicts + ",\"$content\":[{\"TileId\":" + Int(0) + ",\"Id\":5,\"Level\":4}]}"
                + ",\"TrainStations\":{\"$type\":" + Dicts + ",\"$content\":[{\"TileId\":" + Int(1) + ",\"Id\":6,\"Trains\":{\"$type\":" + Dicts
                + ",\"$content\":[{\"Id\":0,\"Level\":2,\"Route\":{\"$type\":\"System.Int32[]\",\"$content\":[1]}}]}}]}"
                + ",\"TaskMode\":{\"Level\":7}}";
            Play.NewInstall();
            ObscuredPrefs.SetByteArray(Fields.Map, LZF_Compress.Compress(Encoding.ASCII.GetBytes(json)));
            ObscuredPrefs.SetFloat(Fields.Version, 0.55f);

            Play.Restart();

            Assert.Equal(4321d, Play.map.cash);
            Assert.Equal(2, Play.map.keys);
            Assert.Equal(4, Assert.IsType<ExtractorBuilding>(Play.map.GetTile(0, 0).building).level);
            Assert.Equal(3, Play.game.gameData.GetDrills(ResourceType.RawWood));
            // An old save is loaded once, and its gift of 12 time crystals is given once.
            Assert.Equal(12, (int)Play.game.gameData.crystals);
            Train train = Assert.Single(Play.map.trains);
            Assert.Equal(2, train.level);
            Assert.Same(Play.map.GetTile(0, 1), train.currenTile);
            Assert.Single(Play.game.hexMap.MovingParent.GetComponentsInChildren<Moving>(), m => m.isTrain && m.train == train);
        }
    }
}
