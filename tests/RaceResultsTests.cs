using System;
using System.IO;
using BrakeToWinModel;
using CaltaNex;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	/// <summary>Job 18: race results, rewards, level and car unlocks, next race and career end.</summary>
	public class RaceResultsTests : GameTest
	{
		static readonly Guid CarAtLevelOne = new Guid("bf9fb77f-bfa3-4931-bb3e-63628e4d6f6f");

		GameSystem game;
		RaceResultsData results;

		/// <summary>Loads profile one as the profile screen does; the results manager, already made, gets the game on PLAYER_CONFIGURED.</summary>
		void LoadProfile()
		{
			ModelLocator.GetModelInstance<RaceResultsManager>();
			MessageSystem messages = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messages.OnGenericMessage += m => { if (m.token == RaceResultsManager.RACE_RESULTS_COMPLETED) results = (RaceResultsData)m.message; };
			(ModelLocator.GetModelInstance<GameInitialiser>() as GameInitialiser).LoadProfile(Common.Profiles.profileOne);
			game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		}

		/// <summary>The race's end as LapTime sends it: the total and best lap in LapTimeModel, then RACE_ENDED.</summary>
		static void EndRace(float raceTime, float bestLap = 30f)
		{
			LapTimeModel times = ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel;
			times.SetLastRace(raceTime);
			times.SetBestLapThisSession(bestLap);
			(ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem).DispatchMessage(Common.RACE_ENDED, null, null);
		}

		static PlayerDataModel Saved()
		{
			ProfileGameModel profiles = ModelLocator.GetModelInstance<ProfileGameModel>() as ProfileGameModel;
			return Serialiser.DeserialisFromString(ProfileFactory.GetProfileDataModel(profiles.currentProfile).pathToSaveTo) as PlayerDataModel;
		}

		static T Part<T>(string name, Transform parent) where T : Component
		{
			return Make(name, parent).AddComponent<T>();
		}

		/// <summary>The race scene's GUI root and its results panel, with the children the controllers look up.</summary>
		static PostRaceController BuildRaceScene()
		{
			GameObject gui = Make("GUI");
			gui.SetActive(false);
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
			Frames(2);
			return post;
		}

		static string Text(PostRaceController post, string path)
		{
			return post.transform.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>The persistent context (update tick, sound), profile one, then the race's level streamed in and its GUI built.</summary>
		PostRaceController StartRace(int raceIndex = 0)
		{
			GameObject context = Make("ContextLauncher");
			context.SetActive(false);
			context.AddComponent<LaunchContextBehaviour>();
			for (int i = 0; i < 5; i++) context.AddComponent<AudioSource>();
			context.AddComponent<SoundManagerContainer>().soundsInGame = new SoundDataModel[0];
			context.SetActive(true);
			Frames(1);
			LoadProfile();
			if (raceIndex > 0)
			{
				game.UnlockAllRaces();
				game.SelectRace(game.CurrentCup.races[raceIndex]);
			}
			Application.levelsInBuild.UnionWith(new[] { "Desert_01", "Desert_02", "Desert_03", Common.END_GAME_SCENE_NAME });
			game.GotoGameState();
			Frames(2);
			Assert.Equal(game.CurrentRace.sceneName, Application.loadedLevelName);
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

			EndRace(85.5f, 27.25f);
			Assert.Equal(GameSystem.GameMenuState.postRace, game.CurrentMenuState);
			Assert.True(post.gameObject.activeSelf);
			Assert.Equal("1st-place", post.transform.Find("Position").GetComponent<UISprite>().spriteName);
			Seconds(2.1f);

			Assert.Equal("01:25:50", Text(post, "Race Time/Race Time Result"));
			Assert.Equal("00:27:25", Text(post, "Lap Time/Lap Time Result"));
			Assert.Equal("$300", Text(post, "Cash Reward/Cash Amount"));
			Assert.Equal("100", Text(post, "XP Reward/XP Amount"));
			Assert.Equal("You reached level 1", Text(post, "Bonus Reward 01/Description Label"));
			Assert.False(post.transform.Find("Next Race Button").gameObject.activeSelf);

			post.ShowNextBonusReward();
			Assert.Equal("Unlocked a new Car!", Text(post, "Bonus Reward 02/Title Label"));
			Assert.Contains(CarFactory.GetCarDataModel(CarAtLevelOne).name, Text(post, "Bonus Reward 02/Description Label"));
			post.ShowNextBonusReward();
			Seconds(0.3f);
			Assert.True(post.transform.Find("Next Race Button").gameObject.activeSelf);
			Assert.True(post.transform.Find("Rerace Button").gameObject.activeSelf);
			Assert.False(post.transform.Find("Leaderboard Button").gameObject.activeSelf);

			Assert.Equal(300, Saved().playerSavedData.ownedGameCurrency);
			Assert.Equal(100, Saved().playerSavedData.xp);
			Assert.False(game.GetRaceWithGuid(game.CurrentCup.races[1]).isLocked);
		}

		/// <summary>Race 1's opponent ghost takes 90 s: only a lower time wins; cars come with a win only.</summary>
		[Theory]
		[InlineData(89.99f, true, 300, 190)]
		[InlineData(90f, false, 100, 115)]
		public void OpponentTimeDecidesTheRewardAndATieLoses(float raceTime, bool won, int cash, int xp)
		{
			LoadProfile();
			PlayerResourceManager resources = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
			resources.AddXP(90);

			EndRace(raceTime);

			Assert.Equal(won, results.playerHasWon);
			Assert.Equal(90f, results.opponentRaceTime);
			Assert.Equal(cash, resources.GetCash());
			Assert.Equal(xp, resources.GetXP());
			Assert.Equal(1, game.GetPlayerLevel());
			Assert.Equal(won ? new[] { CarAtLevelOne } : new Guid[0], results.rewardCars.ToArray());
			Assert.Equal(cash, Saved().playerSavedData.ownedGameCurrency);
			Assert.Equal(xp, Saved().playerSavedData.xp);
		}

		[Fact]
		public void ReplayedRaceWhoseNextRaceIsOpenPaysAFifth()
		{
			LoadProfile();
			game.UnlockNextRace();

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
			LoadProfile();
			GameObject menu = Make("Menu");
			menu.AddComponent<MenuGUIController>();
			Frames(1);
			int newLevel = 0;
			(ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem).OnGenericMessage += m => { if (m.token == Common.NEW_LEVEL_FOR_PLAYER) newLevel = (int)m.message; };
			PlayerResourceManager resources = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
			resources.AddXP(690);
			Assert.Equal(3, newLevel);
			Assert.True(game.GetColourFromGuid(game.GetAllExistingCarsAsAList()[2].currentColour).isOwned);

			EndRace(80f);

			Assert.Equal(4, newLevel);
			Assert.Equal(4, game.GetPlayerLevel());
			Assert.Equal(new[] { game.GetAllExistingCarsAsAList()[4].modelID }, results.rewardCars.ToArray());
			Assert.Equal(30, resources.GetXPPercentage());
		}

		[Fact]
		public void ResourcesRefuseChangesBeforeTheProfileAndBelowZero()
		{
			PlayerResourceManager early = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
			early.AddCash(500);
			Assert.Equal(-1, early.GetCash());
			Assert.Empty(Directory.GetFiles(dataPath));

			LoadProfile();
			PlayerResourceManager resources = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
			resources.AddCash(50);
			Assert.False(resources.RemoveCash(51));
			Assert.False(resources.RemoveXP(1));
			Assert.True(resources.RemoveCash(50));
			Assert.Equal(0, resources.GetCash());
		}

		[Fact]
		public void LostRaceHidesNextRaceAndRaceAgainResetsTheRace()
		{
			PostRaceController post = StartRace();
			Make("Player").tag = "Player";
			bool restarted = false;
			(ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem).OnGenericMessage += m => { if (m.token == Common.RESTART_RACE) restarted = true; };
			EndRace(95f);
			Assert.Equal("2nd-place", post.transform.Find("Position").GetComponent<UISprite>().spriteName);
			ConfirmCards(post, 0);
			Assert.Equal("$100", Text(post, "Cash Reward/Cash Amount"));
			Assert.False(post.transform.Find("Next Race Button").gameObject.activeSelf);
			Assert.True(post.transform.Find("Rerace Button").gameObject.activeSelf);
			Assert.True(game.GetRaceWithGuid(game.CurrentCup.races[1]).isLocked);

			post.onReraceButton();

			Assert.Equal(GameSystem.GameMenuState.preRace, game.CurrentMenuState);
			Assert.True(restarted);
			Assert.False(post.gameObject.activeSelf);
		}

		[Fact]
		public void NextRaceGoesToTheNextRaceOfTheCupAndLoadsIt()
		{
			PostRaceController post = StartRace();
			post.gameObject.AddComponent<LapTime>();
			EndRace(80f);
			ConfirmCards(post, 2);

			post.OnNextRaceButton();
			Seconds(1f);

			Assert.Equal(1, game.GetCurrentRaceIndex());
			Assert.Equal(game.CurrentCup.races[1], game.CurrentRace.modelID);
			Assert.Equal("Desert_02", Application.loadedLevelName);
			Assert.Equal(game.CurrentCup.races[1], Saved().currentRace.modelID);
		}

		[Fact]
		public void BeatingTheLastRaceEndsTheCareerAndLoadsTheEndGame()
		{
			PostRaceController post = StartRace(2);
			Assert.False(game.HasFinishedCareer());
			(ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel).SetBestRace(100f, true);
			EndRace(100f);
			Assert.Equal(500, results.rewardCash);
			Assert.True(results.playerNewBestRace);
			Assert.False(results.playerNewBestLap);
			ConfirmCards(post, 2);

			post.OnNextRaceButton();
			Frames(2);

			Assert.Equal(Common.END_GAME_SCENE_NAME, Application.loadedLevelName);
			Assert.True(game.HasFinishedCareer());
			Assert.Equal(500, Saved().playerSavedData.ownedGameCurrency);
			Assert.Equal(100f, Saved().currentRace.bestRaceMS);

			GameObject trophy = Make("SM_Trophy");
			Make("UI Camera").AddComponent<UICamera>().tag = "UICamera";
			GameObject home = Make("Home Panel");
			home.SetActive(false);
			home.AddComponent<UIPanel>();
			Transform side = Make("Right Side Panel", Make("Right Side Panel Anchor", home.transform).transform).transform;
			Make("Game Center Button", side);
			Make("bg sprite - body", side);
			Make("Change Car Button", home.transform).AddComponent<UISprite>().gameObject.AddComponent<UIButton>();
			home.AddComponent<HomePanelController>();
			home.SetActive(true);
			trophy.SetActive(false);
			(ModelLocator.GetModelInstance<GameInitialiser>() as GameInitialiser).LoadProfile(Common.Profiles.profileOne);
			Assert.True(trophy.activeSelf);
		}

		/// <summary>Only the last race counts, and only a best time under its opponent's 110 s.</summary>
		[Theory]
		[InlineData(2, 109f, true)]
		[InlineData(2, 110f, false)]
		[InlineData(1, 50f, false)]
		public void CareerIsFinishedByABestTimeUnderTheLastOpponent(int raceIndex, float best, bool finished)
		{
			LoadProfile();
			game.SelectRace(game.CurrentCup.races[raceIndex]);
			game.CurrentRace.bestRaceMS = best;
			Assert.Equal(finished, game.HasFinishedCareer());
		}

		/// <summary>The leaderboard button is offered and opens the race's board on the device that has one.</summary>
		[Theory]
		[InlineData("IPhonePlayer", true)]
		[InlineData("Android", false)]
		public void LeaderboardOnlyOnTheDeviceThatHasOne(string platform, bool shown)
		{
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
			PostRaceController post = StartRace();
			EndRace(80f);
			ConfirmCards(post, 2);
			Assert.Equal(shown, post.transform.Find("Leaderboard Button").gameObject.activeSelf);

			StringWriter output = new StringWriter();
			TextWriter standardOutput = Console.Out;
			Console.SetOut(output);
			try { post.onLeaderboardButton(); }
			finally { Console.SetOut(standardOutput); }
			Assert.Equal(shown, output.ToString().Contains("leaderboard UI shown for Race1Time"));
		}
	}
}
