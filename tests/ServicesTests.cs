/*
 * Tests leaderboard reporting and score sync, analytics logging, asset bundle download and
 * preload, and the developer console against a booted game. The constructor sends Console.Out into
 * a buffer so that tests can search the log lines, and Dispose restores it. Boot must run before
 * any check on the heard list, because Sent filters that recording. The download tests pair a
 * local HTTP server, which is released by hand, with RunUntil, which keeps frames ticking until a
 * condition holds or ten seconds pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BrakeToWinModel;
using CaltaNex;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace BrakeToWin.Tests
{
	/// <summary>Jobs 22 to 25: leaderboards, analytics, asset bundle download, developer console.</summary>
	public class ServicesTests : GameTest
	{
		readonly StringWriter output = new StringWriter();
		/// <summary>
		/// Captured when the test object is built, so Dispose can put the real console back.
		/// </summary>
		readonly TextWriter standardOutput = Console.Out;
		/// <summary>
		/// Holds the messages recorded by Listen in Boot, and stays null until Boot has run.
		/// </summary>
		List<Message> heard;

		public ServicesTests()
		{
			// The redirect happens before any game code runs, so start-up lines such as the
			// analytics session start also reach the buffer.
			Console.SetOut(output);
		}

		public override void Dispose()
		{
			Console.SetOut(standardOutput);
			// Environment variables are shared by the whole process, so the value set by the
			// debug-build theory is cleared before the next test.
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
			base.Dispose();
		}

		/// <summary>The persistent root of the first scene, started; the game's messages are recorded.</summary>
		GameSystem Boot(bool analytics = false)
		{
			MakeLauncher(analytics);
			// One frame lets the launcher start the game before listening begins.
			Frames(1);
			heard = Listen();
			return Game;
		}

		/// <summary>
		/// GameCenterAPI is a process-wide singleton listening to the MessageSystem of the first test;
		/// this one listens to the MessageSystem of this test, as the singleton does in the game.
		/// </summary>
		static void ListenLeaderboards()
		{
			// The constructor is not public, so reflection with nonPublic set to true builds a
			// fresh instance.
			object listener = Activator.CreateInstance(typeof(GameCenterAPI), true);
			// Keeps the runtime from running this instance's finalizer when the instance is
			// collected.
			GC.SuppressFinalize(listener);
		}

		static long Stored(string board)
		{
			// A fresh leaderboard object reads back what the social platform holds for the board
			// id. LoadScores gets no callback, so one frame is run before localUserScore is read.
			ILeaderboard leaderboard = Social.CreateLeaderboard();
			leaderboard.id = board;
			leaderboard.LoadScores(null);
			Frames(1);
			return leaderboard.localUserScore.value;
		}

		// ---- Job 22: leaderboards ----

		[Fact]
		public void PhoneSignsInAndReportsNewBestTimes()
		{
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
			ListenLeaderboards();
			GameSystem game = Boot();
			// Twenty frames give sign-in time to finish before it is asserted.
			Frames(20);
			Assert.True(Social.localUser.authenticated);

			LapTimeModel times = LapTimes;
			times.SetBestRace(83.5f, true);
			times.SetBestLap(27.25f);
			Frames(2);
			// Times are reported in hundredths of a second, so 83.5 s becomes 8350 and 27.25 s
			// becomes 2725.
			Assert.Equal(8350, Stored(game.CurrentRace.leaderBoardRaceID));
			Assert.Equal(2725, Stored(game.CurrentRace.leaderBoardLapID));

			GameCenterAPI.Instance.ShowLeaderboardUI();
			GameCenterAPI.Instance.ShowLeaderboardWithID(game.CurrentRace.leaderBoardRaceID);
			Assert.Contains("Social: leaderboard UI shown" + Environment.NewLine, output.ToString());
			Assert.Contains("leaderboard UI shown for " + game.CurrentRace.leaderBoardRaceID, output.ToString());
		}

		/// <summary>The sync keeps the lower non-zero time: the stored one locally, or the local one reported.</summary>
		[Fact]
		public void SyncKeepsTheLowerTimeOnEachSide()
		{
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
			GameSystem game = Boot();
			Frames(20);
			// Board values are in hundredths and local times are in seconds. For race 0, the
			// stored 5900 beats the local 61 s, so the local time drops to 59. For the race 0 lap,
			// the local 19.5 s beats the stored 2000, so 1950 is reported. Race 1 has no stored
			// score, so its 70 s goes up as 7000. Race 2 has no local lap time, so the stored 3000
			// comes down as 30 s.
			List<RaceDataModel> races = game.GetAllExistingCupsAsAList()[0].raceInstances;
			Social.ReportScore(5900, races[0].leaderBoardRaceID, null);
			Social.ReportScore(2000, races[0].leaderBoardLapID, null);
			Social.ReportScore(3000, races[2].leaderBoardLapID, null);
			Frames(1);
			races[0].bestRaceMS = 61f;
			races[0].bestLapMS = 19.5f;
			races[1].bestRaceMS = 70f;

			CoroutineController coroutines = ModelLocator.GetModelInstance<CoroutineController>() as CoroutineController;
			// The sync is a coroutine, so it runs on the game's coroutine host and gets forty
			// frames to finish.
			coroutines.coroutineController.StartCoroutine(GameCenterAPI.Instance.SyncronizeScoreForAllTracks());
			Frames(40);

			Assert.Equal(59f, races[0].bestRaceMS);
			Assert.Equal(5900, Stored(races[0].leaderBoardRaceID));
			Assert.Equal(19.5f, races[0].bestLapMS);
			Assert.Equal(1950, Stored(races[0].leaderBoardLapID));
			Assert.Equal(7000, Stored(races[1].leaderBoardRaceID));
			Assert.Equal(30f, races[2].bestLapMS);
		}

		[Fact]
		public void OffThePhoneNothingIsSent()
		{
			ListenLeaderboards();
			GameSystem game = Boot();
			LapTimeModel times = LapTimes;
			times.SetBestRace(83.5f, true);
			GameCenterAPI.Instance.ShowLeaderboardUI();
			Frames(20);
			Assert.False(Social.localUser.authenticated);

			// An explicit sign-in afterwards still finds nothing stored, because the best race
			// time was never sent.
			Social.localUser.Authenticate(null);
			Frames(1);
			Assert.Equal(0, Stored(game.CurrentRace.leaderBoardRaceID));
			Assert.DoesNotContain("leaderboard UI shown", output.ToString());
		}

		[Fact]
		public void NativeApiReportsRaceTimesAndFillsRanks()
		{
			NativeSocialPlatformsAPI native = new NativeSocialPlatformsAPI();
			native.Initialise();
			Frames(1);
			TrackDataModel track = new TrackDataModel(Guid.NewGuid());
			track.name = "Desert";
			native.ReportPlayerRaceTime(track, 83.97f);
			Frames(1);

			// The API fills the rank lists of the track passed by ref, and one frame after each
			// request lets the results arrive.
			native.GetTopRanks(ref track, 10);
			Frames(1);
			native.GetLowRanks(ref track, 10);
			Frames(1);

			// Only one score exists, so both lists hold that entry, ranked first with the seconds
			// value that was reported.
			Assert.Single(track.topRanks);
			Assert.Equal(1, track.topRanks[0].place);
			Assert.Equal(83.97f, track.topRanks[0].score);
			Assert.Single(track.lowRanks);
		}

		// ---- Job 23: analytics ----

		[Fact]
		public void AnalyticsLogsSplashInstallationScreensAndEvents()
		{
			GameSystem game = Boot(true);
			string log = output.ToString();
			Assert.Contains("GoogleAnalyticsV3 session start", log);
			Assert.Contains("screen: Splash", log);
			Assert.Contains("category=Installation action=Valid label=False value=0 dimension1=True", log);

			game.CurrentMenuState = GameSystem.GameMenuState.settings;
			Send(Common.MENU_STATE_CHANGE, game.CurrentMenuState);
			game.CurrentMenuState = GameSystem.GameMenuState.loadingForward;
			Send(Common.MENU_STATE_CHANGE, game.CurrentMenuState);
			game.CurrentState = GameSystem.GameSystemState.gameState;
			game.CurrentMenuState = GameSystem.GameMenuState.preRace;
			Send(Common.MENU_STATE_CHANGE, game.CurrentMenuState);
			Send(Common.CREATE_PROFILE, Common.Profiles.profileTwo);
			Send(Common.SELECT_PROFILE, Common.Profiles.profileTwo);
			Send(Common.DELETE_PROFILE, Common.Profiles.profileTwo);
			CarDataModel car = game.GetAllExistingCarsAsAList()[1];
			Send(GarageController.CAR_SELECTED, car.modelID);
			ColourDataModel colour = game.GetAllExistingColoursAsAList()[2];
			Send(GarageController.SET_CAR_COLOUR, colour.modelID);

			log = output.ToString();
			Assert.Contains("screen: Main Menu - settings", log);
			// Loading states produce no screen line.
			Assert.DoesNotContain("loadingForward", log);
			Assert.Contains("screen: " + game.CurrentRace.name + ": " + game.CurrentRace.opponentName + " - preRace", log);
			Assert.Contains("category=Profile action=Create label=profileTwo", log);
			// Splitting gives exactly two parts only when the select event appears exactly once.
			Assert.Equal(2, log.Split("category=Profile action=Select label=profileTwo").Length);
			Assert.Contains("category=Profile action=Delete label=profileTwo", log);
			// The trailing space checks that the label ends at the name rather than at a prefix of
			// a longer label.
			Assert.Contains("category=Car action=Equip label=" + car.name + " ", log);
			Assert.Contains("category=Car action=Set Color label=" + colour.name + " ", log);
		}

		[Fact]
		public void AnalyticsLeftUnattachedOnlyLogsTheError()
		{
			// Both components are added while the object is inactive, so they start together when
			// it is activated.
			GameObject root = Inactive("ContextLauncher");
			root.AddComponent<LaunchContextBehaviour>();
			root.AddComponent<BTWGA>();
			root.SetActive(true);
			Frames(1);
			Send(Common.SELECT_PROFILE, Common.Profiles.profileTwo);

			// Analytics reports, as an error line, that it has no game system, and the profile
			// message sent afterwards must not raise an exception.
			Assert.Contains("Google Analytics Not Attached to Game System", errors.ToString());
			Assert.DoesNotContain("Exception", errors.ToString());
		}

		// ---- Job 24: asset bundle download and preload ----

		/// <summary>Serves one answer on 127.0.0.1: the body in two halves, the second once released.</summary>
		sealed class Server : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			/// <summary>
			/// The second half of the body is written only after this is set, or after five seconds
			/// have passed.
			/// </summary>
			public readonly ManualResetEventSlim release = new ManualResetEventSlim();
			public readonly string url;

			public Server(int status, byte[] body)
			{
				// A listener on port 0 is handed a free port by the system, and it is then stopped
				// so that the HTTP listener can bind that port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				url = "http://127.0.0.1:" + port + "/";
				listener.Prefixes.Add(url);
				listener.Start();
				// The prefix covers the root, while the url given out names a bundle file beneath
				// it.
				url += "Desert_02.unity3d";
				// A worker thread accepts one request. Any exception ends it quietly, for example
				// the one from GetContext once Dispose has closed the listener.
				ThreadPool.QueueUserWorkItem(_ =>
				{
					try
					{
						HttpListenerContext context = listener.GetContext();
						context.Response.StatusCode = status;
						// The full length is announced up front, so the client sees a partial
						// download and can report progress before the rest arrives.
						context.Response.ContentLength64 = body.Length;
						context.Response.OutputStream.Write(body, 0, body.Length / 2);
						context.Response.OutputStream.Flush();
						release.Wait(5000);
						// The second write covers odd lengths as well: 16 bytes split as 8 and 8,
						// and an empty body means both writes are zero bytes.
						context.Response.OutputStream.Write(body, body.Length / 2, body.Length - body.Length / 2);
						context.Response.Close();
					}
					catch (Exception) { }
				});
			}

			public void Dispose()
			{
				// Setting the event first frees a worker that is still waiting between the halves,
				// before the listener is closed.
				release.Set();
				listener.Close();
			}
		}

		bool RunUntil(Func<bool> done)
		{
			// Short sleeps between frames let the server thread make progress. The condition is
			// checked once more after the deadline, so a late success still counts.
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (!done() && DateTime.UtcNow < end)
			{
				Frames(1);
				Thread.Sleep(5);
			}
			return done();
		}

		[Fact]
		public void PreloadDownloadsTheBundleWithProgress()
		{
			Boot();
			// With 64 KB, the first 32 KB arrive at once and the rest waits for release, so a
			// progress message must come before completion.
			using (Server server = new Server(200, new byte[64 * 1024]))
			{
				StreamingSystem streamer = ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem;
				streamer.PreLoadNextScene(server.url);
				Assert.True(RunUntil(() => Sent(heard, StreamingSystem.ASSET_DOWNLOAD_PROGRESS).Count > 0));
				server.release.Set();
				Assert.True(RunUntil(() => Sent(heard, StreamingSystem.ASSET_DOWNLOAD_COMPLETE).Count > 0));
			}
			Frames(3);
			Assert.Single(Sent(heard, StreamingSystem.ASSET_DOWNLOAD_COMPLETE));
			Assert.Equal(1f, (float)Sent(heard, StreamingSystem.ASSET_DOWNLOAD_COMPLETE)[0]);
			// Plain zero bytes carry no table of contents, which the streaming system reports as a
			// warning.
			Assert.Contains("Warning: no table of contents found...", errors.ToString());
		}

		[Fact]
		public void PreloadLoadsEveryAssetOfTheTableOfContents()
		{
			Boot();
			BundleTOC toc = new BundleTOC();
			toc.TOC = new[] { "Engine", "Skid" };
			AssetBundle bundle = new AssetBundle();
			// The table of contents sits under the default name and lists the two asset names to
			// load.
			bundle.Add(StreamingSystem.TOC_FILENAME_DEFAULT, toc);
			AudioClip engine = new AudioClip(), skid = new AudioClip();
			bundle.Add("Engine", engine);
			bundle.Add("Skid", skid);
			using (Server server = new Server(200, new byte[16]))
			{
				WWW.Serve(server.url, bundle);
				server.release.Set();
				(ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem).PreLoadNextScene(server.url);
				Assert.True(RunUntil(() => Sent(heard, StreamingSystem.ASSET_LOAD_COMPLETE).Count >= 2));
			}
			int ticks = 0;
			(ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem).UpdateTick += (s, e) => ticks++;
			Frames(3);
			// The assets arrive in table-of-contents order, and each is the same object that was
			// added to the bundle.
			Assert.Equal(new object[] { engine, skid }, Sent(heard, StreamingSystem.ASSET_LOAD_COMPLETE));
			// Three frames give exactly three ticks.
			Assert.Equal(3, ticks);
		}

		[Fact]
		public void FailedDownloadThrowsFromTheTick()
		{
			exceptionsExpected = true;
			Boot();
			using (Server server = new Server(404, new byte[0]))
			{
				server.release.Set();
				(ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem).PreLoadNextScene(server.url);
				Assert.True(RunUntil(() => errors.ToString().Contains("WWW download had an error:404")));
			}
			Frames(3);
			// Three more frames must not repeat the error, so it appears exactly once and no
			// completion is sent.
			Assert.Equal(2, errors.ToString().Split("WWW download had an error:404").Length);
			Assert.Empty(Sent(heard, StreamingSystem.ASSET_DOWNLOAD_COMPLETE));
		}

		[Fact]
		public void SecondPreloadLoadsEachAssetOnce()
		{
			Boot();
			BundleTOC toc = new BundleTOC();
			toc.TOC = new[] { "Engine" };
			AssetBundle bundle = new AssetBundle();
			bundle.Add(StreamingSystem.TOC_FILENAME_DEFAULT, toc);
			bundle.Add("Engine", new AudioClip());
			StreamingSystem streamer = ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem;
			// Each pass uses a new server with the same bundle and waits until the completion
			// count equals the pass number.
			for (int preload = 1; preload <= 2; preload++)
			{
				using (Server server = new Server(200, new byte[16]))
				{
					WWW.Serve(server.url, bundle);
					server.release.Set();
					streamer.PreLoadNextScene(server.url);
					Assert.True(RunUntil(() => Sent(heard, StreamingSystem.ASSET_DOWNLOAD_COMPLETE).Count == preload));
				}
			}
			Frames(3);
			// Two load completions in all means one per preload.
			Assert.Equal(2, Sent(heard, StreamingSystem.ASSET_LOAD_COMPLETE).Count);
		}

		[Fact]
		public void AssetLoaderLoadsTheNamedAssetFromABundle()
		{
			Boot();
			AssetBundle bundle = new AssetBundle();
			AudioClip clip = new AudioClip();
			bundle.Add("Engine", clip);
			AssetLoader loader = new AssetLoader();
			bool loaded = false;
			loader.AssetLoaded += (s, e) => loaded = true;
			loader.Load("Engine", bundle);
			Frames(2);

			Assert.True(loaded);
			Assert.Same(clip, loader.Asset);
			// A single progress message comes before the completion message, which carries the
			// loaded clip itself.
			Assert.Single(Sent(heard, StreamingSystem.ASSET_LOAD_PROGRESS));
			Assert.Same(clip, Sent(heard, StreamingSystem.ASSET_LOAD_COMPLETE)[0]);
		}

		// ---- Job 25: developer console ----

		/// <summary>The main menu's home panel and menu controller as the menu scene holds them.</summary>
		HomePanelController HomePanel()
		{
			MakeUICamera();
			HomePanelController home = MakeHomePanel();
			Make("Menu GUI").AddComponent<MenuGUIController>();
			Frames(1);
			return home;
		}

		[Fact]
		public void DeveloperConsoleAddsCashAndXPUnlocksRacesAndWins()
		{
			GameSystem game = Boot();
			// The end-game scene goes into the build list so that WinGame can load it.
			Application.levelsInBuild.Add(Common.END_GAME_SCENE_NAME);
			game.InitialisePlayerProfile();
			PlayerResourceManager resources = PlayerResources;
			int cash = resources.GetCash();
			int xp = resources.GetXP();
			HomePanelController home = HomePanel();

			home.AddCash();
			home.AddXP();
			home.UnlockAllRaces();
			// Each console button adds a fixed amount: 10000 cash and 500 XP.
			Assert.Equal(cash + 10000, resources.GetCash());
			Assert.Equal(xp + 500, resources.GetXP());
			Assert.All(game.GetAllExistingCupsAsAList()[0].raceInstances, r => Assert.False(r.isLocked));
			// Unlocking sends one message for all races, not one per race.
			Assert.Single(Sent(heard, Common.RACES_UNLOCKED));

			home.WinGame();
			Frames(3);
			Assert.Equal(Common.END_GAME_SCENE_NAME, Application.loadedLevelName);
		}

		/// <summary>
		/// With no value set, the build counts as a debug build and the console is shown, while
		/// "false" hides it.
		/// </summary>
		[Theory]
		[InlineData(null, true)]
		[InlineData("false", false)]
		public void DeveloperConsoleIsShownOnlyInADebugBuild(string debugBuild, bool shown)
		{
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", debugBuild);
			Boot();
			HomePanelController home = HomePanel();
			Assert.Equal(shown, home.transform.Find("Developer Console").gameObject.activeSelf);
		}

		[Fact]
		public void DevConsoleSlidersRelayTuningValues()
		{
			GameObject slider = Make("Top Speed Slider");
			UILabel label = Part<UILabel>("Label", slider.transform);
			// The console reads the slider that the UI library holds as current, so that slider is
			// set before the calls.
			UIProgressBar.current = slider.AddComponent<UISlider>();
			UIProgressBar.current.value = 0.5f;
			DevConsole console = Make("Developer Console").AddComponent<DevConsole>();
			float topSpeed = 0f, boost = 0f;
			EventManagerJavaScript.onTopSpeedSettings += v => topSpeed = v;
			EventManagerJavaScript.onBoostSettings += v => boost = v;

			console.SetTopSpeed();
			// A slider at 0.5 shows a top speed of 5.00, which is ten times the slider value, and
			// a boost of 0.50, which is the slider value itself. Both are shown with two decimals
			// on the same label.
			Assert.Equal("top speed: 5.00", label.text);
			console.SetBoost();
			Assert.Equal("boost: 0.50", label.text);
			Assert.Equal(5f, topSpeed);
			Assert.Equal(0.5f, boost);
		}
	}
}
