/*
 * Guides the player through building a small rail line beside the Wood Factory at row 2, column 0.
 * The player builds a station at (2,1), a second station at (0,1) and tracks at (1,1), then
 * creates a train at the first station and gives it the second as a destination. Steps are chained
 * through three triggers: tile taps on the camera, tileUpdated on a target tile, and the station
 * Create button. Each handler drops its own subscription before adding the next. Activate
 * validates the map and can resume partway when some buildings already exist. Steps trim the
 * create menu to the one building wanted, and Deactivate restores all five buttons.
 */
using TMPro;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.tasks.task;
using meldenex.ui;
using meldenex.ui.overlays;

namespace meldenex.tasks.quests
{

	public class TrainTutorial : TaskBase
	{
		private const string TextString0 = "To transfer resources you will need a train network.";
		private const string TextString0Action = "Tap on the tile next to the Factory";

		private const string TextString1 = "Train Stations are used to create Trains and as waypoints for your trains.";
		private const string TextString1Action = "Tap to create your first Train Station";

		private const string TextString2 = "To create a route for your Train you will need another Train Station. Create a second Train Station next to the City.";
		private const string TextString2Action = "Tap on the tile next to the City";
		private const string TextString2BAction = "Tap to create your second Train Station";

		private const string TextString3 = "Tracks connect Train Stations! Let's connect our two new Train Stations. Don't worry about building over resources, you will have access to plenty!";
		private const string TextString3Action = "Tap on the tile between the Train Stations";
		private const string TextString3BAction = "Tap to build a Track";

		private const string TextString4 = "Our small train network is ready! Now let's create a shiny new Train to transfer Wood to the City.";
		private const string TextString4Action = "Tap on the Train Station next to the Factory";
		private const string TextString5 = "Fantastic! This Train Station will be the starting point of the Train's route.";
		private const string TextString5Action = "Tap to create your first Train";

		private const string TextString6 = "Your Train needs one or more destinations to get it going! Let's add the Train Station next to the City.";
		private const string TextString6Action = "Tap on the Train Station next to the City";

		private const string TextString7 = "Stellar! You now have a Train that will transfer Wood to the City.";

		private UITaskOverlays overlays;

		public TrainTutorial(TaskControl control) : base(control)
		{
			title = "The City is calling for help! Let's create a train system to send them some Wood.";
			type = TaskType.Tutorial;
			overlays = control.uiControl.taskOverlays;
		}

		public override void Activate()
		{

			// Any building other than a Factory on the start tile ends the task at once.
			if (GameControl.game.map.GetTile(2, 0).hasBuilding && GameControl.game.map.GetTile(2, 0).building.type != BuildingType.Factory) { Complete(); return; }
			// An empty start tile, or one whose crafting resource is not Wood, also ends it.
			// Together with the check above, this demands a Wood Factory.
			if (!GameControl.game.map.GetTile(2, 0).hasBuilding || GameControl.game.map.GetTile(2, 0).craftingResource.type != ResourceType.Wood) { Complete(); return; }
			// The tiles the tutorial builds on must be empty or already hold the right building: a
			// Station at (2,1) and (0,1), Tracks at (1,1). Anything else completes the task.
			if (GameControl.game.map.GetTile(2, 1).hasBuilding && GameControl.game.map.GetTile(2, 1).building.type != BuildingType.Station) { Complete(); return; }
			if (GameControl.game.map.GetTile(0, 1).hasBuilding && GameControl.game.map.GetTile(0, 1).building.type != BuildingType.Station) { Complete(); return; }
			if (GameControl.game.map.GetTile(1, 1).hasBuilding && GameControl.game.map.GetTile(1, 1).building.type != BuildingType.Tracks) { Complete(); return; }

			// Gives the metropolis of area (0,0) a Wood task with the value 100 and refreshes the
			// map. This runs before the branches below, so it also happens when all three
			// buildings exist and the task completes right away.
			GameControl.game.map.GetArea(0, 0).metropolis.SetTask(true, ResourceType.Wood, 100);
			GameControl.game.RefreshMap();


			// The starting point depends on which buildings exist. With no first station, the
			// tutorial starts from the beginning. With the first station but not the second, it
			// resumes at the second station. With both stations but no tracks, it resumes at the
			// tracks. With all three, it completes.
			if (!GameControl.game.map.GetTile(2, 1).hasBuilding)
			{
				GameControl.game.touchCamera.tileSelected += OnStep0;
				overlays.Tutorial.TrainTutorial_Start.SetActive(true);
				control.LogTaskStart("TrainTutorial");
			}
			else if (!GameControl.game.map.GetTile(0, 1).hasBuilding)
			{
				// Resuming skips OnStep0, so the overlay and the Skip listener that OnStep0
				// normally adds are set up here.
				overlays.Show(TaskOverlayType.Tutorial);
				overlays.Tutorial.Skip.onClick.AddListener(OnSkip);
				// The station at (2,1) already exists, so OnStep2 goes straight to asking for the
				// second station. Its tileUpdated removal has nothing to remove in this case.
				OnStep2();
			}
			else if (!GameControl.game.map.GetTile(1, 1).hasBuilding)
			{
				overlays.Show(TaskOverlayType.Tutorial);
				overlays.Tutorial.Skip.onClick.AddListener(OnSkip);
				// The station at (0,1) already exists, so OnStep4 moves straight on to the tracks
				// step.
				OnStep4();
			}
			else
			{
				Complete();
				return;
			}
		}

		/// <summary>
		/// Shows again every create button the steps hid, and unhooks every tile-selection and
		/// tile-update handler and the station Create listener, so skipping at any step leaves the
		/// normal build menu.
		/// </summary>
		public override void Deactivate()
		{
			overlays.Show(TaskOverlayType.None);
			overlays.Tutorial.MapBlock.gameObject.SetActive(false);
			overlays.Tutorial.TapClick.gameObject.SetActive(false);
			overlays.Tutorial.TapClick.onClick.RemoveAllListeners();
			overlays.Tutorial.TrainTutorial_Start.SetActive(false);
			overlays.Tutorial.TrainTutorial_Station1TileSelect.SetActive(false);
			overlays.Tutorial.TrainTutorial_Station2TileSelect.SetActive(false);
			overlays.Tutorial.TrainTutorial_CreateStation.SetActive(false);
			overlays.Tutorial.TrainTutorial_TracksTileSelect.SetActive(false);
			overlays.Tutorial.TrainTutorial_Tracks.SetActive(false);
			overlays.Tutorial.TrainTutorial_CreateTrain.SetActive(false);
			control.uiControl.controls.create.Extractor.gameObject.SetActive(true);
			control.uiControl.controls.create.Factory.gameObject.SetActive(true);
			control.uiControl.controls.create.Track.gameObject.SetActive(true);
			control.uiControl.controls.create.Station.gameObject.SetActive(true);
			control.uiControl.controls.create.Access.gameObject.SetActive(true);
			// The train selection frame OnStep8 hid comes back while the train panel still waits
			// for a station.
			if (GameControl.game.uiGame.controls.train.cancelSelectPanel.gameObject.activeSelf)
			{
				GameControl.game.uiGame.controls.train.SelectFrame.gameObject.SetActive(true);
			}

			GameControl.game.touchCamera.tileSelected -= OnStep0;
			// Removing handlers that were never added has no effect, so this full list works
			// whichever step the task ends at.
			GameControl.game.touchCamera.tileSelected -= OnStep1;
			GameControl.game.touchCamera.tileSelected -= OnStep3;
			GameControl.game.touchCamera.tileSelected -= OnStep5;
			GameControl.game.touchCamera.tileSelected -= OnStep7;
			GameControl.game.touchCamera.tileSelected -= OnStep9;
			GameControl.game.map.GetTile(2, 1).tileUpdated -= OnStep2;
			GameControl.game.map.GetTile(0, 1).tileUpdated -= OnStep4;
			GameControl.game.map.GetTile(1, 1).tileUpdated -= OnStep6;
			control.uiControl.controls.station.Create.onClick.RemoveListener(OnStep8);

			overlays.Tutorial.Skip.onClick.RemoveAllListeners();
		}

		private void OnSkip()
		{
			Complete();
		}

		private void OnStep0(Tile tile)
		{
			//intro
			if (tile.coords.row != 2 || tile.coords.col != 0)
			{
				return;
			}

			// Unsubscribed first, so further taps on the Factory tile do not reopen the intro.
			GameControl.game.touchCamera.tileSelected -= OnStep0;

			overlays.Show(TaskOverlayType.Tutorial);
			overlays.Tutorial.TrainTutorial_Start.SetActive(false);
			overlays.Tutorial.TrainTutorial_Station1TileSelect.SetActive(true);

			overlays.Tutorial.Skip.gameObject.SetActive(true);
			overlays.Tutorial.Skip.onClick.AddListener(OnSkip);
			overlays.Tutorial.SetTutorial(TextString0, TextString0Action);

			// Next trigger is a tap on (2,1), the tile beside the Factory. OnStep1 ignores every
			// other tile.
			GameControl.game.touchCamera.tileSelected += OnStep1;
		}

		private void OnStep1(Tile tile)
		{
			//show build options
			if (tile.coords.row != 2 || tile.coords.col != 1)
			{
				return;
			}

			GameControl.game.touchCamera.tileSelected -= OnStep1;

			overlays.Tutorial.MapBlock.gameObject.SetActive(true);

			overlays.Tutorial.TrainTutorial_Station1TileSelect.SetActive(false);
			overlays.Tutorial.TrainTutorial_CreateStation.SetActive(true);

			// Only the Station button stays in the create menu, so nothing else can be built from
			// this step.
			control.uiControl.controls.create.Extractor.gameObject.SetActive(false);
			control.uiControl.controls.create.Factory.gameObject.SetActive(false);
			control.uiControl.controls.create.Track.gameObject.SetActive(false);
			control.uiControl.controls.create.Station.gameObject.SetActive(true);
			control.uiControl.controls.create.Access.gameObject.SetActive(false);

			GameControl.game.touchCamera.MoveCameraTo(new Vector3(1, 1));

			// This step advances when the tile itself changes, not on a button press, so it
			// follows the actual placement of the station.
			GameControl.game.map.GetTile(2, 1).tileUpdated += OnStep2;
			overlays.Tutorial.SetTutorial(TextString1, TextString1Action);
		}

		private void OnStep2()
		{
			//step over once created
			if (GameControl.game.map.GetTile(2, 1).hasBuilding)
			{
				// Reached only once (2,1) holds a building. Until then each tileUpdated call does
				// nothing and leaves the subscription in place.
				GameControl.game.map.GetTile(2, 1).tileUpdated -= OnStep2;

				overlays.Tutorial.TrainTutorial_CreateStation.SetActive(false);
				overlays.Tutorial.TrainTutorial_Station2TileSelect.SetActive(true);
				overlays.Tutorial.SetTutorial(TextString2, TextString2Action);
				// MapBlock is off while the player must pick a map tile. The next tile-selected
				// step turns it back on once the build menu is in use.
				overlays.Tutorial.MapBlock.gameObject.SetActive(false);
				GameControl.game.touchCamera.tileSelected += OnStep3;

			}
		}

		private void OnStep3(Tile tile)
		{
			//create station 2 step
			if (tile.coords.row != 0 || tile.coords.col != 1)
			{
				return;
			}
			GameControl.game.touchCamera.tileSelected -= OnStep3;

			overlays.Tutorial.MapBlock.gameObject.SetActive(true);

			overlays.Tutorial.TrainTutorial_Station2TileSelect.SetActive(false);
			overlays.Tutorial.TrainTutorial_CreateStation.SetActive(true);

			// Only Extractor and Access are hidden here. The other create buttons keep whatever
			// state the earlier steps left.
			control.uiControl.controls.create.Extractor.gameObject.SetActive(false);
			control.uiControl.controls.create.Access.gameObject.SetActive(false);

			overlays.Tutorial.SetTutorial(TextString2, TextString2BAction);
			GameControl.game.map.GetTile(0, 1).tileUpdated += OnStep4;
		}

		private void OnStep4()
		{
			if (GameControl.game.map.GetTile(0, 1).hasBuilding)
			{
				overlays.Tutorial.TrainTutorial_CreateStation.SetActive(false);
				overlays.Tutorial.TrainTutorial_TracksTileSelect.SetActive(true);
				overlays.Tutorial.MapBlock.gameObject.SetActive(false);
				// Unhooked once the second station exists, so later updates of (0,1) do not rerun
				// this step.
				GameControl.game.map.GetTile(0, 1).tileUpdated -= OnStep4;
				overlays.Tutorial.SetTutorial(TextString3, TextString3Action);
				GameControl.game.touchCamera.tileSelected += OnStep5;
			}
		}

		private void OnStep5(Tile tile)
		{
			//build tracks
			if (tile.coords.row != 1 || tile.coords.col != 1)
			{
				return;
			}
			GameControl.game.touchCamera.tileSelected -= OnStep5;

			overlays.Tutorial.MapBlock.gameObject.SetActive(true);
			overlays.Tutorial.TrainTutorial_TracksTileSelect.SetActive(false);
			overlays.Tutorial.TrainTutorial_Tracks.SetActive(true);

			// Track is shown and Station hidden, so the menu on this tile offers tracks. Extractor
			// and Access are hidden again, which matters when Activate resumed at OnStep4 and
			// OnStep1 never ran.
			control.uiControl.controls.create.Extractor.gameObject.SetActive(false);
			control.uiControl.controls.create.Access.gameObject.SetActive(false);
			control.uiControl.controls.create.Track.gameObject.SetActive(true);
			control.uiControl.controls.create.Station.gameObject.SetActive(false);

			overlays.Tutorial.SetTutorial(TextString3, TextString3BAction);
			// As with the stations, the step completes on the tile's update, once the track
			// actually exists.
			GameControl.game.map.GetTile(1, 1).tileUpdated += OnStep6;


		}

		private void OnStep6()
		{
			//track built go to train
			if (GameControl.game.map.GetTile(1, 1).hasBuilding)
			{
				overlays.Tutorial.TrainTutorial_Tracks.SetActive(false);
				overlays.Tutorial.TrainTutorial_Station1TileSelect.SetActive(true);
				overlays.Tutorial.MapBlock.gameObject.SetActive(false);
				GameControl.game.map.GetTile(1, 1).tileUpdated -= OnStep6;
				overlays.Tutorial.SetTutorial(TextString4, TextString4Action);
				// The player now taps the first station again. This time the tap leads to train
				// creation instead of building.
				GameControl.game.touchCamera.tileSelected += OnStep7;
			}
		}

		private void OnStep7(Tile tile)
		{
			//create train
			if (tile.coords.row != 2 || tile.coords.col != 1)
			{
				return;
			}
			GameControl.game.touchCamera.tileSelected -= OnStep7;
			overlays.Tutorial.MapBlock.gameObject.SetActive(true);

			// Extractor is hidden again before the station's own panel is used. The next step is
			// driven by that panel's Create button.
			control.uiControl.controls.create.Extractor.gameObject.SetActive(false);
			overlays.Tutorial.TrainTutorial_Station1TileSelect.SetActive(false);
			overlays.Tutorial.TrainTutorial_CreateTrain.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString5, TextString5Action);

			// OnStep8 runs when Create is pressed and removes this listener as its first action.
			control.uiControl.controls.station.Create.onClick.AddListener(OnStep8);
		}

		private void OnStep8()
		{
			//add station 2 to train
			control.uiControl.controls.station.Create.onClick.RemoveListener(OnStep8);

			overlays.Tutorial.MapBlock.gameObject.SetActive(false);
			overlays.Tutorial.TrainTutorial_CreateTrain.SetActive(false);
			overlays.Tutorial.TrainTutorial_Station2TileSelect.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString6, TextString6Action);
			// Moves the camera to the second station, passing snap: false unlike the call in
			// OnStep1, so the player can tap it as the train's destination.
			GameControl.game.touchCamera.MoveCameraTo(new Vector3(0, 1), snap: false);
			// The train panel's SelectFrame stays hidden while the tutorial highlight points at
			// the destination.
			GameControl.game.uiGame.controls.train.SelectFrame.gameObject.SetActive(false);

			GameControl.game.touchCamera.tileSelected += OnStep9;
		}

		private void OnStep9(Tile tile)
		{
			//check add station 2 is correct
			if (tile.coords.row != 0 || tile.coords.col != 1)
			{
				return;
			}
			GameControl.game.touchCamera.tileSelected -= OnStep9;
			//if it is, show super easy button to dismiss
			overlays.Tutorial.TrainTutorial_Station2TileSelect.SetActive(false);
			// The listener is attached before TapClick is shown, so the first tap on it already
			// reaches OnStep10.
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep10);
			overlays.Tutorial.TapClick.gameObject.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString7);


			// Clears the current selection after the destination tap and brings back the
			// SelectFrame hidden in OnStep8.
			GameControl.game.SelectNone();
			GameControl.game.uiGame.controls.train.SelectFrame.gameObject.SetActive(true);
		}

		private void OnStep10()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep10);

			// TapClick is hidden again before Complete, so the blocking tap area does not outlive
			// the tutorial.
			overlays.Tutorial.TapClick.gameObject.SetActive(false);

			Complete();
		}
	}
}
