/*
 * Drives the game through its scene UI as a player would, checking the tutorials, renaming, the
 * options, the building list, the Back button, help and the new-game flow. Every test starts from
 * Play.NewInstall. It then invokes button onClick events, sets toggles or selects tiles, and
 * asserts on which UI objects are active, on the current task and on map state. Several tests save
 * with SaveLoadManager.Save and call Play.Restart to check what lasts to the next start. After a
 * restart they read UI objects again from Play.game. SaveTests.SkipAndBuild, which returns the
 * extractor it builds, and the TransportTests tap and build helpers are shared with other test
 * classes.
 */
using System.Linq;
using Xunit;
using meldenex.control;
using meldenex.data;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.serialize;
using meldenex.tasks.quests;
using meldenex.ui.components;
using meldenex.ui.overlays;

namespace Game.Tests
{
    public class ControlTests
    {
        [Fact]
        public void TheTutorialAdvancesAsThePlayerBuildsAndSkipLoadsTheCityTask()
        {
            Play.NewInstall();
            var tutorial = Play.game.uiGame.taskOverlays.Tutorial;
            // TapClick dismisses the opening step; only then is the hint to select tile (2,-1)
            // active.
            tutorial.TapClick.onClick.Invoke();
            Assert.True(tutorial.Tutorial_SelectTileExtractor.activeSelf);

            // Selecting the tile through touchCamera.tileSelected moves the tutorial on to the
            // extractor-button hint.
            Play.game.touchCamera.tileSelected(Play.map.GetTile(2, -1));
            Assert.True(tutorial.Tutorial_SelectExtractor.activeSelf);
            Play.game.uiGame.controls.create.Extractor.onClick.Invoke();
            // The extractor button both places the building on the tile and closes that hint,
            // replacing the text with the extraction message.
            Assert.IsType<ExtractorBuilding>(Play.map.GetTile(2, -1).building);
            Assert.False(tutorial.Tutorial_SelectExtractor.activeSelf);
            Assert.StartsWith("You are now extracting", tutorial.TutorialText.text);

            tutorial.Skip.onClick.Invoke();
            // Skip passes over the rest of the first tutorial straight to the city tutorial, with
            // the city at (0,0) at friendliness 2.
            Assert.IsType<CityTutorial>(Play.game.taskControl.currentTask);
            Metropolis city = Assert.IsType<Metropolis>(Play.map.GetTile(0, 0).building);
            Assert.Equal(2, city.friendliness);
            // Skip unlocks the three tiles beside the city.
            Assert.True(Play.map.GetTile(2, 1).hasAccess && Play.map.GetTile(1, 1).hasAccess && Play.map.GetTile(0, 1).hasAccess);
        }

        [Fact]
        public void ARestartInTheTutorialsLeavesTheMapFreeAndTheTrainTutorialResumesOnItsOverlay()
        {
            Play.NewInstall();
            // Saving and restarting here checks that the tutorial stage comes back from the save
            // and not from a fresh install.
            SaveTests.SkipAndBuild();
            SaveLoadManager.Save();
            Play.Restart();
            // The city tutorial waits for a tap on the city: no overlay or map block covers the map.
            UITutorial tutorial = Play.game.uiGame.taskOverlays.Tutorial;
            Assert.False(tutorial.gameObject.activeSelf);
            Assert.False(tutorial.MapBlock.gameObject.activeSelf);

            // The factory at (2,0), a tap on the city and Skip end the city tutorial. The tap on
            // (2,0) and the station at (2,1) then put the train tutorial part-way through before
            // the second save.
            TransportTests.Factory(2, 0, ResourceType.Wood);
            TransportTests.Tap(0, 0);
            tutorial.Skip.onClick.Invoke();
            TransportTests.Tap(2, 0);
            TransportTests.Build<TrainStation>(2, 1, Play.game.uiGame.controls.create.Station);
            SaveLoadManager.Save();
            Play.Restart();
            // The overlay is read again from the restarted game before its state is checked.
            tutorial = Play.game.uiGame.taskOverlays.Tutorial;
            Assert.IsType<TrainTutorial>(Play.game.taskControl.currentTask);
            Assert.True(tutorial.gameObject.activeSelf);
            Assert.StartsWith("To create a route", tutorial.TutorialText.text);
            // Skip, while it waits for the second station, ends the resumed tutorial and the next
            // task starts; building that station later brings back none of its hints.
            TransportTests.Tap(0, 1);
            tutorial.Skip.onClick.Invoke();
            Assert.IsType<ExtractorTutorial>(Play.game.taskControl.currentTask);
            TransportTests.Build<TrainStation>(0, 1, Play.game.uiGame.controls.create.Station);
            Assert.False(tutorial.TrainTutorial_TracksTileSelect.activeSelf);
        }

        [Fact]
        public void SkippingTheTrainAndTechTutorialsMidwayLeavesNoneOfTheirHints()
        {
            Play.NewInstall();
            SaveTests.SkipAndBuild();
            TransportTests.Factory(2, 0, ResourceType.Wood);
            TransportTests.Tap(0, 0);
            UITutorial tutorial = Play.game.uiGame.taskOverlays.Tutorial;
            tutorial.Skip.onClick.Invoke();
            var ui = Play.game.uiGame;
            TransportTests.Tap(2, 0);
            TransportTests.Build<TrainStation>(2, 1, ui.controls.create.Station);
            TransportTests.Build<TrainStation>(0, 1, ui.controls.create.Station);
            // Two stations with track between them at (1,1). Tapping the station at (2,1) and its
            // Create button make a train, which brings the tutorial to its destination step.
            TransportTests.Build<TrainTracks>(1, 1, ui.controls.create.Track);
            TransportTests.Tap(2, 1);
            ui.controls.station.Create.onClick.Invoke();
            // The new train waits for its destination; skipped there, its selection frame is back.
            Assert.StartsWith("Your Train needs", tutorial.TutorialText.text);
            tutorial.Skip.onClick.Invoke();
            Assert.True(ui.controls.train.SelectFrame.activeSelf);

            // Each tap followed by Skip clears one further tutorial stage; after the second pair
            // the tech tutorial is the current task.
            TransportTests.Tap(2, -1);
            tutorial.Skip.onClick.Invoke();
            TransportTests.Tap(2, 0);
            tutorial.Skip.onClick.Invoke();
            Assert.IsType<TechTutorial>(Play.game.taskControl.currentTask);
            // Opening the tech window and tapping through shows the Tech_Unlocked hint, and Skip
            // at that point must hide it again.
            ui.openTech.onClick.Invoke();
            tutorial.TapClick.onClick.Invoke();
            Assert.True(tutorial.Tech_Unlocked.activeSelf);
            tutorial.Skip.onClick.Invoke();
            Assert.False(tutorial.Tech_Unlocked.activeSelf);
        }

        [Fact]
        public void EditingTheNameRenamesTheSelectedBuildingOrTheOpenTrain()
        {
            Play.NewInstall();
            ExtractorBuilding extractor = SaveTests.SkipAndBuild();
            // The scene holds the edit dialog on the building panel's header and on the train panel.
            var controls = Play.game.uiGame.controls;
            // GetComponentsInChildren with true also finds inactive children, and Assert.Single
            // fails unless the header holds exactly one edit dialog.
            Rename(Assert.Single(controls.extractor.Header.gameObject.GetComponentsInChildren<UIEditName>(true)), extractor.name, "Mill");
            Assert.Equal("Mill", extractor.name);

            TransportTests.Build<TrainStation>(2, 1, controls.create.Station);
            controls.station.Create.onClick.Invoke();
            // The test takes the last train in Play.map.trains as the one the station just
            // created.
            Train train = Play.map.trains.Last();
            Rename(Assert.Single(controls.train.gameObject.GetComponentsInChildren<UIEditName>(true)), train.name, "Express");
            Assert.Equal("Express", train.name);
            // The extractor keeps its earlier name, so each dialog renames only its own target.
            Assert.Equal("Mill", extractor.name);
        }

        /// <summary>
        /// Opens the dialog, checks it is prefilled with the current name, types the new one and
        /// ends the edit; the dialog's EditName object must be hidden afterwards.
        /// </summary>
        static void Rename(UIEditName edit, string name, string newName)
        {
            edit.Edit.onClick.Invoke();
            Assert.Equal(name, edit.NewName.text);
            edit.NewName.text = newName;
            // Setting the text from code does not raise onEndEdit on a Unity input field, so the
            // test invokes it with the new text itself.
            edit.NewName.onEndEdit.Invoke(edit.NewName.text);
            Assert.False(edit.EditName.activeSelf);
        }

        [Fact]
        public void TheOptionsTogglesMuteSoundAndMusicAndHideIcons()
        {
            Play.NewInstall();
            var options = Play.game.uiGame.options;
            Play.game.uiGame.openOptions.onClick.Invoke();
            // Setting isOn from code raises each toggle's onValueChanged. toggleSFX and
            // toggleMusic on mean muted, and showIcons off clears gameData.showIcons.
            options.toggleSFX.isOn = true;
            options.toggleMusic.isOn = true;
            options.showIcons.isOn = false;

            Assert.True(SoundManager.GetSoundMuted());
            Assert.True(SoundManager.GetMusicMuted());
            Assert.False(Play.game.gameData.showIcons);

            // The mute choices last to the next start, and Options shows them so.
            Play.Restart();
            options = Play.game.uiGame.options;
            Play.game.uiGame.openOptions.onClick.Invoke();
            Assert.True(options.toggleSFX.isOn && options.toggleMusic.isOn);
            Assert.True(SoundManager.GetSoundMuted() && SoundManager.GetMusicMuted());
            // Turning both toggles off unmutes at once, with no restart needed.
            options.toggleSFX.isOn = false;
            options.toggleMusic.isOn = false;
            Assert.False(SoundManager.GetSoundMuted() || SoundManager.GetMusicMuted());
        }

        [Fact]
        public void TheBuildingListShowsEachTabsBuildingsAndARowSelectsItsTile()
        {
            Play.NewInstall();
            ExtractorBuilding extractor = SaveTests.SkipAndBuild();
            var list = Play.game.uiGame.buildingList;
            // openControl opens the building list.
            Play.game.uiGame.openControl.onClick.Invoke();
            Assert.True(list.gameObject.activeSelf);
            list.Cities.onClick.Invoke();
            // The Cities tab lists one row per entry of metropolisBuildings.
            Assert.Equal(Play.map.metropolisBuildings.Count, list.RList.itemsList.Count);

            list.Extractors.onClick.Invoke();
            var row = Assert.Single(list.RList.itemsList);
            // The city is selected first, so the row's click has to move currentTile from (0,0) to
            // the extractor's tile for the last assertion to pass.
            Play.game.OnSelectTile(Play.map.GetTile(0, 0));
            row.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            // The cast throws, failing the test, if the row is not an extractor item.
            Assert.Same(extractor, ((UIBuildingListExtractorItem)row).building);
            Assert.Same(extractor.tile, Play.game.currentTile);
        }

        [Fact]
        public void TheBackButtonClosesTheLastOpenedWindowFirst()
        {
            Play.NewInstall();
            SaveTests.SkipAndBuild();
            Play.game.uiGame.openOptions.onClick.Invoke();
            Play.game.uiGame.openControl.onClick.Invoke();

            // Windows close in reverse order of opening: the building list, opened last, goes
            // first while Options stays open.
            Play.game.CloseLastOpenWindow();
            Assert.False(Play.game.uiGame.buildingList.gameObject.activeSelf);
            Assert.True(Play.game.uiGame.options.gameObject.activeSelf);
            // A confirm dialog closed by its own button leaves Back to the window under it.
            Play.game.uiGame.controls.extractor.Header.buttonDestroyBuilding.onClick.Invoke();
            Play.game.uiGame.deleteConfirm.close.onClick.Invoke();
            Play.game.CloseLastOpenWindow();
            Assert.False(Play.game.uiGame.options.gameObject.activeSelf);
            // The task window that Skip opened is next; with none left, Back minimizes.
            Play.game.CloseLastOpenWindow();
            Assert.False(Play.game.uiGame.tasks.gameObject.activeSelf);
            // With no window left, CloseLastOpenWindow writes a line containing "Minimize" to the
            // console. The test captures Console.Out to read it, and restores the old writer in
            // finally so later output still reaches it even if the call throws.
            var output = new System.IO.StringWriter();
            var stdout = System.Console.Out;
            System.Console.SetOut(output);
            try { Play.game.CloseLastOpenWindow(); }
            finally { System.Console.SetOut(stdout); }
            Assert.Contains("Minimize", output.ToString());
        }

        [Fact]
        public void HelpOpensOnHowToPlayAloneAndEachTabTappedShowsItsPageAlone()
        {
            Play.NewInstall();
            var help = Play.game.uiGame.help;
            // All help pages, so each check can assert that exactly one of them is active.
            var pages = new[] { help.PageHowToPlay, help.PageHints, help.PageMainScreen, help.PageCreate, help.PageExtractor, help.PageFactory,
                help.PageTransportation, help.PageCities, help.PageFabricator, help.PageProgress };
            Play.game.uiGame.openHelp.onClick.Invoke();
            Assert.Equal(new[] { help.PageHowToPlay }, pages.Where(page => page.activeSelf));

            // Hints is set on a second time after Cities. The final state must show the Hints page
            // only, with nothing left over from Cities.
            help.Hints.isOn = true;
            help.Cities.isOn = true;
            help.Hints.isOn = true;
            Assert.Equal(new[] { help.PageHints }, pages.Where(page => page.activeSelf));
        }

        [Fact]
        public void ANewGameFromTheOptionsStartsAFreshMapWithTwoMillion()
        {
            Play.NewInstall();
            SaveTests.SkipAndBuild();
            // NewGame ignores calls for 10 s after the first start's new game.
            Play.Ticks(10);
            var old = Play.map;

            Play.game.uiGame.openOptions.onClick.Invoke();
            // NewGame only opens a confirm dialog; the map stays the same object until the confirm
            // button is pressed.
            Play.game.uiGame.options.NewGame.onClick.Invoke();
            Assert.True(Play.game.uiGame.options.newGameConfirm.gameObject.activeSelf);
            Assert.Same(old, Play.map);
            Play.game.uiGame.options.newGameConfirm.confirm.onClick.Invoke();

            // Confirming swaps in a new map object with 2,000,000 cash and no extractor at (2,-1),
            // and the first tutorial is running again.
            Assert.NotSame(old, Play.map);
            Assert.Equal(2000000d, Play.map.cash);
            Assert.False(Play.map.GetTile(2, -1).hasBuilding);
            Assert.IsType<Tutorial>(Play.game.taskControl.currentTask);
        }
    }
}
