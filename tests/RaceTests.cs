/*
 * Tests race selection, level loading, the pre-race countdown, race controls, lap timing and the
 * pause menu by building only the scene objects each feature needs and driving them with the
 * GameTest helpers. Every test calls Boot first, which sets the shared heard and sounds fields and
 * loads profile one. Builders such as RaceGUIRoot, PreRace, Countdown and RaceScreen then attach
 * components under a GUI root. The test advances frames or seconds, sends messages, and checks
 * labels, alphas, menu states and the messages collected in heard. Cross and Lap simulate the car
 * passing the start line, which is what the timing tests count on.
 */
using System;
using System.Collections.Generic;
using BrakeToWinModel;
using CaltaNex;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	/// <summary>Jobs 10, 11, 12, 13, 14 and 17: race selection, loading, pre-race, controls, timing, pause.</summary>
	public class RaceTests : GameTest
	{
		/// <summary>
		/// Messages recorded by Listen during Boot; tests read them with Sent, which is filtered by
		/// message name.
		/// </summary>
		List<Message> heard;
		/// <summary>
		/// Audio sources from the sound container made in Boot; the quit test uses the one at index
		/// 1 as the engine.
		/// </summary>
		AudioSource[] sounds;

		/// <summary>The kept objects of the first scene (context and sound), then profile one loaded.</summary>
		void Boot()
		{
			// Registers the three desert levels and the menu scene as loadable.
			// ALevelThatCannotBeStreamedThrows removes one of them to make GotoGameState throw.
			foreach (string level in new[] { "Desert_01", "Desert_02", "Desert_03", Common.MENU_SCENE_NAME })
				Application.levelsInBuild.Add(level);
			// Done in order: the launcher and sound container first, then the profile, and the
			// listener last, so heard only holds messages sent after the boot steps.
			MakeLauncher();
			sounds = MakeSoundContainer();
			LoadProfile();
			heard = Listen();
		}

		/// <summary>A loading screen; kept when it stands for the one the next scene brings.</summary>
		static UIPanel LoadingScreen(out UILabel hint, bool nextScene = false)
		{
			GameObject go = Inactive("Loading");
			UIPanel panel = go.AddComponent<UIPanel>();
			// The chained assignment hands the same label to both the caller's hint and the
			// controller, so tests can compare the shown tip directly.
			go.AddComponent<LoadingController>().hintLabel = hint = Part<UILabel>("Hint", go.transform);
			// Kept across the next scene load, so a screen made just after a load is triggered
			// acts as the screen that scene brings; its alpha is checked after the load.
			if (nextScene) UnityEngine.Object.DontDestroyOnLoad(go);
			// Activated only after its parts are set, so the controller already has its hint label
			// when it wakes.
			go.SetActive(true);
			return panel;
		}

		/// <summary>The race card prefab with the widgets RaceGUIItem holds.</summary>
		static GameObject RaceCard()
		{
			// Each widget is a named child, so the item's fields point at real children that the
			// cloned cards carry too.
			GameObject card = Make("Race Card");
			card.AddComponent<UIPanel>();
			RaceGUIItem item = card.AddComponent<RaceGUIItem>();
			Transform t = card.transform;
			item.raceName = Part<UILabel>("Name", t);
			item.trackImage = Part<UISprite>("Track", t);
			item.NameBackground = Part<UISprite>("Name Background", t);
			item.background = Part<UISprite>("Background", t);
			item.playRaceButton = Part<UIButton>("Play", t);
			item.unlockMessage = Part<UILabel>("Unlock Message", t);
			item.unlockIcon = Part<UISprite>("Unlock Icon", t);
			item.bestRaceLabel = Part<UILabel>("Best Race", t);
			item.bestRaceResult = Part<UILabel>("Best Race Result", t);
			item.bestLapLabel = Part<UILabel>("Best Lap", t);
			item.bestLapResult = Part<UILabel>("Best Lap Result", t);
			item.opponentImage = Part<UISprite>("Opponent", t);
			// Registered by name so the select screen can load the card as a prefab; RaceSelect
			// also hands it over directly through raceGUIPrefab.
			Resources.Register("Race Card", card);
			return card;
		}

		/// <summary>
		/// Builds the race select panel inactive, wires its grid, spring panel, centering and card
		/// prefab, then activates it.
		/// </summary>
		static RaceSelectGUI RaceSelect()
		{
			GameObject go = Inactive("Race Select");
			go.AddComponent<UIPanel>();
			RaceSelectGUI select = go.AddComponent<RaceSelectGUI>();
			select.grid = Part<UIGrid>("Grid", go.transform);
			select.springPanel = go.AddComponent<SpringPanel>();
			select.centerOnChild = go.AddComponent<UICenterOnChild>();
			select.raceGUIPrefab = RaceCard();
			go.SetActive(true);
			return select;
		}

		/// <summary>The race scene's GUI root with its race controls, as GameGUIController finds them.</summary>
		static GameObject RaceGUIRoot()
		{
			GameObject gui = Inactive("GUI");
			gui.AddComponent<RaceControls>();
			gui.AddComponent<GameGUIController>();
			// Tagged Player so later code can find it with FindWithTag, as the reset test does.
			Make("Player").tag = "Player";
			return gui;
		}

		/// <summary>
		/// The countdown needs its own AudioSource, panel and number sprite; the sprite name is
		/// what the pre-race test checks.
		/// </summary>
		static CountdownGUI Countdown(Transform gui)
		{
			GameObject go = Make("Countdown", gui);
			go.AddComponent<AudioSource>();
			CountdownGUI countdown = go.AddComponent<CountdownGUI>();
			countdown.panel = go.AddComponent<UIPanel>();
			countdown.numberSprite = Part<UISprite>("Number", go.transform);
			return countdown;
		}

		/// <summary>
		/// The children not stored in fields are still built, because tests find them by path, as
		/// in "Opponent/Name/Label" and "Race Button".
		/// </summary>
		static PreRaceController PreRace(Transform gui)
		{
			GameObject go = Make("Pre Race", gui);
			PreRaceController pre = go.AddComponent<PreRaceController>();
			pre.panel = go.AddComponent<UIPanel>();
			Part<UISprite>("VS", go.transform);
			Part<UILabel>("Label", Make("Name", Part<UISprite>("Opponent", go.transform).transform).transform);
			pre.bestRaceLabel = Part<UILabel>("Label", Part<UISprite>("Best Race", go.transform).transform);
			Part<UISprite>("Race Button", go.transform);
			return pre;
		}

		static RaceGUI RaceScreen(Transform gui)
		{
			// Path and Ghosts are root objects, not children of the GUI root; Ghosts gets the
			// ghostManager tag.
			Make("Path").AddComponent<RabbitBehaviour>();
			Make("Ghosts").AddComponent<GhostManager>().tag = "ghostManager";
			GameObject go = Make("Race", gui);
			RaceGUI race = go.AddComponent<RaceGUI>();
			race.racingPanel = go.AddComponent<UIPanel>();
			race.boostBarAmountBG = Part<UISprite>("Boost Bar", go.transform);
			race.brakeButton = Part<UIButton>("Brake", go.transform);
			race.boostButton = Part<UIButton>("Boost", go.transform);
			// The collider is added so the skid test can check that the boost button's collider is
			// enabled.
			race.boostButton.gameObject.AddComponent<BoxCollider>();
			race.boostButton.gameObject.AddComponent<UISprite>();
			race.speedLabel = Part<UILabel>("Speed", go.transform);
			race.speedometer = Part<UISprite>("Speedometer", go.transform);
			race.raceTimeLabel = Part<UILabel>("Race Time", go.transform);
			race.lapTimeLabel1 = Part<UILabel>("Lap 1", go.transform);
			race.lapTimeLabel2 = Part<UILabel>("Lap 2", go.transform);
			race.lapTimeLabel3 = Part<UILabel>("Lap 3", go.transform);
			race.lapTimeLabelText1 = Part<UILabel>("Lap 1 Text", go.transform);
			race.lapTimeLabelText2 = Part<UILabel>("Lap 2 Text", go.transform);
			race.lapTimeLabelText3 = Part<UILabel>("Lap 3 Text", go.transform);
			race.playerSlider = Part<UISlider>("Player", go.transform);
			race.opponentSlider = Part<UISlider>("Opponent", go.transform);
			race.placementLabel = Part<UILabel>("Placement", go.transform);
			race.placementSprite = Part<UISprite>("Placement Sprite", go.transform);
			return race;
		}

		/// <summary>The start line the car's "MainBodyCollider" drives through.</summary>
		static Checkpoint StartLine()
		{
			// Tagged startline and marked as the starting checkpoint, so crossings count as lap
			// ends.
			GameObject go = Make("Start Line");
			go.tag = "startline";
			Checkpoint line = go.AddComponent<Checkpoint>();
			line.startingCheckpoint = true;
			return line;
		}

		static void Cross(Checkpoint line)
		{
			// Only a collider on an object named MainBodyCollider is passed; the start-line test
			// shows that a collider named Wheel sends no LAP_END.
			line.SendMessage("OnTriggerEnter", Make("MainBodyCollider").AddComponent<BoxCollider>());
		}

		// ---- Job 10 ----

		[Fact]
		public void RaceSelectListsTheCupsRacesAndPlayingOneSelectsAndLoadsIt()
		{
			// The first race gets best times and the second race is unlocked, so the three cards
			// show a timed race, an untimed but playable race, and a locked race.
			Boot();
			RaceDataModel first = Game.CurrentRace;
			first.bestRaceMS = 125.5f;
			first.bestLapMS = 40.25f;
			RaceDataModel second = RaceFactory.GetRaceDataModel(Game.CurrentCup.races[1]);
			second.isLocked = false;
			UILabel hint;
			UIPanel loading = LoadingScreen(out hint);
			RaceSelectGUI select = RaceSelect();
			Frames(2);

			// Entering race select twice with the main menu between still yields exactly three
			// cards, which checks that re-entering does not pile up duplicates.
			ChangeMenuState(GameSystem.GameMenuState.raceSelect);
			ChangeMenuState(GameSystem.GameMenuState.mainMenu);
			ChangeMenuState(GameSystem.GameMenuState.raceSelect);
			Frames(2);

			RaceGUIItem[] cards = select.grid.GetComponentsInChildren<RaceGUIItem>();
			Assert.Equal(3, cards.Length);
			Assert.Equal("Opponent 1", cards[0].raceName.text);
			// Times format as minutes, seconds and hundredths: 125.5 is 2 minutes, 5 seconds and
			// 50 hundredths, giving 02:05:50; 40.25 gives 00:40:25.
			Assert.Equal("02:05:50", cards[0].bestRaceResult.text);
			Assert.Equal("00:40:25", cards[0].bestLapResult.text);
			Assert.Equal("--:--:--", cards[1].bestRaceResult.text);
			Assert.True(cards[1].playRaceButton.isEnabled);
			Assert.False(cards[2].playRaceButton.isEnabled);
			Assert.Equal("track-high-haven-grey", cards[2].trackImage.spriteName);
			// RACES_COMPLETE must carry 100/3, about 33.333, checked to three decimals.
			Assert.Equal(100f / 3f, (float)Sent(heard, TopBarController.RACES_COMPLETE)[0], 3);

			// Playing card index 1 makes race 1 current and shows the loading screen at once with
			// a tip; the level itself loads one frame later.
			cards[1].PlayTrack();

			Assert.Equal(second.modelID, Game.CurrentRace.modelID);
			Assert.Equal(1, Game.GetCurrentRaceIndex());
			Assert.Equal(1f, loading.alpha);
			Assert.Contains(hint.text, Game.tips);
			Frames(1);
			Assert.Equal("Desert_02", Application.loadedLevelName);
			Assert.Equal(GameSystem.GameSystemState.gameState, Game.CurrentState);
		}

		/// <summary>NextRacePanel on the main menu shows the race before the first locked one.</summary>
		[Fact]
		public void NextRacePanelShowsTheLastUnlockedRace()
		{
			Boot();
			// With race 1 unlocked and race 2 locked, the panel is expected to show race 1, which
			// is Opponent 2 with a $400 prize.
			RaceFactory.GetRaceDataModel(Game.CurrentCup.races[1]).isLocked = false;
			GameObject go = Inactive("Next Race");
			NextRacePanel panel = go.AddComponent<NextRacePanel>();
			panel.opponentIconSprite = Part<UISprite>("Icon", go.transform);
			panel.cashPrizeLabel = Part<UILabel>("Cash", go.transform);
			panel.opponentNameLabel = Part<UILabel>("Name", go.transform);
			go.SetActive(true);

			ChangeMenuState(GameSystem.GameMenuState.mainMenu);

			Assert.Equal("Opponent 2", panel.opponentNameLabel.text);
			Assert.Equal("$400", panel.cashPrizeLabel.text);
			Assert.Equal("Opponent2", panel.opponentIconSprite.spriteName);
		}

		/// <summary>TrackSelectGUI with a track card as its scene holds it: shown on trackSelect, cards unlocked, a card plays.</summary>
		[Fact]
		public void TrackSelectShowsUnlocksAndPlaysItsTracks()
		{
			Boot();
			GameObject go = Inactive("Track Select");
			UIPanel panel = go.AddComponent<UIPanel>();
			TrackSelectGUI select = go.AddComponent<TrackSelectGUI>();
			select.grid = Part<UIGrid>("Grid", go.transform);
			select.springPanel = go.AddComponent<SpringPanel>();
			select.centerOnChild = go.AddComponent<UICenterOnChild>();
			Transform card = Make("Track Card", select.grid.transform).transform;
			TrackGUIItem item = card.gameObject.AddComponent<TrackGUIItem>();
			item.playTrackButton = Part<UIButton>("Play", card);
			// One label stands in for every text field the item writes, since this test checks
			// only the button and the lock icon.
			item.unlockMessage = item.bestRaceLabel = item.bestRaceResult = item.bestLapLabel = item.bestLapResult
				= item.challengeProgress = item.careerProgress = Part<UILabel>("Labels", card);
			item.unlockIcon = Part<UISprite>("Lock", card);
			go.SetActive(true);
			// The track starts locked and the panel stays at alpha 0 until trackSelect is entered.
			item.lockTrack();
			Frames(2);
			Assert.Equal(0f, panel.alpha);

			ChangeMenuState(GameSystem.GameMenuState.trackSelect);
			// TRACKS_UNLOCKED after trackSelect is expected to enable Play and fade the lock icon
			// to 0 within half a second.
			Send(Common.TRACKS_UNLOCKED, true);
			Seconds(0.5f);

			Assert.Equal(1f, panel.alpha);
			Near(Vector3.zero, select.grid.transform.localPosition);
			Assert.True(item.playTrackButton.isEnabled);
			Assert.Equal(0f, item.unlockIcon.alpha);
			item.PlayTrack();
			Assert.Equal(GameSystem.GameMenuState.loadingForward, Game.CurrentMenuState);
			// Index 1 because index 0 is the trackSelect change sent earlier in this test.
			Assert.Equal(GameSystem.GameMenuState.loadingForward, Sent(heard, Common.MENU_STATE_CHANGE)[1]);
		}

		// ---- Job 11 ----

		[Fact]
		public void LoadingStreamsTheRaceSetsTheStatesAndComesBackToTheMenu()
		{
			Boot();
			UILabel hint;
			LoadingScreen(out hint);
			Frames(1);
			// Picks the tip up front, so the screen built after the load must show that same
			// Game.currentTip.
			Game.GetRandomTip();
			ChangeMenuState(GameSystem.GameMenuState.loadingForward);
			// The arriving screen is made after loading starts, standing for the one in Desert_01;
			// the load lands on preRace within one frame.
			UIPanel arriving = LoadingScreen(out hint, true);
			Frames(1);

			Assert.Equal("Desert_01", Application.loadedLevelName);
			Assert.Equal(GameSystem.GameSystemState.gameState, Game.CurrentState);
			Assert.Equal(GameSystem.GameMenuState.preRace, Game.CurrentMenuState);
			Assert.Contains(GameSystem.GameMenuState.preRace, Sent(heard, Common.MENU_STATE_CHANGE));
			Assert.Equal(Game.currentTip, hint.text);
			// The screen stays fully shown at 0.9 seconds and is gone by 1.1 seconds.
			Seconds(0.9f);
			Assert.Equal(1f, arriving.alpha);
			Seconds(0.2f);
			Assert.Equal(0f, arriving.alpha);

			// Going backward returns to the menu scene and mainMenu, and the profile file is
			// expected to exist afterwards.
			ChangeMenuState(GameSystem.GameMenuState.loadingBackward);
			arriving = LoadingScreen(out hint, true);
			Frames(1);

			Assert.Equal(Common.MENU_SCENE_NAME, Application.loadedLevelName);
			Assert.Equal(GameSystem.GameSystemState.menuState, Game.CurrentState);
			Assert.Equal(GameSystem.GameMenuState.mainMenu, Game.CurrentMenuState);
			Assert.True(System.IO.File.Exists(dataPath + Common.GAME_PROFILE_ONE_PATH));
		}

		[Fact]
		public void ALevelThatCannotBeStreamedThrows()
		{
			Boot();
			// With Desert_01 no longer loadable, GotoGameState must throw an Exception naming the
			// level and stay in menuState.
			Application.levelsInBuild.Remove("Desert_01");

			Exception error = Assert.Throws<Exception>(() => Game.GotoGameState());

			Assert.Contains("Desert_01", error.Message);
			Frames(2);
			Assert.Equal(GameSystem.GameSystemState.menuState, Game.CurrentState);
		}

		// ---- Job 12 ----

		[Fact]
		public void PreRaceShowsTheOpponentThenTheCountdownStartsTheRace()
		{
			Boot();
			// 95 seconds is shown later as BEST RACE then 01:35:00 on a new line.
			Game.CurrentRace.bestRaceMS = 95f;
			GameObject gui = RaceGUIRoot();
			PreRaceController pre = PreRace(gui.transform);
			CountdownGUI countdown = Countdown(gui.transform);
			gui.SetActive(true);
			Frames(1);

			ChangeMenuState(GameSystem.GameMenuState.preRace);
			// The opponent's name is set by 1.2 seconds, while the best-race label and the Race
			// button appear only by 3.7 seconds.
			Seconds(1.2f);
			Assert.Equal("Opponent 1", pre.transform.Find("Opponent/Name/Label").GetComponent<UILabel>().text);
			Seconds(2.5f);
			Assert.Equal("BEST RACE\n01:35:00", pre.bestRaceLabel.text);
			Assert.True(pre.transform.Find("Race Button").gameObject.activeSelf);

			// Race switches to countdown and race mode; the sprite shows countdown-3 at once and
			// countdown-go by 3.1 seconds.
			pre.Race();
			Frames(1);
			Assert.Equal(GameSystem.GameMenuState.countdown, Game.CurrentMenuState);
			Assert.Equal(GameSystem.GameMode.race, Game.CurrentGameMode);
			Assert.True(countdown.gameObject.activeSelf);
			Assert.Equal("countdown-3", countdown.numberSprite.spriteName);
			Seconds(3.1f);
			Assert.Equal("countdown-go", countdown.numberSprite.spriteName);
			// START_RACE waits until after "go": none at 3.1 seconds, exactly one by 3.4 seconds.
			Assert.Empty(Sent(heard, GameGUIController.START_RACE));
			Seconds(0.3f);

			Assert.Single(Sent(heard, GameGUIController.START_RACE));
			Assert.Equal(GameSystem.GameMenuState.race, Game.CurrentMenuState);
			// The first SET_BOOST is 1 - 30 × 0.008 = 0.76.
			Assert.Equal(1 - 30 * 0.008f, (float)Sent(heard, RaceGUI.SET_BOOST)[0]);
			Seconds(1f);
			Assert.False(countdown.gameObject.activeSelf);
		}
			// ---- Job 13 ----

		[Fact]
		public void KeysReachTheCarAndHeldBoostDrainsTheMeterToEmpty()
		{
			Boot();
			List<bool> brakes = new List<bool>(), boosts = new List<bool>();
			// The lists' Add methods are the handlers, so every brake or boost event is recorded
			// in order.
			EventManagerJavaScript.onBrake += brakes.Add;
			EventManagerJavaScript.onBoost += boosts.Add;
			GameObject gui = RaceGUIRoot();
			gui.AddComponent<KeyboardControls>();
			RaceControls controls = gui.GetComponent<RaceControls>();
			gui.SetActive(true);
			Frames(1);
			Send(GameGUIController.START_RACE);
			// Cleared so only the Space press and release count, giving true then false.
			brakes.Clear();

			Input.SetKeyDown(KeyCode.Space);
			Frames(1);
			Input.SetKeyUp(KeyCode.Space);
			Frames(1);
			Assert.Equal(new[] { true, false }, brakes);

			Input.SetKeyDown(KeyCode.LeftControl);
			Seconds(0.5f);
			// Holding boost for 0.5 seconds should leave skidAmount between 30 - 0.5 × 40 = 10 and
			// 30 - 0.4 × 40 = 14, which is a drain of 40 per second from 30 with some frame slack.
			Assert.InRange(controls.skidAmount, 30 - 0.5f * 40, 30 - 0.4f * 40);
			Assert.True(boosts[boosts.Count - 1]);
			// Another 0.5 seconds empties the meter, and the last boost event is then false even
			// though the key is still down.
			Seconds(0.5f);
			Assert.True(controls.skidAmount <= 0);
			Assert.False(boosts[boosts.Count - 1]);
			Input.SetKeyUp(KeyCode.LeftControl);
			Frames(1);
			Assert.False(controls.boostDown);
		}

		[Fact]
		public void SkiddingFillsTheBoostMeterUpToCapacity()
		{
			Boot();
			GameObject gui = RaceGUIRoot();
			RaceGUI screen = RaceScreen(gui.transform);
			RaceControls controls = gui.GetComponent<RaceControls>();
			// A capacity of 1 lets a few skid events fill the meter.
			controls.boostMaxCapacity = 1;
			gui.SetActive(true);
			Frames(1);
			List<bool> brakes = new List<bool>();
			EventManagerJavaScript.onBrake += brakes.Add;
			// The on-screen toggles raise one brake-on event and set boostDown, the same as the
			// keys do.
			screen.ToggleBrakeButtonDown();
			screen.ToggleBoostButtonDown();
			Assert.Equal(new[] { true }, brakes);
			Assert.True(controls.boostDown);

			Frames(1);
			EventManagerJavaScript.BroadcastSkidding();
			float fill = screen.boostBarAmountBG.fillAmount;
			// One skid gives 5/30 = 1/6, and the bar shows 1/6 × 0.008 × 0.825, about 0.0011.
			Assert.Equal(5f / 30f * 0.008f * 0.825f, fill, 5);
			Assert.True(screen.boostButton.collider.enabled);
			for (int i = 0; i < 12; i++) EventManagerJavaScript.BroadcastSkidding();

			// Thirteen skids would reach 13/6, but capacity 1 holds skidAmount between 1 and 1 +
			// 1/6, allowing one step of overshoot.
			Assert.InRange(controls.skidAmount, 1f, 1f + 1f / 6f);
			Assert.Equal(controls.skidAmount * 0.008f * 0.825f, screen.boostBarAmountBG.fillAmount, 5);
		}

		[Fact]
		public void DisabledRaceControlsIgnoreTheButtonsUntilEnabledAgain()
		{
			Boot();
			RaceControls controls = Make("GUI").AddComponent<RaceControls>();
			// While disabled, BOOST_DOWN is ignored; once re-enabled, the same message sets
			// boostDown.
			controls.enabled = false;
			Send(RaceControls.BOOST_DOWN);
			Assert.False(controls.boostDown);
			controls.enabled = true;
			Send(RaceControls.BOOST_DOWN);
			Assert.True(controls.boostDown);
		}

		[Fact]
		public void MinimapFollowsThePlayerInCollectibleModeWithoutAnOpponent()
		{
			Boot();
			Game.CurrentGameMode = GameSystem.GameMode.collectible;
			GameObject map = Inactive("MinimapCamera");
			map.AddComponent<Camera>();
			MinimapCamera minimap = map.AddComponent<MinimapCamera>();
			minimap.track = Make("Track").AddComponent<MeshRenderer>().transform;
			minimap.playerIcon = Make("PlayerIcon").AddComponent<MeshRenderer>().transform;
			minimap.opponentIcon = Make("OpponentIcon").AddComponent<MeshRenderer>().transform;
			map.SetActive(true);
			Frames(1);
			// The car is found under its prefab name with "(Clone)", which is how Unity names an
			// instantiated copy; it is placed at x = 300.
			Make(CarFactory.GetCarDataModel(Game.GetCurrentCar()).prefabName + "(Clone)").transform.position = new Vector3(300, 0, 500);

			Send(GameGUIController.START_RACE);
			Frames(1);
			// In collectible mode the minimap moves to follow the player; x = 300 becomes local x
			// = 3.
			Assert.Equal(3f, map.transform.localPosition.x, 3);
		}

		/// <summary>The start line sends LAP_END once until re-armed; the reset button and a crash put the car back on it.</summary>
		[Fact]
		public void StartLineSendsOneLapEndUntilReArmedAndResetsReturnTheCarToIt()
		{
			Boot();
			Checkpoint line = StartLine();
			line.transform.position = new Vector3(5, 0, 7);
			GameObject gui = RaceGUIRoot();
			gui.SetActive(true);
			Frames(1);
			List<Vector3> resets = new List<Vector3>();
			EventManagerJavaScript.resetCarToCheckpoint += (position, rotation) => resets.Add(position);

			// The second crossing is ignored until ACTIVATE_FINISH_LINE re-arms the line.
			Cross(line);
			Cross(line);
			Assert.Single(Sent(heard, Common.LAP_END));
			Send(Common.ACTIVATE_FINISH_LINE);
			Cross(line);
			Assert.Equal(2, Sent(heard, Common.LAP_END).Count);
			line.SendMessage("OnTriggerEnter", Make("Wheel").AddComponent<BoxCollider>());
			Assert.Equal(2, Sent(heard, Common.LAP_END).Count);

			// RESET_CAR reports the line's position; the wall's ResetPlayer moves the player there
			// within 2.1 seconds.
			Send(GameGUIController.RESET_CAR);
			Assert.Equal(new Vector3(5, 0, 7), resets[0]);
			GameObject player = GameObject.FindWithTag("Player");
			player.AddComponent<Rigidbody>();
			GameObject wall = Make("Wall");
			wall.AddComponent<ResetPlayer>().SendMessage("OnCollisionEnter", new Collision(player.transform));
			Seconds(2.1f);
			Assert.Equal(new Vector3(5, 0, 7), player.transform.position);
		}

		[Fact]
		public void TheSpawnedCarGetsTheCurrentCarsUpgradeLevels()
		{
			Boot();
			CarDataModel data = CarFactory.GetCarDataModel(Game.CurrentCar);
			// Levels count from 1 and lists from 0, so topSpeedLevel 2 reads topSpeedList[1],
			// boost 3 reads boostList[2], brake 4 reads brakeList[3] and grip 5 reads gripList[4].
			data.topSpeedLevel = 2;
			data.boostLevel = 3;
			data.brakeLevel = 4;
			data.gripLevel = 5;
			GameObject prefab = Make("Car prefab");
			prefab.AddComponent<PlayerCar>();
			Resources.Register(data.prefabName, prefab);
			GameObject spawn = Inactive("Car Spawn");
			spawn.transform.position = new Vector3(1, 2, 3);
			spawn.AddComponent<CarPropertyInjectionBehaviour>();
			// Activating the spawn creates the car at the spawn's position, which also becomes
			// CheckpointManager.spawnLocation.
			spawn.SetActive(true);

			PlayerCar car = Game.Registry.CarInstance.GetComponent<PlayerCar>();
			Assert.Equal(data.topSpeedList[1].maximumSpeed, car.maximumSpeed);
			Assert.Equal(data.accelerationList[data.accelerationLevel - 1].engineTorque, car.engineTorque);
			Assert.Equal(data.boostList[2].engineTorqueMax, car.engineTorqueMax);
			Assert.Equal(data.boostList[2].stifnessBack, car.backStiffMax);
			Assert.Equal(data.brakeList[3].brakeForceFront, car.brakeForceFront);
			Assert.Equal(data.gripList[4].slideLevel, car.carSlideLevel);
			Assert.Equal(new Vector3(1, 2, 3), car.transform.position);
			Assert.Equal(new Vector3(1, 2, 3), CheckpointManager.spawnLocation);
		}

		// ---- Job 14 ----

		static LapTime Timing()
		{
			GameObject go = Make("Lap Time");
			return go.AddComponent<LapTime>();
		}

		/// <summary>
		/// Waits the lap's time, re-arms the line, then crosses it, so each call ends one lap of
		/// that length.
		/// </summary>
		void Lap(Checkpoint line, float seconds)
		{
			Seconds(seconds);
			Send(Common.ACTIVATE_FINISH_LINE);
			Cross(line);
		}

		[Fact]
		public void ThreeLapsRecordTheLapsKeepTheBestsAndEndTheRaceOnce()
		{
			Boot();
			Game.CurrentRace.bestLapMS = 30f;
			Game.CurrentRace.bestRaceMS = 120f;
			Checkpoint line = StartLine();
			Timing();
			GameObject gui = RaceGUIRoot();
			RaceGUI screen = RaceScreen(gui.transform);
			gui.SetActive(true);
			Frames(1);
			LapTimeModel times = LapTimes;

			// The first crossing starts lap 1; each Lap call after it moves to the next lap.
			Cross(line);
			Assert.Equal(1, times.GetLapNumber());
			Lap(line, 40f);
			Lap(line, 35f);
			Assert.Equal(3, times.GetLapNumber());
			Assert.Equal(40f, times.GetLap1(), 1);
			Assert.Equal(35f, times.GetBestLapThisSession(), 1);
			// Neither 40 nor 35 beats the stored 30, so no best-lap update is sent and the stored
			// best stays 30.
			Assert.Empty(Sent(heard, Common.BEST_LAP_TIME_UPDATED));
			Assert.Equal(30f, Game.CurrentRace.bestLapMS);
			Assert.Equal(SecondsToMinutesConverter.GetTimeStampFromSeconds(times.GetLap1()), screen.lapTimeLabel1.text);
			// The 25-second lap beats 30 and ends the race: 40 + 35 + 25 = 100, under the stored
			// 120, so both bests update.
			Lap(line, 25f);

			Assert.Equal(25f, (float)Sent(heard, Common.BEST_LAP_TIME_UPDATED)[0], 1);
			Assert.Equal(25f, Game.CurrentRace.bestLapMS, 1);
			Assert.Equal(100f, times.GetLastRace(), 0);
			Assert.Equal(100f, (float)Sent(heard, Common.BEST_RACE_TIME_UPDATED)[0], 0);
			Assert.Equal(100f, Game.CurrentRace.bestRaceMS, 0);
			Assert.Single(Sent(heard, Common.RACE_ENDED));
			// A crossing after the race has ended sends no second RACE_ENDED and leaves the best
			// total at 100.
			Lap(line, 20f);
			Assert.Single(Sent(heard, Common.RACE_ENDED));
			Assert.Equal(100f, Game.CurrentRace.bestRaceMS, 0);
		}

		[Fact]
		public void ASlowerRaceKeepsTheStoredBestTotal()
		{
			Boot();
			Game.CurrentRace.bestRaceMS = 90f;
			Checkpoint line = StartLine();
			Timing();
			Frames(1);

			Cross(line);
			// Three 40-second laps total 120, more than the stored 90, so the race ends with no
			// best-race update.
			for (int i = 0; i < 3; i++) Lap(line, 40f);

			Assert.Single(Sent(heard, Common.RACE_ENDED));
			Assert.Empty(Sent(heard, Common.BEST_RACE_TIME_UPDATED));
			Assert.Equal(90f, Game.CurrentRace.bestRaceMS);
		}

		[Fact]
		public void CollectibleModeCountsDownThirtySecondsAndEndsTheRace()
		{
			Boot();
			Game.CurrentGameMode = GameSystem.GameMode.collectible;
			Checkpoint line = StartLine();
			Timing();
			Frames(1);
			LapTimeModel times = LapTimes;

			Cross(line);
			Seconds(10f);
			// Collectible mode counts down from 30, so 20 remain after 10 seconds.
			Assert.Equal(20f, times.GetLapTime(), 1);
			// At 29.9 seconds the race has not ended; it ends shortly after 30.
			Seconds(19.9f);
			Assert.Empty(Sent(heard, Common.RACE_ENDED));
			Seconds(0.2f);
			Seconds(1f);
			Assert.Single(Sent(heard, Common.RACE_ENDED));
		}

		[Fact]
		public void DisplayTimerShowsMinutesSecondsAndHundredths()
		{
			Boot();
			GameObject go = Inactive("Timer");
			GUIText text = go.AddComponent<GUIText>();
			DisplayTimer timer = go.AddComponent<DisplayTimer>();
			go.SetActive(true);
			Frames(1);

			timer.CheckTimer();
			Seconds(65.5f);
			// 65.5 seconds shows as 01:05:50, and the second CheckTimer stores it under BestLap.
			Assert.Equal("Lap Time: 01:05:50", text.text);
			timer.CheckTimer();
			Assert.Equal(65.5f, PlayerPrefs.GetFloat("BestLap"), 1);
		}

		[Fact]
		public void ALapNumberShownASecondAfterTheLastStaysVisible()
		{
			Boot();
			GameObject go = Inactive("Announcement");
			UIPanel panel = go.AddComponent<UIPanel>();
			go.AddComponent<AnnouncementGUI>().lapNumberSprite = Part<UISprite>("Number", go.transform);
			go.SetActive(true);
			Frames(1);

			Send(AnnouncementGUI.SHOW_ANNOUNCEMENT, 2);
			// The second announcement comes 1.05 seconds after the first, and the panel must stay
			// enabled at full alpha.
			Seconds(1.05f);
			Send(AnnouncementGUI.SHOW_ANNOUNCEMENT, 3);
			Seconds(0.3f);
			Assert.True(panel.enabled);
			Assert.Equal(1f, panel.alpha);
		}

		// ---- Job 17 ----

		GameObject PauseScene(out OptionsController options)
		{
			GameObject gui = RaceGUIRoot();
			GameObject go = Make("Options", gui.transform);
			go.AddComponent<UIPanel>();
			// Each button is a collider with exactly the name given here, as OptionsController
			// expects to find it.
			foreach (string name in new[] { "Resume Button", "Restart Race Button", "Settings Button", "Qut Race Button" })
				Part<BoxCollider>(name, go.transform);
			options = go.AddComponent<OptionsController>();
			return gui;
		}

		[Fact]
		public void PauseMenuResumesRestartsAndOpensSettings()
		{
			Boot();
			Checkpoint line = StartLine();
			Timing();
			OptionsController options;
			GameObject gui = PauseScene(out options);
			RaceControls controls = gui.GetComponent<RaceControls>();
			gui.SetActive(true);
			Frames(1);
			Send(GameGUIController.START_RACE);
			LapTimeModel times = LapTimes;
			Cross(line);
			Lap(line, 10f);
			// Set to a non-default value so the restart can be seen putting it back to 40.
			controls.boostEfficiency = 5;

			Send(GameGUIController.PAUSE_GAME);
			Assert.Equal(GameSystem.GameMenuState.pauseMenu, Game.CurrentMenuState);
			Assert.True(options.gameObject.activeSelf);
			// Pausing shows the options and nearly stops time; Resume restores scale 1, the race
			// state and a hidden panel.
			Assert.True(Time.timeScale < 0.001f);

			options.Resume();
			Assert.Equal(GameSystem.GameMenuState.race, Game.CurrentMenuState);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(options.gameObject.activeSelf);

			Send(GameGUIController.PAUSE_GAME);
			int carsToStart = 0;
			// Restart raises resetCarToStart once and goes back to preRace at full speed, with
			// laps, boost efficiency and skid reset. The next crossing then starts lap 1 again.
			EventManagerJavaScript.resetCarToStart += () => carsToStart++;
			options.RestartRace();
			Assert.Equal(1, carsToStart);
			Assert.Equal(GameSystem.GameMenuState.preRace, Game.CurrentMenuState);
			Assert.Equal(0, times.GetLapNumber());
			Assert.Equal(40f, controls.boostEfficiency);
			Assert.Equal(0f, controls.skidAmount);
			Assert.Equal(1f, Time.timeScale);
			Cross(line);
			Assert.Equal(1, times.GetLapNumber());

			Send(GameGUIController.PAUSE_GAME);
			// Settings switches the menu state and hides the pause options.
			options.OpenSettings();
			Assert.Equal(GameSystem.GameMenuState.settings, Game.CurrentMenuState);
			Assert.False(options.gameObject.activeSelf);
		}

		[Fact]
		public void QuittingFromThePauseMenuLoadsTheMenuAndRunsAtFullSpeed()
		{
			Boot();
			// Enters the game state first, so quitting has a race scene to leave.
			Game.GotoGameState();
			Frames(1);
			UILabel hint;
			LoadingScreen(out hint);
			OptionsController options;
			PauseScene(out options).SetActive(true);
			Frames(1);
			Send(GameGUIController.PAUSE_GAME);
			AudioSource engine = sounds[1];
			// Playing the engine sound checks that quitting stops it.
			engine.Play();

			options.QuitRace();
			// This stands for the menu scene's screen; the load lands on mainMenu at time scale 1,
			// and the screen fades out by 1.1 seconds.
			UIPanel arriving = LoadingScreen(out hint, true);
			Frames(1);

			Assert.Equal(Common.MENU_SCENE_NAME, Application.loadedLevelName);
			Assert.Equal(GameSystem.GameSystemState.menuState, Game.CurrentState);
			Assert.Equal(GameSystem.GameMenuState.mainMenu, Game.CurrentMenuState);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(engine.isPlaying);
			Seconds(1.1f);
			Assert.Equal(0f, arriving.alpha);
		}
	}
}
