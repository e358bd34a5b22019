/*
 * Runs a scripted first-play tutorial that walks the player through building an extractor and then
 * a wood factory. Activate hides most of the UI, limits which tiles and build buttons are
 * available, and takes the Metropolis off its tile for the duration. Each OnStepN handler
 * unsubscribes itself and subscribes the next one, either to an overlay tap, a tile selection or a
 * tile update, so progress lives in whichever handler is attached. Finishing and skipping both go
 * through OnSkip, which calls Deactivate to undo Activate and unhook every handler, then ends the
 * tutorial on the StoryMode provider.
 */
using DG.Tweening;
using UnityEngine;
using meldenex.control;
using meldenex.data.location;
using meldenex.industry;
using meldenex.tasks.task;
using meldenex.ui;
using meldenex.ui.overlays;
using meldenex.utils;

namespace meldenex.tasks.quests
{
	public class Tutorial : TaskBase
	{
		// ALL TEXTS
		const string TextString1 = "Hello, boss! I'm Buddy Bigwig, at your service. Welcome to Rocket Valley, the valley of the space age!";
		const string TextString2 = "I'm here to help you start your rocket business, achieve fantabulous profits and send people to colonize space in your own, amazing ROCKETS!";
		const string TextString2Action = "Let's get started by tapping on this tile!";

		const string TextString3 = "First thing on our list is to build an Extractor! The tile you selected shows which raw material will be extracted, in this case Raw Wood.";
		const string TextString3Action = "Tap to build your first Extractor!";

		const string TextString4 = "You are now extracting Raw Wood. By building Extractors, you are able to gather raw materials, which are the basis for making top - notch Rockets!";


		const string TextString5 = "By default extracted materials are stored and can be sold or transfered. Let's create a Factory now!";
		const string TextString5Action = "Tap on the tile next to the Extractor!";

		const string TextString6 = "Factories transform resources into new material. Let's create a Factory to process the Raw Wood!";
		const string TextString6Action = "Tap on Factory!";

		const string TextString6B = "Select the Wood Factory to process the Raw Wood. Later more factories will become available.";
		const string TextString6BAction = "Tap on Wood Factory!";


		const string TextString7 = "The Wood Factory automatically takes Raw Wood from the neighboring extractor and produces Wood.";

		const string TextString8 = "That's the basics! Extractors gather Raw Materials and Factories create components!";

		const string TextString9 = "You can tap on Manual for more info and always consult the Tech Tree for what to build next!";

		UITaskOverlays overlays;
		/// <summary>
		/// Never used; progress is carried by which handler is
		/// currently subscribed.
		/// </summary>
		int _step = 0;
		/// <summary>
		/// Holds the building taken off tile (0, 0) in Activate; Deactivate puts it back only when
		/// this is set.
		/// </summary>
		Metropolis _metropolis;

		public Tutorial(TaskControl control) : base(control)
		{
			title = "Tutorial";
			type = data.TaskType.Tutorial;
			AddGoal("Build Basics");
			// The overlays reference is read once here, so the UI must already exist when the task
			// is constructed.
			overlays = control.uiControl.taskOverlays;
		}


		public override void Activate()
		{
			SoundManager.StopMusic();


			// open overlay
			overlays.Show(meldenex.ui.TaskOverlayType.Tutorial);
			control.uiControl.resume.gameObject.SetActive(false);
			control.uiControl.dailyReward.gameObject.SetActive(false);

			GameControl.game.SetBuyAmount(1);

			control.uiControl.SideBar.SetActive(false);
			control.uiControl.TasksControl.SetActive(false);
			GameControl.game.touchCamera.MoveCameraTo(new Vector3(-2.22f, 3.84f), true);

			overlays.Tutorial.Skip.gameObject.SetActive(true);
			overlays.Tutorial.Skip.onClick.AddListener(OnSkip);

			control.LogTaskStart("Tutorial");

			control.uiControl.starterPack.gameObject.SetActive(false);

			// Only the Extractor create button stays visible; each later step toggles these four
			// buttons to allow just the building it asks for.
			control.uiControl.controls.create.Factory.gameObject.SetActive(false);
			control.uiControl.controls.create.Track.gameObject.SetActive(false);
			control.uiControl.controls.create.Station.gameObject.SetActive(false);

			// Setup hidden tiles
			Tile tile = GameControl.game.map.GetTile(2, -1);
			Tile t;

			// Removes access from every tile in the area of the extractor tile; the branch below
			// restores access on the extractor tile only when it is still empty.
			for (var i = tile.area.tiles.Count - 1; i >= 0; i--)
			{
				t = tile.area.tiles[i];
				t.hasAccess = false;
				t.OnTileUpdate();
			}

			// setup extractor Raw Wood
			if (!tile.hasBuilding)
			{
				// Fresh start: the tile is made accessible and set to produce Raw Wood, and the
				// intro text then waits for a tap that runs OnStep1.
				tile.hasAccess = true;
				tile.friendlinessLevel = 0;
				GameControl.game.map.mapValues.SetBaseResource(tile, data.ResourceType.RawWood);
				tile.OnTileUpdate();

				// show 
				overlays.Tutorial.SetTutorial(TextString1);
				overlays.Tutorial.TapClick.onClick.AddListener(OnStep1);
				overlays.Tutorial.TapClick.gameObject.SetActive(true);
				GameControl.game.touchCamera.MoveCameraTo(new Vector3(-1, 2));
			}
			// from save so highlight factory
			else if (!GameControl.game.map.GetTile(2, 0).hasBuilding)
			{
				// Point to factory option
				OnStep4();
				GameControl.game.touchCamera.MoveCameraTo(new Vector3(0, 2));
			}
			else
			{
				// Both tiles already have buildings, so the tutorial ends at once. Returning here
				// leaves the Metropolis in place, because _metropolis is still unset when
				// Deactivate runs.
				OnSkip();
				return;
			}

			// Empties tile (0, 0) and raises its friendlinessLevel to 10 for the tutorial's
			// duration; the building object is kept in _metropolis.
			tile = GameControl.game.map.GetTile(0, 0);
			_metropolis = tile.building as Metropolis;
			tile.building = null;
			tile.hasBuilding = false;
			tile.friendlinessLevel = 10;

			var hexTile = GameControl.game.hexMap.GetHexTile(tile);
			if (hexTile != null)
			{
				// The hex visuals are rebuilt one second later through DOTween, reading the tile
				// state set just above.
				DOVirtual.DelayedCall(1f, () =>
				{
					hexTile.Setup(tile);
				});
			}
		}

		public override void Deactivate()
		{
			// Skip can be pressed at any step, so this resets every overlay, button and handler
			// that any step may have set. Removing a handler that is not attached leaves the event
			// as it was.
			overlays.Tutorial.TapClick.gameObject.SetActive(false);
			overlays.Tutorial.TapClick.onClick.RemoveAllListeners();

			control.uiControl.SideBar.SetActive(true);

			control.uiControl.controls.create.Extractor.gameObject.SetActive(true);
			control.uiControl.controls.create.Factory.gameObject.SetActive(true);
			control.uiControl.controls.create.Track.gameObject.SetActive(true);
			control.uiControl.controls.create.Station.gameObject.SetActive(true);

			control.uiControl.starterPack.gameObject.SetActive(true);

			overlays.Show(meldenex.ui.TaskOverlayType.None);

			GameControl.game.map.GetTile(2, -1).hasAccess = true;
			GameControl.game.map.GetTile(2, -1).friendlinessLevel = 0;
			GameControl.game.map.GetTile(2, -1).OnTileUpdate();

			overlays.Tutorial.Skip.onClick.RemoveAllListeners();

			// Puts the Metropolis back with friendlinessLevel 0 and, as in Activate, refreshes the
			// hex visuals a second later.
			if(_metropolis != null)
			{
				Tile tile = GameControl.game.map.GetTile(0, 0);
				tile.building = _metropolis;
				tile.hasBuilding = true;
				tile.friendlinessLevel = 0;

				var hexTile = GameControl.game.hexMap.GetHexTile(tile);
				if (hexTile != null)
				{
					DOVirtual.DelayedCall(1f, () =>
					{
						hexTile.Setup(tile);
					});
				}
			}

			overlays.Tutorial.MapBlock.gameObject.SetActive(false);

			overlays.Tutorial.Tutorial_SelectTileExtractor.SetActive(false);
			overlays.Tutorial.Tutorial_SelectExtractor.SetActive(false);
			overlays.Tutorial.Tutorial_SelectTileFactory.SetActive(false);
			overlays.Tutorial.Tutorial_SelectFactory.SetActive(false);
			overlays.Tutorial.Tutorial_SelectFactoryType.SetActive(false);
			// Shows again the Close button that OnStep5 hides.
			GameControl.game.uiGame.createBuilding.Close.gameObject.SetActive(true);
			overlays.Tutorial.Tutorial_Help.SetActive(false);

			GameControl.game.touchCamera.tileSelected -= OnStep2;
			GameControl.game.touchCamera.tileSelected -= OnStep5;
			GameControl.game.uiGame.controls.create.Factory.onClick.RemoveListener(OnStep5b);

			// The tileUpdated handlers were attached to whatever currentTile was at OnStep2 or
			// OnStep5b, and are removed here from the current one.
			if (GameControl.game.currentTile != null)
			{
				GameControl.game.currentTile.tileUpdated -= OnStep3;
				GameControl.game.currentTile.tileUpdated -= OnStep6;
			}

		}

		/// <summary>
		/// Does nothing unless the provider is StoryMode; in that case the tutorial stays active.
		/// </summary>
		void OnSkip()
		{
			if(control.tasksProvider is meldenex.tasks.mode.StoryMode)
			{
				Deactivate();
				(control.tasksProvider as meldenex.tasks.mode.StoryMode).EndTutorial(true);
			}
		}

		/// <summary>
		/// Moves on from the intro text and waits for the player to select the extractor tile.
		/// </summary>
		void OnStep1()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep1);
			overlays.Tutorial.TapClick.gameObject.SetActive(false);

			overlays.Tutorial.Tutorial_SelectTileExtractor.SetActive(true);

			overlays.Tutorial.SetTutorial(TextString2, TextString2Action);
			GameControl.game.touchCamera.tileSelected += OnStep2;
		}

		void OnStep2(Tile tile)
		{
			// Ignores any tile other than row 2, column -1 and stays subscribed until that tile is
			// picked.
			if (tile.coords.row != 2 || tile.coords.col != -1)
				return;

			// MapBlock is shown from here until OnStep3 sees a building on the selected tile.
			overlays.Tutorial.MapBlock.gameObject.SetActive(true);
			GameControl.game.touchCamera.tileSelected -= OnStep2;

			overlays.Tutorial.SetTutorial(TextString3, TextString3Action);

			overlays.Tutorial.Tutorial_SelectTileExtractor.SetActive(false);
			control.uiControl.controls.create.Extractor.gameObject.SetActive(true);
			control.uiControl.controls.create.Factory.gameObject.SetActive(false);
			control.uiControl.controls.create.Track.gameObject.SetActive(false);
			control.uiControl.controls.create.Station.gameObject.SetActive(false);
			GameControl.game.currentTile.tileUpdated += OnStep3;

			overlays.Tutorial.Tutorial_SelectExtractor.SetActive(true);
		}

		void OnStep3()
		{
			// A tile update without a building leaves this handler attached, so the step advances
			// only once the extractor exists.
			if (GameControl.game.currentTile.hasBuilding)
			{
				GameControl.game.currentTile.tileUpdated -= OnStep3;

				overlays.Tutorial.MapBlock.gameObject.SetActive(false);

				overlays.Tutorial.TapClick.gameObject.SetActive(true);

				overlays.Tutorial.TapClick.onClick.AddListener(OnStep4);
				overlays.Tutorial.SetTutorial(TextString4);

				overlays.Tutorial.Tutorial_SelectExtractor.SetActive(false);
			}
		}

		/// <summary>
		/// Activate also calls this directly when a save already has the extractor, so it must not
		/// depend on OnStep1 to OnStep3 having run.
		/// </summary>
		void OnStep4()
		{
			overlays.Tutorial.TapClick.gameObject.SetActive(false);

			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep4);
			overlays.Tutorial.SetTutorial(TextString5, TextString5Action);

			overlays.Tutorial.Tutorial_SelectTileFactory.SetActive(true);

			control.uiControl.controls.create.Extractor.gameObject.SetActive(false);
			control.uiControl.controls.create.Factory.gameObject.SetActive(true);
			control.uiControl.controls.create.Track.gameObject.SetActive(false);
			control.uiControl.controls.create.Station.gameObject.SetActive(false);

			GameControl.game.touchCamera.MoveCameraTo(new Vector3(0, 2));

			GameControl.game.touchCamera.tileSelected += OnStep5;
		}

		void OnStep5(Tile tile)
		{
			// Same filter as in OnStep2, here for the factory tile at row 2, column 0.
			if (tile.coords.row != 2 || tile.coords.col != 0)
				return;

			overlays.Tutorial.MapBlock.gameObject.SetActive(true);

			overlays.Tutorial.Tutorial_SelectTileFactory.SetActive(false);
			GameControl.game.touchCamera.tileSelected -= OnStep5;

			// Hides the build panel's Close button until the Factory button is tapped; OnStep5b,
			// OnStep6 and Deactivate show it again.
			GameControl.game.uiGame.createBuilding.Close.gameObject.SetActive(false);
			GameControl.game.uiGame.controls.create.Factory.onClick.AddListener(OnStep5b);
			overlays.Tutorial.Tutorial_SelectFactory.SetActive(true);

			overlays.Tutorial.SetTutorial(TextString6, TextString6Action);
		}

		void OnStep5b()
		{
			overlays.Tutorial.Tutorial_SelectFactory.SetActive(false);
			overlays.Tutorial.Tutorial_SelectFactoryType.SetActive(true);
			GameControl.game.uiGame.createBuilding.Close.gameObject.SetActive(true);
			// Removed here so that later taps on the Factory button in normal play do not run this
			// step again.
			GameControl.game.uiGame.controls.create.Factory.onClick.RemoveListener(OnStep5b);

			overlays.Tutorial.SetTutorial(TextString6B, TextString6BAction);

			GameControl.game.currentTile.tileUpdated += OnStep6;
		}

		void OnStep6()
		{
			// tileUpdated can fire for changes other than a new building; wait until the factory
			// actually exists, as OnStep3 does.
			if (!GameControl.game.currentTile.hasBuilding)
				return;

			overlays.Tutorial.MapBlock.gameObject.SetActive(false);

			// All four create buttons come back from this point, as the building steps are done.
			control.uiControl.controls.create.Extractor.gameObject.SetActive(true);
			control.uiControl.controls.create.Factory.gameObject.SetActive(true);
			control.uiControl.controls.create.Track.gameObject.SetActive(true);
			control.uiControl.controls.create.Station.gameObject.SetActive(true);

			GameControl.game.uiGame.createBuilding.Close.gameObject.SetActive(true);

			GameControl.game.currentTile.tileUpdated -= OnStep6;
			overlays.Tutorial.Tutorial_SelectFactoryType.SetActive(false);

			overlays.Tutorial.TapClick.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep7);

			overlays.Tutorial.SetTutorial(TextString7);
		}

		void OnStep7()
		{
			// TapClick stays visible through OnStep7 and OnStep8; only its listener changes.
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep7);

			overlays.Tutorial.SetTutorial(TextString8);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep8);
		}

		void OnStep8()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep8);

			overlays.Tutorial.SetTutorial(TextString9);

			overlays.Tutorial.Tutorial_Help.SetActive(true);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep9);
		}

		/// <summary>
		/// The last step; it ends through OnSkip, the same path the Skip button takes.
		/// </summary>
		void OnStep9()
		{
			overlays.Tutorial.TapClick.gameObject.SetActive(false);

			overlays.Tutorial.Tutorial_Help.SetActive(false);
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep9);

			OnSkip();
		}
	}
}
