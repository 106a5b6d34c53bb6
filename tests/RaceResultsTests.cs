/*
 * Tests check race results, rewards, unlocks and career end. Each test ends a race by filling
 * LapTimes and sending RACE_ENDED. It then checks the RACE_RESULTS_COMPLETED payload, the player's
 * resources and the profile file read back by Saved. Scene tests build the race GUI by hand
 * through StartRace and BuildRaceScene. They step the post-race panel through its bonus cards with
 * ConfirmCards before pressing its buttons. Saved reads the file each time, so a reward passes
 * only once it has been written to disk.
 */
using System;
using System.IO;
using BrakeToWinModel;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	/// <summary>Job 18: race results, rewards, level and car unlocks, next race and career end.</summary>
	public class RaceResultsTests : GameTest
	{
		/// <summary>
		/// The car that a win at level 1 lists as its reward in these tests; the value is compared,
		/// not derived.
		/// </summary>
		static readonly Guid CarAtLevelOne = new Guid("bf9fb77f-bfa3-4931-bb3e-63628e4d6f6f");

		/// <summary>
		/// The last RACE_RESULTS_COMPLETED payload; null until a race ends.
		/// </summary>
		RaceResultsData results;

		/// <summary>Loads profile one as the profile screen does; the results manager, already made, gets the game on PLAYER_CONFIGURED.</summary>
		void LoadProfileAndHearTheResults()
		{
			ModelLocator.GetModelInstance<RaceResultsManager>();
			// Subscribed before LoadProfile and never removed, so it keeps the latest payload for
			// the rest of the test.
			Messages.OnGenericMessage += m => { if (m.token == RaceResultsManager.RACE_RESULTS_COMPLETED) results = (RaceResultsData)m.message; };
			LoadProfile();
		}

		/// <summary>The race's end as LapTime sends it: the total and best lap in LapTimeModel, then RACE_ENDED.</summary>
		static void EndRace(float raceTime, float bestLap = 30f)
		{
			// Both times are set before RACE_ENDED is sent, so they are in place when the message
			// arrives.
			LapTimes.SetLastRace(raceTime);
			LapTimes.SetBestLapThisSession(bestLap);
			Send(Common.RACE_ENDED);
		}

		static PlayerDataModel Saved()
		{
			ProfileGameModel profiles = ModelLocator.GetModelInstance<ProfileGameModel>() as ProfileGameModel;
			// Deserialises the current profile's own save file on each call, so assertions on it
			// check disk rather than memory.
			return Serialiser.DeserialiseFromFile(ProfileFactory.GetProfileDataModel(profiles.currentProfile).pathToSaveTo) as PlayerDataModel;
		}

		/// <summary>The race scene's GUI root and its results panel, with the children the controllers look up.</summary>
		static PostRaceController BuildRaceScene()
		{
			// Kept inactive until every child exists, so the controllers find them all when they
			// start; PostRaceController is added last.
			GameObject gui = Inactive("GUI");
			gui.AddComponent<RaceControls>();
			gui.AddComponent<GameGUIController>();
			Part<UICamera>("Camera", gui.transform);
			GameObject panel = Make("Post Race", gui.transform);
			panel.AddComponent<UIPanel>();
			panel.AddComponent<AudioSource>();
			Transform t = panel.transform;
			foreach (string name in new[] { "Position", "Finish Text Sprite", "Race Time", "Lap Time", "Cash Reward", "XP Reward", "Bonus Reward Overlay", "Main Background Panel" })
				Part<UISprite>(name, t);
			Part<UILabel>("Race Time Result", t.Find("Race Time"));
			Part<UILabel>("Lap Time Result", t.Find("Lap Time"));
			Part<UILabel>("Cash Amount", t.Find("Cash Reward"));
			Part<UILabel>("XP Amount", t.Find("XP Reward"));
			foreach (string name in new[] { "Leaderboard Button", "Next Race Button", "Rerace Button" })
				Part<UIButton>(name, t);
			foreach (string name in new[] { "Bonus Reward 01", "Bonus Reward 02" })
			{
				GameObject card = Make(name, t);
				card.AddComponent<UIPanel>();
				card.AddComponent<AudioSource>();
				Part<UILabel>("Title Label", card.transform);
				Part<UILabel>("Description Label", card.transform);
				foreach (string icon in new[] { "LevelUp Icon Sprite", "Ticket Icon Sprite", "UnlockCar Icon Sprite", "UnlockColour Tile",
					"UnlockColour Icon Sprite", "UnlockTrack Icon Sprite", "XP Icon Sprite", "Cash Icon Sprite", "Current Opponent Sprite" })
					Part<UISprite>(icon, card.transform);
				card.AddComponent<BonusItem>();
			}
			PostRaceController post = panel.AddComponent<PostRaceController>();
			gui.SetActive(true);
			// Two frames let start-up run; the results panel begins hidden, as the won-race test
			// asserts.
			Frames(2);
			return post;
		}

		/// <summary>The persistent context (update tick, sound), profile one, then the race's level streamed in and its GUI built.</summary>
		PostRaceController StartRace(int raceIndex = 0)
		{
			MakeLauncher();
			MakeSoundContainer();
			LoadProfileAndHearTheResults();
			if (raceIndex > 0)
			{
				// All races are unlocked before the later race is selected.
				Game.UnlockAllRaces();
				Game.SelectRace(Game.CurrentCup.races[raceIndex]);
			}
			// Registers the scene names the tests load by name, including the end-game scene for
			// the career tests.
			Application.levelsInBuild.UnionWith(new[] { "Desert_01", "Desert_02", "Desert_03", Common.END_GAME_SCENE_NAME });
			Game.GotoGameState();
			Frames(2);
			// Entering the game state must have loaded the current race's scene within these two
			// frames.
			Assert.Equal(Game.CurrentRace.sceneName, Application.loadedLevelName);
			return BuildRaceScene();
		}

		/// <summary>Waits out the place badge, then confirms every bonus card.</summary>
		static void ConfirmCards(PostRaceController post, int cards)
		{
			Seconds(2.1f);
			for (int i = 0; i < cards; i++) post.ShowNextBonusReward();
			Seconds(0.3f);
		}

		[Fact]
		public void WonRaceShowsResultsCardsAndSavesTheRewards()
		{
			PostRaceController post = StartRace();
			Assert.False(post.gameObject.activeSelf);

			// The race takes 85.5 s with a 27.25 s best lap.
			EndRace(85.5f, 27.25f);
			Assert.Equal(GameSystem.GameMenuState.postRace, Game.CurrentMenuState);
			Assert.True(post.gameObject.activeSelf);
			Assert.Equal("1st-place", post.transform.Find("Position").GetComponent<UISprite>().spriteName);
			Seconds(2.1f);

			// Times read minutes:seconds:hundredths, so 85.5 s gives "01:25:50" and 27.25 s gives
			// "00:27:25".
			Assert.Equal("01:25:50", Text(post, "Race Time/Race Time Result"));
			Assert.Equal("00:27:25", Text(post, "Lap Time/Lap Time Result"));
			// A first win on a fresh profile pays $300 and 100 XP, and the first card reports
			// level 1.
			Assert.Equal("$300", Text(post, "Cash Reward/Cash Amount"));
			Assert.Equal("100", Text(post, "XP Reward/XP Amount"));
			Assert.Equal("You reached level 1", Text(post, "Bonus Reward 01/Description Label"));
			// Next Race stays hidden while any card is still to be confirmed.
			Assert.False(post.transform.Find("Next Race Button").gameObject.activeSelf);

			post.ShowNextBonusReward();
			Assert.Equal("Unlocked a new Car!", Text(post, "Bonus Reward 02/Title Label"));
			Assert.Contains(CarFactory.GetCarDataModel(CarAtLevelOne).name, Text(post, "Bonus Reward 02/Description Label"));
			post.ShowNextBonusReward();
			Seconds(0.3f);
			Assert.True(post.transform.Find("Next Race Button").gameObject.activeSelf);
			Assert.True(post.transform.Find("Rerace Button").gameObject.activeSelf);
			Assert.False(post.transform.Find("Leaderboard Button").gameObject.activeSelf);

			// The saved file already holds the reward, and race 1 of the cup is unlocked.
			Assert.Equal(300, Saved().playerSavedData.ownedGameCurrency);
			Assert.Equal(100, Saved().playerSavedData.xp);
			Assert.False(Game.GetRaceWithGuid(Game.CurrentCup.races[1]).isLocked);
		}

		/// <summary>Race 1's opponent ghost takes 90 s: only a lower time wins; cars come with a win only.</summary>
		[Theory]
		[InlineData(89.99f, true, 300, 190)]
		[InlineData(90f, false, 100, 115)]
		public void OpponentTimeDecidesTheRewardAndATieLoses(float raceTime, bool won, int cash, int xp)
		{
			LoadProfileAndHearTheResults();
			PlayerResourceManager resources = PlayerResources;
			// The 90 XP set beforehand: a win adds 100 (190) and cash 300, a loss adds 25 (115)
			// and cash 100, and the level is 1 either way.
			resources.AddXP(90);

			EndRace(raceTime);

			// The 90 s tie counts as a loss, so only a strictly lower time wins, and only a win
			// lists the reward car.
			Assert.Equal(won, results.playerHasWon);
			Assert.Equal(90f, results.opponentRaceTime);
			Assert.Equal(cash, resources.GetCash());
			Assert.Equal(xp, resources.GetXP());
			Assert.Equal(1, Game.GetPlayerLevel());
			Assert.Equal(won ? new[] { CarAtLevelOne } : new Guid[0], results.rewardCars.ToArray());
			Assert.Equal(cash, Saved().playerSavedData.ownedGameCurrency);
			Assert.Equal(xp, Saved().playerSavedData.xp);
		}

		[Fact]
		public void ReplayedRaceWhoseNextRaceIsOpenPaysAFifth()
		{
			LoadProfileAndHearTheResults();
			// Opening the next race first makes this a replay, which pays a fifth of a first win:
			// 300/5 = 60 cash and 100/5 = 20 XP.
			Game.UnlockNextRace();

			EndRace(80f);

			Assert.True(results.playerHasWon);
			Assert.Equal(60, results.rewardCash);
			Assert.Equal(20, results.rewardXP);
			Assert.Equal(60, Saved().playerSavedData.ownedGameCurrency);
		}

		/// <summary>Levels 3 to 4 cross only the car unlocked at level 4; the menu marks its rule's colour.</summary>
		[Fact]
		public void LevelUpSendsTheNewLevelAndListsOnlyTheCarsCrossed()
		{
			LoadProfileAndHearTheResults();
			// With the menu present, reaching level 3 makes car 2's current colour owned.
			GameObject menu = Make("Menu");
			menu.AddComponent<MenuGUIController>();
			Frames(1);
			int newLevel = 0;
			Messages.OnGenericMessage += m => { if (m.token == Common.NEW_LEVEL_FOR_PLAYER) newLevel = (int)m.message; };
			PlayerResourceManager resources = PlayerResources;
			// 690 XP reaches level 3; the win's 100 more makes 790, which is level 4 at 30 % of
			// the way to the next level.
			resources.AddXP(690);
			Assert.Equal(3, newLevel);
			Assert.True(Game.GetColourFromGuid(Game.GetAllExistingCarsAsAList()[2].currentColour).isOwned);

			EndRace(80f);

			Assert.Equal(4, newLevel);
			Assert.Equal(4, Game.GetPlayerLevel());
			Assert.Equal(new[] { Game.GetAllExistingCarsAsAList()[4].modelID }, results.rewardCars.ToArray());
			Assert.Equal(30, resources.GetXPPercentage());
		}

		[Fact]
		public void ResourcesRefuseChangesBeforeTheProfileAndBelowZero()
		{
			PlayerResourceManager early = PlayerResources;
			early.AddCash(500);
			// Before a profile is loaded, AddCash is ignored, GetCash reports -1 and nothing is
			// written under dataPath.
			Assert.Equal(-1, early.GetCash());
			Assert.Empty(Directory.GetFiles(dataPath));

			LoadProfileAndHearTheResults();
			PlayerResourceManager resources = PlayerResources;
			resources.AddCash(50);
			// With 50 cash, taking 51 is refused, and so is 1 XP taken from 0; taking exactly 50
			// leaves 0.
			Assert.False(resources.RemoveCash(51));
			Assert.False(resources.RemoveXP(1));
			Assert.True(resources.RemoveCash(50));
			Assert.Equal(0, resources.GetCash());
		}

		[Fact]
		public void LostRaceHidesNextRaceAndRaceAgainResetsTheRace()
		{
			PostRaceController post = StartRace();
			// The rerace is run with an object tagged Player in the scene.
			Make("Player").tag = "Player";
			bool restarted = false;
			Messages.OnGenericMessage += m => { if (m.token == Common.RESTART_RACE) restarted = true; };
			// 95 s loses to the 90 s opponent: second place, $100, no bonus cards, and race 1
			// stays locked.
			EndRace(95f);
			Assert.Equal("2nd-place", post.transform.Find("Position").GetComponent<UISprite>().spriteName);
			ConfirmCards(post, 0);
			Assert.Equal("$100", Text(post, "Cash Reward/Cash Amount"));
			Assert.False(post.transform.Find("Next Race Button").gameObject.activeSelf);
			Assert.True(post.transform.Find("Rerace Button").gameObject.activeSelf);
			Assert.True(Game.GetRaceWithGuid(Game.CurrentCup.races[1]).isLocked);

			// Race Again returns to preRace, sends RESTART_RACE and hides the panel.
			post.onReraceButton();

			Assert.Equal(GameSystem.GameMenuState.preRace, Game.CurrentMenuState);
			Assert.True(restarted);
			Assert.False(post.gameObject.activeSelf);
		}

		[Fact]
		public void NextRaceGoesToTheNextRaceOfTheCupAndLoadsIt()
		{
			PostRaceController post = StartRace();
			post.gameObject.AddComponent<LapTime>();
			EndRace(80f);
			// The 80 s win shows two cards, which must both be confirmed before Next Race appears.
			ConfirmCards(post, 2);

			post.OnNextRaceButton();
			Seconds(1f);

			Assert.Equal(1, Game.GetCurrentRaceIndex());
			Assert.Equal(Game.CurrentCup.races[1], Game.CurrentRace.modelID);
			Assert.Equal("Desert_02", Application.loadedLevelName);
			// The move to race 1 is saved: the file's currentRace is the new race.
			Assert.Equal(Game.CurrentCup.races[1], Saved().currentRace.modelID);
		}

		[Fact]
		public void BeatingTheLastRaceEndsTheCareerAndLoadsTheEndGame()
		{
			PostRaceController post = StartRace(2);
			Assert.False(Game.HasFinishedCareer());
			// With the best race preset to 100 s and the default 30 s lap, ending in 100 s on the
			// last race pays 500 and flags a new best race but not a new best lap.
			LapTimes.SetBestRace(100f, true);
			EndRace(100f);
			Assert.Equal(500, results.rewardCash);
			Assert.True(results.playerNewBestRace);
			Assert.False(results.playerNewBestLap);
			ConfirmCards(post, 2);

			// After the last race, Next Race loads the end-game scene and the career counts as
			// finished.
			post.OnNextRaceButton();
			Frames(2);

			Assert.Equal(Common.END_GAME_SCENE_NAME, Application.loadedLevelName);
			Assert.True(Game.HasFinishedCareer());
			Assert.Equal(500, Saved().playerSavedData.ownedGameCurrency);
			Assert.Equal(100f, Saved().currentRace.bestRaceMS);

			MakeUICamera();
			MakeHomePanel();
			GameObject trophy = GameObject.Find("SM_Trophy");
			// The trophy is hidden first, so its being active after LoadProfile shows that the
			// finished career switched it on.
			trophy.SetActive(false);
			LoadProfile();
			Assert.True(trophy.activeSelf);
		}

		/// <summary>Only the last race counts, and only a best time under its opponent's 110 s.</summary>
		[Theory]
		[InlineData(2, 109f, true)]
		[InlineData(2, 110f, false)]
		[InlineData(1, 50f, false)]
		public void CareerIsFinishedByABestTimeUnderTheLastOpponent(int raceIndex, float best, bool finished)
		{
			LoadProfileAndHearTheResults();
			// Only the last race, index 2, counts: 109 s beats its 110 s opponent, 110 s does not,
			// and a 50 s best on race 1 never finishes the career.
			Game.SelectRace(Game.CurrentCup.races[raceIndex]);
			Game.CurrentRace.bestRaceMS = best;
			Assert.Equal(finished, Game.HasFinishedCareer());
		}

		/// <summary>The leaderboard button is offered and opens the race's board on the device that has one.</summary>
		[Theory]
		[InlineData("IPhonePlayer", true)]
		[InlineData("Android", false)]
		public void LeaderboardOnlyOnTheDeviceThatHasOne(string platform, bool shown)
		{
			// Set before StartRace so the scene starts on the chosen platform.
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
			PostRaceController post = StartRace();
			EndRace(80f);
			ConfirmCards(post, 2);
			Assert.Equal(shown, post.transform.Find("Leaderboard Button").gameObject.activeSelf);

			StringWriter output = new StringWriter();
			TextWriter standardOutput = Console.Out;
			// Console output is captured for the button and restored in finally, even if the
			// button throws.
			Console.SetOut(output);
			try { post.onLeaderboardButton(); }
			finally { Console.SetOut(standardOutput); }
			Assert.Equal(shown, output.ToString().Contains("leaderboard UI shown for Race1Time"));
		}
	}
}
