/*
 * Tests drive the profile screen and the save files end to end. Each test builds the menu scene
 * through OpenProfileScreen and works the slots through their profileGUIItem components. It then
 * checks slot labels, the messages heard, the in-memory player data and the files under dataPath.
 * Relaunch clears the static state of a run so that a second OpenProfileScreen in the same test
 * sees only what reached disk. Player and Relaunch reach non-public fields by reflection. The save
 * tests depend on call order: a slot is selected before player data is changed, and Relaunch comes
 * before the screen is reopened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BrakeToWinModel;
using UnityEngine;
using Xunit;
using Profiles = BrakeToWinModel.Common.Profiles;

namespace BrakeToWin.Tests
{
	public class ProfileAndSaveTests : GameTest
	{
		/// <summary>
		/// Messages collected since the last OpenProfileScreen, which replaces the list; tests
		/// clear it when only later messages must count.
		/// </summary>
		List<Message> heard;
		/// <summary>
		/// Root of the profile panel; Slot and Label find its children by a Profiles value's name,
		/// such as "profileTwo".
		/// </summary>
		Transform panel;

		/// <summary>
		/// The menu scene as the profile screen's code looks it up: MenuGUIController, and the panel
		/// with ProfileController, one slot per profile and the delete modal. Arrives from the splash
		/// (preProfile) and runs until the menu turns to the profile state.
		/// </summary>
		void OpenProfileScreen()
		{
			// Set before the menu is activated, so its components start from preProfile when they
			// first run.
			Game.CurrentMenuState = GameSystem.GameMenuState.preProfile;
			heard = Listen();
			// Built inactive so every component and slot exists before any of them runs on
			// activation.
			GameObject menu = Inactive("Menu");
			menu.AddComponent<MenuGUIController>();
			panel = Make("Profile Panel", menu.transform).transform;
			panel.gameObject.AddComponent<UIPanel>();
			panel.gameObject.AddComponent<ProfileController>();
			MakeProfileSlots(panel);
			menu.SetActive(true);
			// The assertion below requires the menu to have reached the profile state within this
			// 3.1 s.
			Seconds(3.1f);
			Assert.Equal(GameSystem.GameMenuState.profile, Game.CurrentMenuState);
		}

		static PlayerDataModel Player(GameSystem game)
		{
			// Reads the private m_player field; if that field is ever renamed, GetField returns
			// null and the call throws.
			return (PlayerDataModel)typeof(GameSystem).GetField("m_player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		}

		profileGUIItem Slot(Profiles profile) { return panel.FindChild(profile.ToString()).GetComponent<profileGUIItem>(); }

		/// <summary>
		/// The path is relative to the slot: Label(profileThree, "Stats/Cash Label") looks up
		/// "profileThree/Stats/Cash Label".
		/// </summary>
		string Label(Profiles profile, string path) { return panel.FindChild(profile + "/" + path).GetComponent<UILabel>().text; }

		/// <summary>
		/// The leading '/' is trimmed because Path.Combine returns a rooted second argument on its
		/// own, which would leave dataPath out.
		/// </summary>
		string SavePath(string file) { return Path.Combine(dataPath, file.TrimStart('/')); }

		/// <summary>The game started again: nothing of the last run is left but its files.</summary>
		void Relaunch()
		{
			FrameLoop.Reset();
			ModelLocator.Cleanup();
			((IDictionary<Profiles, ProfileGameDataModel>)typeof(ProfileFactory).GetField("cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			MenuGUIController.profileSet = false;
		}

		/// <summary>Job 3: a fresh game shows three empty slots; clicking one creates and loads it.</summary>
		[Fact]
		public void ClickingAnEmptySlotCreatesLoadsAndSavesTheProfile()
		{
			OpenProfileScreen();
			Assert.True(panel.gameObject.activeSelf);
			// With no save yet, every slot shows "New Profile" and hides its Stats.
			foreach (Profiles profile in Enum.GetValues(typeof(Profiles)))
			{
				Assert.Equal("New Profile", Label(profile, "Profile Button/Label"));
				Assert.False(panel.FindChild(profile + "/Stats").gameObject.activeSelf);
			}

			// An unused slot gives CREATE_PROFILE and, with no player file,
			// PLAYER_PREFS_NOT_FOUND; it becomes current, the menu goes to mainMenu and the panel
			// closes.
			Slot(Profiles.profileTwo).SelectProfile();
			Assert.Contains(heard, m => m.token == Common.CREATE_PROFILE);
			Assert.Contains(heard, m => m.token == Common.PLAYER_PREFS_NOT_FOUND);
			Assert.Equal(Profiles.profileTwo, (ModelLocator.GetModelInstance<ProfileGameModel>() as ProfileGameModel).currentProfile);
			Assert.Equal(GameSystem.GameMenuState.mainMenu, Game.CurrentMenuState);
			Assert.True(MenuGUIController.profileSet && Game.playerInitialized);
			Assert.False(panel.gameObject.activeSelf);
			Assert.Equal("Profile Two", Label(Profiles.profileTwo, "Profile Button/Label"));
			// The all-profiles file exists straight after the selection.
			Assert.True(File.Exists(SavePath(Common.GAME_PROFILE_ALL_PATH)));

			// The per-profile file is checked only after half a second; profile one was never
			// selected, so its file must not exist.
			Seconds(0.5f);
			Assert.True(File.Exists(SavePath(Common.GAME_PROFILE_TWO_PATH)));
			Assert.False(File.Exists(SavePath(Common.GAME_PROFILE_ONE_PATH)));
			ProfileGameModel stored = Serialiser.DeserialiseFromFile(SavePath(Common.GAME_PROFILE_ALL_PATH)) as ProfileGameModel;
			Assert.Equal(Profiles.profileTwo, stored.currentProfile);
			// Stored entries follow Profiles order, and only the chosen slot is renamed; an unused
			// entry's stored name is "New Game", although its label reads "New Profile".
			Assert.Equal(new[] { "New Game", "Profile Two", "New Game" }, stored.gameProfileList.ConvertAll(p => p.buttonName));
		}

		[Fact]
		public void StoredProfileFileFillsTheSlots()
		{
			// Written to disk before the screen opens, so the slots can only be filled from this
			// file; the fixed GUIDs go in profile order, one to three.
			ProfileGameModel stored = new ProfileGameModel();
			stored.gameProfileList = new List<ProfileGameDataModel>();
			foreach (string id in new[] { Common.GAME_PROFILE_ONE_GUID, Common.GAME_PROFILE_TWO_GUID, Common.GAME_PROFILE_THREE_GUID })
				stored.gameProfileList.Add(new ProfileGameDataModel(new Guid(id)));
			stored.gameProfileList[2].buttonName = "Profile Three";
			stored.gameProfileList[2].playerCash = 1250;
			stored.gameProfileList[2].playerLevel = 4;
			stored.currentProfile = Profiles.profileThree;
			stored.SaveThePlayerProfile();

			OpenProfileScreen();
			Assert.Equal("Profile Three", Label(Profiles.profileThree, "Profile Button/Label"));
			// Cash and level are shown as plain integers: 1250 becomes "1250", and the XP Label
			// shows playerLevel 4 as "4".
			Assert.Equal("1250", Label(Profiles.profileThree, "Stats/Cash Label"));
			Assert.Equal("4", Label(Profiles.profileThree, "Stats/XP Label"));
			Assert.True(panel.FindChild("profileThree/Stats").gameObject.activeSelf);
			Assert.True(panel.FindChild("profileThree/Delete Button").gameObject.activeSelf);
			// An entry left at its defaults reads "New Profile" and offers no delete button.
			Assert.Equal("New Profile", Label(Profiles.profileOne, "Profile Button/Label"));
			Assert.False(panel.FindChild("profileOne/Delete Button").gameObject.activeSelf);
		}

		/// <summary>Switching to an empty slot keeps the defaults; coming back brings the progress back.</summary>
		[Fact]
		public void SelectingAUsedSlotBringsItsProgressBack()
		{
			OpenProfileScreen();
			Slot(Profiles.profileOne).SelectProfile();
			// Profile one gets 700 cash and 300 XP; the level is kept for comparison once the slot
			// is selected again.
			PlayerResources.AddCash(700);
			PlayerResources.AddXP(300);
			int level = PlayerResources.GetPlayerLevel();
			Assert.True(level > 0);

			// Moving to an unused slot gives SWITCHING_PROFILE and PLAYER_PREFS_NOT_FOUND and
			// starts from zero resources.
			Slot(Profiles.profileThree).SelectProfile();
			Assert.Contains(heard, m => m.token == Common.SWITCHING_PROFILE);
			Assert.Contains(heard, m => m.token == Common.PLAYER_PREFS_NOT_FOUND);
			Assert.Equal(0, PlayerResources.GetCash());
			Assert.Equal(0, PlayerResources.GetXP());

			// Cleared so the assertions below see only the messages from going back.
			heard.Clear();
			Slot(Profiles.profileOne).SelectProfile();
			// A slot with a save is only selected: neither created nor reported as missing.
			Assert.Contains(heard, m => m.token == Common.SELECT_PROFILE);
			Assert.DoesNotContain(heard, m => m.token == Common.CREATE_PROFILE);
			Assert.DoesNotContain(heard, m => m.token == Common.PLAYER_PREFS_NOT_FOUND);
			Assert.Equal(700, PlayerResources.GetCash());
			Assert.Equal(300, PlayerResources.GetXP());
			Assert.Equal(level, Game.GetPlayerLevel());
			Assert.Equal("700", Label(Profiles.profileOne, "Stats/Cash Label"));
		}

		[Fact]
		public void DeleteAsksThenCancelKeepsAndConfirmClearsTheSlot()
		{
			OpenProfileScreen();
			Slot(Profiles.profileOne).SelectProfile();
			PlayerResources.AddCash(400);
			GameObject modal = panel.FindChild("Delete Profile Modal").gameObject;

			// Delete only opens the modal and hides the slot; nothing is removed until it is
			// confirmed.
			Slot(Profiles.profileOne).DeleteProfile();
			Assert.True(modal.activeSelf);
			Assert.False(Slot(Profiles.profileOne).gameObject.activeSelf);
			// Cancel brings the slot back and leaves the file and the 400 cash as they were.
			panel.GetComponent<ProfileController>().cancelProfileDelete();
			Assert.False(modal.activeSelf);
			Assert.True(Slot(Profiles.profileOne).gameObject.activeSelf);
			Assert.True(File.Exists(SavePath(Common.GAME_PROFILE_ONE_PATH)));
			Assert.Equal(400, PlayerResources.GetCash());

			Slot(Profiles.profileOne).DeleteProfile();
			// Confirming removes the profile file, resets the slot label and the in-memory cash,
			// and writes entry 0 back with default name, cash and level.
			panel.GetComponent<ProfileController>().confirmProfileDelete();
			Assert.Contains(heard, m => m.token == Common.DELETE_PROFILE);
			Assert.False(File.Exists(SavePath(Common.GAME_PROFILE_ONE_PATH)));
			Assert.Equal("New Profile", Label(Profiles.profileOne, "Profile Button/Label"));
			Assert.Equal(0, Player(Game).playerSavedData.ownedGameCurrency);
			ProfileGameModel stored = Serialiser.DeserialiseFromFile(SavePath(Common.GAME_PROFILE_ALL_PATH)) as ProfileGameModel;
			Assert.Equal("New Game", stored.gameProfileList[0].buttonName);
			Assert.Equal(0, stored.gameProfileList[0].playerCash);
			Assert.Equal(0, stored.gameProfileList[0].playerLevel);
		}

		/// <summary>Job 4: everything a save holds, written by one game and thawed by the next.</summary>
		[Fact]
		public void SaveWrittenByOneGameIsRestoredByTheNext()
		{
			OpenProfileScreen();
			Slot(Profiles.profileTwo).SelectProfile();
			// The test calls no save itself; since Relaunch keeps only files, the assertions read
			// whatever the Game calls below wrote.
			PlayerDataModel player = Player(Game);
			player.playerSavedData.ownedGameCurrency = 5100;
			player.playerSavedData.ownedPremiumCurrency = 12;
			player.playerSavedData.xp = 640;
			GameSettingsData settings = player.gameSettingsData;
			settings.volumeMusic = 0.25f;
			settings.volumeSoundFX = 0.5f;
			settings.volumeMusicMute = true;
			settings.volumeSoundFXMute = true;
			settings.recordVideo = false;
			settings.tutorialPlayed = true;
			// Only tutorial 1 is marked, so the restored false for tutorial 0 shows that entries
			// are restored one by one.
			settings.totalTutorialsList[1].viewed = true;
			CupDataModel cup = Game.CurrentCup;
			// Race 1 is unlocked and given best times; race 2 stays locked and is checked to stay
			// so.
			cup.raceInstances[1].isLocked = false;
			cup.raceInstances[1].bestLapMS = 31000f;
			cup.raceInstances[1].bestRaceMS = 95000f;
			Game.SelectRace(cup.raceInstances[1].modelID);
			// Car 3 gets colour 5 and its five upgrade levels; colour 7 is bought, while colour 6
			// must still be unowned after the reload.
			CarDataModel car = Game.GetAllExistingCarsAsAList()[3];
			car.currentColour = Game.GetAllExistingColoursAsAList()[5].modelID;
			car.topSpeedLevel = 2; car.accelerationLevel = 3; car.boostLevel = 4; car.brakeLevel = 5; car.gripLevel = 6;
			Game.SetColourToOwned(Game.GetAllExistingColoursAsAList()[7].modelID);
			Game.SelectCar(car.modelID);

			Relaunch();
			OpenProfileScreen();
			// The slot label shows the stored cash before the slot is even selected.
			Assert.Equal("5100", Label(Profiles.profileTwo, "Stats/Cash Label"));
			Slot(Profiles.profileTwo).SelectProfile();
			player = Player(Game);
			Assert.Equal(5100, player.playerSavedData.ownedGameCurrency);
			Assert.Equal(12, player.playerSavedData.ownedPremiumCurrency);
			Assert.Equal(640, player.playerSavedData.xp);
			settings = player.gameSettingsData;
			// The two arrays pair up in order: music and FX volume, the two mutes, recordVideo,
			// tutorialPlayed, then tutorials 0 and 1.
			Assert.Equal(new object[] { 0.25f, 0.5f, true, true, false, true, false, true },
				new object[] { settings.volumeMusic, settings.volumeSoundFX, settings.volumeMusicMute, settings.volumeSoundFXMute,
					settings.recordVideo, settings.tutorialPlayed, settings.totalTutorialsList[0].viewed, settings.totalTutorialsList[1].viewed });
			Assert.Equal(1, Game.CurrentCup.currentRace);
			Assert.Equal(cup.raceInstances[1].modelID, Game.CurrentRace.modelID);
			Assert.False(Game.CurrentRace.isLocked);
			Assert.True(Game.CurrentCup.raceInstances[2].isLocked);
			Assert.Equal(31000f, Game.CurrentRace.bestLapMS);
			Assert.Equal(95000f, Game.CurrentRace.bestRaceMS);
			CarDataModel restored = Game.GetAllExistingCarsAsAList()[3];
			Assert.Equal(car.currentColour, restored.currentColour);
			Assert.Equal(new[] { 2, 3, 4, 5, 6 }, new[] { restored.topSpeedLevel, restored.accelerationLevel, restored.boostLevel, restored.brakeLevel, restored.gripLevel });
			Assert.Equal(car.modelID, Game.CurrentCar);
			Assert.True(Game.GetAllExistingColoursAsAList()[7].isOwned);
			Assert.False(Game.GetAllExistingColoursAsAList()[6].isOwned);
			// Same requires CurrentCup to be the player's first cup object itself, not an equal
			// copy.
			Assert.Same(player.totalCupsList[0], Game.CurrentCup);
		}

		/// <summary>A save holding fewer cars, or another car at a position, restores only the entries whose id matches.</summary>
		[Fact]
		public void SaveEntriesAreRestoredOnlyWhereTheIdMatchesAtTheirPosition()
		{
			OpenProfileScreen();
			Slot(Profiles.profileOne).SelectProfile();
			// Edits the live list: cars c0,c1,c2,… with grip 3 on c0 and 5 on c2; RemoveAt(1)
			// gives c0,c2,c3,…, and RemoveRange trims that to c0,c2 before the freeze.
			List<CarDataModel> cars = Player(Game).totalCarList;
			cars[0].gripLevel = 3;
			cars[2].gripLevel = 5;
			cars.RemoveAt(1);
			cars.RemoveRange(2, cars.Count - 2);
			Game.FreezePlayerData();

			Relaunch();
			OpenProfileScreen();
			Slot(Profiles.profileOne).SelectProfile();
			Assert.DoesNotContain(heard, m => m.token == Common.PLAYER_PREFS_NOT_FOUND);
			List<CarDataModel> restored = Game.GetAllExistingCarsAsAList();
			// The fresh list is c0,c1,c2,c3: position 0 matches c0 and gets grip 3; position 1
			// holds c2 in the save but c1 here, so it keeps the default 1; c2's grip 5 is lost.
			Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { restored[0].gripLevel, restored[1].gripLevel, restored[2].gripLevel, restored[3].gripLevel });
		}
	}
}
