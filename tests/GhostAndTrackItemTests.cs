/*
 * Drives the ghost, recording, rabbit, minimap and track-item components inside small scenes built
 * by hand, and checks what they do. Helpers at the top of each class assemble the objects a race
 * scene holds: a car tagged Player and stored in Game.Registry, a path object carrying nodes and a
 * rabbit script, the ghost prefab registered in Resources, or a coin parent with its pickups.
 * Tests then advance time with Frames or Seconds, set the race clock through LapTimes and send
 * message tokens. They read back positions, counts and the messages caught by Listen. Tests that
 * change the working directory or the current culture put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BrakeToWinModel;
using BriteNex;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	/// <summary>Job 15: the opponent ghost, the recordings and the rabbits on the track path.</summary>
	public class GhostAndRabbitTests : GameTest
	{
		/// <summary>
		/// A closed square on the ground plane, 50 units a side, whose first and last nodes meet at
		/// the origin. The rabbit tests also sample car positions from it with
		/// iTween.PointOnPathMELREMEX.
		/// </summary>
		static readonly Vector3[] Lap = { new Vector3(0, 0, 0), new Vector3(0, 0, 50), new Vector3(50, 0, 50), new Vector3(50, 0, 0), new Vector3(0, 0, 0) };

		/// <summary>The player's car as the race scene holds it: its body tagged Player, in the level registry.</summary>
		static GameObject Car(Vector3 at, string name = "Car")
		{
			GameObject car = Inactive(name);
			car.tag = "Player";
			car.AddComponent<Rigidbody>();
			car.AddComponent<BoxCollider>();
			car.transform.position = at;
			// Activation comes after the tag, body and position are set, so any script that starts
			// on the object sees the finished car.
			car.SetActive(true);
			// Storing the car in the registry lets components that look the car up there find this
			// object.
			Game.Registry.CarInstance = car;
			return car;
		}

		/// <summary>The track's path object (named Path, tagged path) with its nodes and a rabbit.</summary>
		static Component Track(Type rabbit)
		{
			GameObject path = Inactive("Path");
			path.tag = "path";
			iTweenPath nodes = path.AddComponent<iTweenPath>();
			nodes.pathName = "Lap";
			nodes.nodes.AddRange(Lap);
			// The rabbit is added by Type, on the same object as the iTweenPath and before
			// activation, so the theories can run one track against either rabbit class.
			Component script = path.AddComponent(rabbit);
			path.SetActive(true);
			return script;
		}

		/// <summary>The race scene of the ghost: car, path with rabbit, ghost manager, and the ghost prefab in Resources.</summary>
		static GhostManager GhostScene()
		{
			Car(Vector3.zero);
			Track(typeof(RabbitBehaviour));
			GameObject prefab = Inactive("GhostCar");
			prefab.AddComponent<MeshRenderer>();
			prefab.AddComponent<GhostMovement>();
			Make("Wheels", prefab.transform);
			// The prefab carries a MeshRenderer, a GhostMovement and a single Wheels child; the
			// hide test later reads that child as child 0 of the clone.
			Resources.Register("GhostPrefabs/GhostCar", prefab);
			prefab.SetActive(true);
			GameObject managerObject = Make("GhostManager");
			managerObject.tag = "ghostManager";
			GhostManager manager = managerObject.AddComponent<GhostManager>();
			// One frame lets the manager and the rabbit run their start-up before any test sends a
			// message.
			Frames(1);
			return manager;
		}

		/// <summary>What LapTime sends when the race's first lap starts.</summary>
		static void StartFirstLap()
		{
			// Lap 1 at time 0 is set first and TIMES_UPDATED is sent after, so listeners read the
			// new lap state when they hear the token.
			LapTimes.SetLapNumber(1);
			LapTimes.SetLapTime(0f);
			Send(Common.TIMES_UPDATED);
		}

		[Fact]
		public void GhostManagerSpawnsTheRaceGhostAndReplaysItsRecording()
		{
			GhostManager manager = GhostScene();
			List<Message> heard = Listen();

			Send(Common.GAME_MODE_SET);

			// The spawned ghost is found by the "(Clone)" suffix Unity gives to instantiated
			// copies of a prefab.
			GhostMovement ghost = GameObject.Find("GhostCar(Clone)").GetComponent<GhostMovement>();
			Assert.Contains(heard, m => m.token == Common.GHOST_GENERATED && (string)m.message == "Ghost_Race1");
			Assert.Contains(heard, m => m.token == Common.GHOST_PATH_GENERATED);
			// Before any lap starts, the ghost is expected at its start pose.
			Near(new Vector3(-2, 0, -4), ghost.transform.position);
			List<GhostModel> samples = ghost.GetGhostData();
			// Sixteen samples, and the last one's time equals the race's opponent time to 3
			// decimals, so the recording spans the whole race.
			Assert.Equal(16, samples.Count);
			Assert.Equal(Game.CurrentRace.opponentGhostTime, samples[15].GetTime(), 3);

			StartFirstLap();
			// The clock is set halfway between the times of samples 1 and 2. The 60 frames let the
			// ghost reach the pose the assertions below expect for that time.
			LapTimes.SetLapTime((samples[1].GetTime() + samples[2].GetTime()) / 2f);
			Frames(60);

			Near(new Vector3(25, 0, 50), ghost.transform.position);
			// Yaw is compared to the nearest whole degree.
			Assert.Equal(135f, ghost.transform.eulerAngles.y, 0);
			// The expected share is 0.25 × 0.3333 ≈ 0.0833; at 2 decimal places both sides round
			// to 0.08.
			Assert.Equal(0.25f * 0.3333f, manager.GetActiveProcentageOnPath(), 2);
		}

		/// <summary>The recording is the opponent's whole race: three laps, each passing the start, and the progress bar ends full.</summary>
		[Fact]
		public void GhostDrivesThreeLapsInTheOpponentsTime()
		{
			GhostManager manager = GhostScene();
			Send(Common.GAME_MODE_SET);
			Transform ghost = GameObject.Find("GhostCar(Clone)").transform;
			StartFirstLap();
			int starts = 0;
			// away is set in the far corner (x and z above 40) and cleared on the next return near
			// the origin. A pass is counted only on that return, so the ghost standing at the
			// start at time 0 counts nothing, and several frames near the start count once.
			bool away = false;
			float progress = 0f;
			// The clock advances in 0.1 s steps with one frame each and stops just short of the
			// opponent's total time.
			for (float time = 0f; time < Game.CurrentRace.opponentGhostTime; time += 0.1f)
			{
				LapTimes.SetLapTime(time);
				Frames(1);
				progress = manager.GetActiveProcentageOnPath();
				if (ghost.position.x > 40f && ghost.position.z > 40f) away = true;
				if (away && ghost.position.x < 5f && ghost.position.z < 10f)
				{
					starts++;
					away = false;
				}
			}
			Assert.Equal(3, starts);
			// progress holds the value from the last step, which is slightly before the end of the
			// recording, so the check only asks for more than 0.9.
			Assert.True(progress > 0.9f, "progress " + progress);
		}

		[Fact]
		public void GhostHidesAfterItsRecordingAndWaitsAtTheStartAfterARestart()
		{
			GhostScene();
			Send(Common.GAME_MODE_SET);
			GameObject ghost = GameObject.Find("GhostCar(Clone)");
			StartFirstLap();

			// One second past the end of the recording.
			LapTimes.SetLapTime(Game.CurrentRace.opponentGhostTime + 1f);
			Frames(1);
			Near(Vector3.zero, ghost.transform.position);
			Assert.False(ghost.GetComponent<MeshRenderer>().enabled);
			// Child 0 of the clone is the prefab's Wheels object.
			Assert.False(ghost.transform.GetChild(0).gameObject.activeSelf);

			Send(Common.RESTART_RACE);
			// Although the clock now reads 20 s, the ghost is expected back at its start pose and
			// visible, so after a restart it waits rather than following the clock.
			LapTimes.SetLapTime(20f);
			Frames(10);
			Near(new Vector3(-2, 0, -4), ghost.transform.position);
			Assert.True(ghost.GetComponent<MeshRenderer>().enabled);
			Assert.True(ghost.transform.GetChild(0).gameObject.activeSelf);
		}

		[Fact]
		public void SameGhostReloadsTheNextRaceRecording()
		{
			GhostScene();
			Send(Common.GAME_MODE_SET);
			GhostMovement ghost = GameObject.Find("GhostCar(Clone)").GetComponent<GhostMovement>();
			// Moving on to the next race and sending GAME_MODE_SET again must reuse the ghost
			// already in the scene.
			Game.UnlockNextRace();
			Game.NextRace();
			List<Message> heard = Listen();

			Send(Common.GAME_MODE_SET);

			// Exactly one GhostMovement means no second ghost was spawned.
			Assert.Single(GameObject.FindObjectsOfType(typeof(GhostMovement)));
			Assert.Contains(heard, m => m.token == Common.GHOST_UPDATED && (string)m.message == "Ghost_Race2");
			// The same component now holds a recording whose last sample matches race 2's opponent
			// time.
			Assert.Equal(Game.CurrentRace.opponentGhostTime, ghost.GetGhostData()[15].GetTime(), 3);
		}

		[Fact]
		public void RecordedLapIsWrittenAndReadBackEqual()
		{
			GameObject car = Car(Vector3.zero);
			RecordCarData recorder = new RecordCarData();
			// Recording is switched on here and, in the fourth step, switched off before the car
			// moves, so only steps 1 to 3 can be captured.
			recorder.Record(true);
			for (int i = 1; i <= 4; i++)
			{
				if (i == 4) recorder.Record(false);
				// Step i puts the car at (i + 0.25, 0.5, -2i) at time i × 0.25. For i = 3 that is
				// x 3.25 at 0.75 s, the values checked on the third sample.
				car.transform.position = new Vector3(i + 0.25f, 0.5f, -i * 2f);
				LapTimes.SetLapTime(i * 0.25f);
				// Each step gets ten frames with an Update each. The expected count of 3 means one
				// sample per step, not one per call.
				for (int frame = 0; frame < 10; frame++)
				{
					Frames(1);
					recorder.Update();
				}
			}
			List<GhostModel> recorded = recorder.GetRecordedList();
			Assert.Equal(3, recorded.Count);
			Assert.Equal(3.25f, recorded[2].GetPositionX());
			Assert.Equal(0.75f, recorded[2].GetTime());

			// The file is written and read back under the same relative name, and every field must
			// come back unchanged.
			CarDataUtility.WriteToFile("lap.txt", recorded);
			List<GhostModel> back;
			CarDataUtility.ReadFromFile("lap.txt", out back);

			AssertSameSamples(recorded, back);
		}

		[Fact]
		public void GhostSerialiserWritesAndReadsAGhostList()
		{
			// The rotation (0, 0.7071, 0, 0.7071) is a 90° turn about y and (0, 1, 0, 0) a 180°
			// one. The positions 1.25 and 6.125 have exact binary forms.
			List<GhostModel> lap = new List<GhostModel> { new GhostModel(1.25f, 2f, 3f, 0f, 0.70710677f, 0f, 0.70710677f, 0.3f), new GhostModel(4f, 5f, 6.125f, 0f, 1f, 0f, 0f, 0.6f) };
			string workingDirectory = Directory.GetCurrentDirectory();
			List<GhostModel> back;
			try
			{
				// The serialiser is run with dataPath as the working directory. The finally block
				// restores the old directory so a failing call does not leave later tests
				// elsewhere.
				Directory.SetCurrentDirectory(dataPath);
				Directory.CreateDirectory("Assets/Resources/GhotstRecordings");
				GhostSerialiser.SerialiseToFile(lap, "Ghost_Test");
				back = GhostSerialiser.DeserialiseFromFile(string.Empty, "Ghost_Test");
			}
			finally
			{
				Directory.SetCurrentDirectory(workingDirectory);
			}
			AssertSameSamples(lap, back);
		}

		/// <summary>
		/// 0.5, 1.25 and -3.0625 need more than one decimal place, and (0, 0.3827, 0, 0.9239) is a
		/// 45° turn about y. Rounding any of them to one decimal would fail the exact comparison.
		/// </summary>
		static readonly List<GhostModel> OddLap = new List<GhostModel> { new GhostModel(1.25f, 0.5f, -3.0625f, 0f, 0.38268343f, 0f, 0.9238795f, 0.35f) };

		/// <summary>A lap written into the project's resources keeps each number whole, not rounded to one decimal.</summary>
		[Fact]
		public void LapWrittenIntoResourcesKeepsPositionsAndRotationsWhole()
		{
			string workingDirectory = Directory.GetCurrentDirectory();
			try
			{
				Directory.SetCurrentDirectory(dataPath);
				Directory.CreateDirectory("Assets/Resources/GhostRecordings");
				CarDataUtility.WriteToFileInResources("Ghost_Test", OddLap);
			}
			finally
			{
				Directory.SetCurrentDirectory(workingDirectory);
			}
			List<GhostModel> back;
			CarDataUtility.ReadFromFile("Assets/Resources/GhostRecordings/Ghost_Test.txt", out back);

			AssertSameSamples(OddLap, back);
		}

		/// <summary>The shipped recording reads the same on a device whose numbers use a decimal comma.</summary>
		[Fact]
		public void BundledLapReadsTheSameUnderACommaDecimalLocale()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			List<GhostModel> back;
			try
			{
				// de-DE uses a decimal comma and treats '.' as a group separator, so "0.7" parsed
				// with this culture would give 7. The old culture is restored in finally.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				CarDataUtility.ReadFromFileInResources("Ghost_Race1", out back);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}

			// Exact values from the shipped recording show it was parsed independently of the
			// current culture.
			Assert.Equal(0.7f, back[1].GetRotationY());
			Assert.Equal(5.8f, back[1].GetTime());
		}

		/// <summary>Each enable of the ghost builds a minimap helper; the one of an earlier enable stops listening.</summary>
		[Fact]
		public void ReenabledGhostLeavesOneMinimapHelperListening()
		{
			GhostScene();
			Send(Common.GAME_MODE_SET);
			GameObject ghost = GameObject.Find("GhostCar(Clone)");
			// The ghost is disabled, the race changes while it is off, and then it is enabled
			// again. The count of GHOST_PATH_GENERATED shows how many helpers answered that
			// enable.
			ghost.SetActive(false);
			Game.UnlockNextRace();
			Game.NextRace();
			List<Message> heard = Listen();

			ghost.SetActive(true);

			Assert.Single(Sent(heard, Common.GHOST_PATH_GENERATED));
		}

		static void AssertSameSamples(List<GhostModel> expected, List<GhostModel> actual)
		{
			// The counts are compared first so the loop never indexes past the end of the shorter
			// list.
			Assert.Equal(expected.Count, actual.Count);
			for (int i = 0; i < expected.Count; i++)
			{
				// All eight fields are compared as one array, so a mismatch reports the whole
				// sample. The float comparison is exact, with no tolerance.
				Assert.Equal(new[] { expected[i].m_positionX, expected[i].m_positionY, expected[i].m_positionZ, expected[i].m_rotationX, expected[i].m_rotationY, expected[i].m_rotationZ, expected[i].m_rotationW, expected[i].m_time },
					new[] { actual[i].m_positionX, actual[i].m_positionY, actual[i].m_positionZ, actual[i].m_rotationX, actual[i].m_rotationY, actual[i].m_rotationZ, actual[i].m_rotationW, actual[i].m_time });
			}
		}

		[Theory]
		[InlineData(typeof(RabbitBehaviour))]
		[InlineData(typeof(RabbitChaserOnPath))]
		public void RabbitFollowsTheCarAlongThePathAndOpensTheFinishLine(Type rabbitType)
		{
			GameObject car = Car(Vector3.zero);
			Component rabbit = Track(rabbitType);
			Frames(1);
			List<Message> heard = Listen();

			// The car moves from 0 to 0.6 of the lap in 150 equal steps, one frame each; step 75,
			// for example, is at 0.3.
			for (int step = 1; step <= 150; step++)
			{
				car.transform.position = iTween.PointOnPathMELREMEX(Lap, 0.6f * step / 150f);
				Frames(1);
			}
			// Five more frames with the car held at 0.6 let the rabbit catch up.
			Frames(5);

			// Reflection calls the method by name because the two rabbit classes are only known
			// here as a Type. The cast unboxes, so the method must return exactly float.
			float share = (float)rabbitType.GetMethod("GetPathProcentage").Invoke(rabbit, null);
			Assert.InRange(share, 0.59f, 0.62f);
			// The rabbit divides the path into 160 parts; the look-ahead test below builds on that
			// count.
			Assert.Equal(160, (int)rabbitType.GetMethod("GetTrackPartition").Invoke(rabbit, null));
			// The sender is compared by reference, so the finish line must be opened by this
			// rabbit component itself.
			Assert.Contains(heard, m => m.token == Common.ACTIVATE_FINISH_LINE && m.sender == (object)rabbit);
			Near(car.transform.position, GameObject.Find("Rabbit").transform.position, 3f);
		}

		/// <summary>A point 4 off the line between two path samples is 4 from the racing line.</summary>
		[Theory]
		[InlineData(typeof(RabbitBehaviour))]
		[InlineData(typeof(RabbitChaserOnPath))]
		public void RabbitMeasuresTheCarsDistanceFromTheRacingLine(Type rabbitType)
		{
			Component rabbit = Track(rabbitType);

			// The segment from the origin to (0, 0, 10) runs along z, and (4, 0, 5) sits beside
			// its midpoint, so the perpendicular distance is the x offset, 4.
			float distance = (float)rabbitType.GetMethod("ShortestDistancePointToLine3D").Invoke(rabbit, new object[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(4, 0, 5) });

			Assert.Equal(4f, distance, 3);
		}

		/// <summary>While the car holds still before a corner, the camera keeps turning toward the look-ahead point round it.</summary>
		[Theory]
		[InlineData(typeof(RabbitBehaviour))]
		[InlineData(typeof(RabbitChaserOnPath))]
		public void CameraKeepsLookingAheadWhileTheCarHoldsStill(Type rabbitType)
		{
			GameObject car = Car(Vector3.zero);
			Component rabbit = Track(rabbitType);
			Frames(1);
			float turn = 0f;
			// The handler overwrites turn on every event, so the assertion sees the last angle
			// sent.
			EventManagerJavaScript.setTurnAngle += angle => turn = angle;
			for (int step = 1; step <= 60; step++)
			{
				// The car moves to 0.22 of the lap in 60 steps and then stays still for 120
				// frames.
				car.transform.position = iTween.PointOnPathMELREMEX(Lap, 0.22f * step / 60f);
				Frames(1);
			}

			Frames(120);

			float share = (float)rabbitType.GetMethod("GetPathProcentage").Invoke(rabbit, null);
			// The look-ahead point lies 10/160 of the lap past the rabbit's share, that is, ten of
			// its 160 parts ahead. The vector runs from the Rabbit object to that point.
			Vector3 toLookAhead = iTween.PointOnPathMELREMEX(Lap, share + 10f / 160f) - GameObject.Find("Rabbit").transform.position;
			// The expected angle is the x part of that unit direction times 40. A look-ahead
			// straight along +x would give 40, and one straight along z would give 0. The
			// tolerance is 0.1.
			Assert.Equal(toLookAhead.x / Vector3.Magnitude(toLookAhead) * 40f, turn, 0.1f);
		}

		[Fact]
		public void PathTweenMovesItsObjectToAndFroAlongItsPath()
		{
			GameObject path = Inactive("PathHolder");
			path.AddComponent<iTweenPath>().pathName = "myPath";
			// Three nodes along the x axis at 0, 10 and 20.
			path.GetComponent<iTweenPath>().nodes.AddRange(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0) });
			path.SetActive(true);
			GameObject mover = Make("Mover");
			mover.AddComponent<PathTween>();

			// After 1 s the mover is expected near x 5, and after 4 s more near x 15, each within
			// 0.5.
			Seconds(1f);
			Near(new Vector3(5, 0, 0), mover.transform.position, 0.5f);
			Seconds(4f);
			Near(new Vector3(15, 0, 0), mover.transform.position, 0.5f);
		}

		static Transform Dot(string name)
		{
			GameObject dot = Make(name);
			// The MeshRenderer lets the test read each icon's material alpha.
			dot.AddComponent<MeshRenderer>();
			return dot.transform;
		}

		[Fact]
		public void MinimapFollowsThePlayerAndPlacesTheOpponentDotDuringTheRace()
		{
			GameObject map = Inactive("MinimapCamera");
			map.AddComponent<Camera>();
			MinimapCamera minimap = map.AddComponent<MinimapCamera>();
			minimap.track = Dot("Track");
			minimap.playerIcon = Dot("PlayerIcon");
			minimap.opponentIcon = Dot("OpponentIcon");
			map.SetActive(true);
			Frames(1);
			// The car is named after the current car's prefab plus "(Clone)", and the opponent
			// after the race's ghost prefab plus "(Clone)", which are the names Unity gives
			// instantiated copies.
			GameObject car = Car(new Vector3(300, 0, 500), CarFactory.GetCarDataModel(Game.GetCurrentCar()).prefabName + "(Clone)");
			// A 90° yaw turns the car's forward to +x.
			car.transform.rotation = Quaternion.Euler(0, 90, 0);
			Make(Game.CurrentRace.opponentGhostPrefab + "(Clone)").transform.position = new Vector3(100, 0, 200);

			Send(GameGUIController.START_RACE);
			Frames(1);

			// The car at (300, 0, 500) gives the map x 3 and z 5, and the opponent at (100, 0,
			// 200) gives its icon x 1 and z 2: world x and z divided by 100.
			Assert.Equal(3f, map.transform.localPosition.x, 3);
			Assert.Equal(5f, map.transform.localPosition.z, 3);
			// The camera looks straight down with its top toward +x, the car's heading.
			Near(new Vector3(0, -1, 0), map.transform.forward);
			Near(new Vector3(1, 0, 0), map.transform.up);
			Assert.Equal(1f, minimap.opponentIcon.localPosition.x, 3);
			Assert.Equal(2f, minimap.opponentIcon.localPosition.z, 3);
			Assert.Equal(1f, minimap.playerIcon.renderer.material.color.a);
			Assert.Equal(0.5f, minimap.opponentIcon.renderer.material.color.a);

			// RACE_ENDED fades the player icon to alpha 0 at once, with no frame in between.
			Send(Common.RACE_ENDED);
			Assert.Equal(0f, minimap.playerIcon.renderer.material.color.a);
		}
	}

	/// <summary>Job 16: coins and pickups, destructible crates and cacti, random boosts.</summary>
	public class TrackItemTests : GameTest
	{
		/// <summary>
		/// The four values in ascending order; every array of per-value counts below follows this
		/// order.
		/// </summary>
		static readonly CollectibleType[] CoinValues = { CollectibleType.Standard_10, CollectibleType.Standard_25, CollectibleType.Standard_50, CollectibleType.Standard_100 };

		/// <summary>The coins' parent as a track holds it: pickups with trigger colliders under the algorithm.</summary>
		static StandardItemPAlgorithm Coins(int perValue)
		{
			GameObject parent = Inactive("Collectibles");
			StandardItemPAlgorithm algorithm = parent.AddComponent<StandardItemPAlgorithm>();
			foreach (CollectibleType value in CoinValues)
			{
				for (int i = 0; i < perValue; i++)
				{
					GameObject coin = Make("Coin", parent.transform);
					coin.AddComponent<BoxCollider>();
					// Each coin gets its collider before its Pickup and is a child of the
					// algorithm's object, so Coins(20) yields 80 pickups.
					coin.AddComponent<Pickup>().collectibleType = value;
				}
			}
			parent.SetActive(true);
			// One frame lets the algorithm start before a test sends RESET_COLLECTIBLES.
			Frames(1);
			return algorithm;
		}

		static int Active(StandardItemPAlgorithm algorithm, CollectibleType value)
		{
			int count = 0;
			// GetComponentsInChildren without includeInactive skips inactive objects, so hidden
			// coins drop out of this count.
			foreach (Pickup pickup in algorithm.GetComponentsInChildren<Pickup>())
				if (pickup.collectibleType == value) count++;
			return count;
		}

		static Collider CarBody()
		{
			GameObject car = Make("Car");
			car.tag = "Player";
			// A bare collider tagged Player stands for the car hitting an item.
			return car.AddComponent<BoxCollider>();
		}

		[Fact]
		public void CountdownSpreadsTheCoinsAndTheCarCollectsThem()
		{
			CollectibleManager manager = Make("CollectibleManager").AddComponent<CollectibleManager>();
			StandardItemPAlgorithm coins = Coins(20);

			Send(StandardItemPAlgorithm.RESET_COLLECTIBLES);

			// 30 active coins shared by the coin frequencies of CoinModel.xml: 40, 30, 20 and 10 %.
			Assert.Equal(new[] { 12, 9, 6, 3 }, Array.ConvertAll(CoinValues, value => Active(coins, value)));
			Pickup coin = Array.Find(coins.GetComponentsInChildren<Pickup>(), p => p.collectibleType == CollectibleType.Standard_50);
			// SendMessage calls OnTriggerEnter directly with the car's collider, without the
			// physics step.
			coin.SendMessage("OnTriggerEnter", CarBody());

			Assert.False(coin.gameObject.activeSelf);
			// Both counters are static, read through the type; the algorithm and the manager each
			// record the same one collected coin.
			Assert.Equal(1, StandardItemPAlgorithm.COLLECTIBLE_COUNT);
			Assert.Equal(new[] { CollectibleType.Standard_50 }, coins.collectedItems);
			Assert.Equal(1, CollectibleManager.COLLECTIBLE_COUNT);
			Assert.Equal(new[] { CollectibleType.Standard_50 }, manager.collectedItems);
		}

		[Fact]
		public void TooFewCoinsOfAValueAreAllKept()
		{
			StandardItemPAlgorithm coins = Coins(2);
			Send(StandardItemPAlgorithm.RESET_COLLECTIBLES);
			// Two coins per value are fewer than the 12, 9, 6 and 3 the shares call for, so both
			// coins of every value stay active.
			Assert.Equal(new[] { 2, 2, 2, 2 }, Array.ConvertAll(CoinValues, value => Active(coins, value)));
		}

		[Fact]
		public void EachCoinValueKeepsExactlyItsShareOfTheActiveCoins()
		{
			StandardItemPAlgorithm coins = Coins(20);
			// 15 × 40, 30, 20 and 10 % gives 6, 4.5, 3 and 1.5. The expected 6, 4, 3 and 1 drop
			// the fractions, for 14 active coins.
			coins.activeCoins = 15;
			Send(StandardItemPAlgorithm.RESET_COLLECTIBLES);
			Assert.Equal(new[] { 6, 4, 3, 1 }, Array.ConvertAll(CoinValues, value => Active(coins, value)));
		}

		[Fact]
		public void RaceEndClosesTheCoinsAndResetStartsThemOver()
		{
			StandardItemPAlgorithm coins = Coins(20);
			Send(StandardItemPAlgorithm.RESET_COLLECTIBLES);
			Pickup coin = coins.GetComponentsInChildren<Pickup>()[0];
			coin.SendMessage("OnTriggerEnter", CarBody());

			// RACE_ENDED turns off every coin's collider, the collected one included.
			Send(Common.RACE_ENDED);
			foreach (Transform child in coins.transform)
				Assert.False(child.collider.enabled);

			// A reset clears the counter and the list, spreads the same 12, 9, 6 and 3 again, and
			// turns the colliders back on.
			Send(StandardItemPAlgorithm.RESET_COLLECTIBLES);
			Assert.Equal(0, StandardItemPAlgorithm.COLLECTIBLE_COUNT);
			Assert.Empty(coins.collectedItems);
			Assert.Equal(new[] { 12, 9, 6, 3 }, Array.ConvertAll(CoinValues, value => Active(coins, value)));
			foreach (Transform child in coins.transform)
				Assert.True(child.collider.enabled);
		}

		[Fact]
		public void PickupHidesAndShowsOnItsMessages()
		{
			GameObject coin = Make("Coin");
			coin.AddComponent<Pickup>();

			// The coin answers the broadcast tokens on its own, with no algorithm above it.
			Send(Pickup.HIDE_COLLECTIBLE);
			Assert.False(coin.activeSelf);
			Send(Pickup.SHOW_COLLECTIBLE);
			Assert.True(coin.activeSelf);
		}

		[Fact]
		public void HitCactusFallsApartAndIsPutBackOnReset()
		{
			GameObject cactus = Inactive("Cactus");
			cactus.transform.position = new Vector3(10, 0, 10);
			cactus.AddComponent<BoxCollider>();
			cactus.AddComponent<AudioSource>();
			GameObject piece = Make("Piece", cactus.transform);
			piece.transform.position = new Vector3(10, 2, 10);
			// The cactus and its piece start at (10, 0, 10) and (10, 2, 10) with the piece
			// kinematic; the reset must bring back these values.
			piece.AddComponent<Rigidbody>().isKinematic = true;
			cactus.AddComponent<CactusRagBehaviour>();
			cactus.SetActive(true);
			GameObject managerObject = Inactive("Destructibles");
			managerObject.AddComponent<DestructibleManager>().cactuses = new[] { cactus };
			managerObject.SetActive(true);
			Frames(1);

			// The hit frees the piece from kinematic control and starts the cactus's sound.
			cactus.SendMessage("OnTriggerEnter", CarBody());
			Assert.False(piece.rigidbody.isKinematic);
			Assert.True(cactus.audio.isPlaying);
			// Both objects are moved so the reset has something to undo.
			piece.transform.position = new Vector3(14, 0, 9);
			cactus.transform.position = new Vector3(12, 0, 10);
			// 10.1 s after the hit the cactus has been deactivated.
			Seconds(10.1f);
			Assert.False(cactus.activeSelf);

			// The reset reactivates the cactus and restores both positions and the piece's
			// kinematic flag.
			EventManagerGameGUI.BroadcastResetDestructible();

			Assert.True(cactus.activeSelf);
			Assert.Equal(new Vector3(10, 0, 10), cactus.transform.position);
			Assert.Equal(new Vector3(10, 2, 10), piece.transform.position);
			Assert.True(piece.rigidbody.isKinematic);
		}

		[Fact]
		public void CactusResetSoonAfterTheHitStaysOnTheTrack()
		{
			GameObject cactus = Inactive("Cactus");
			cactus.AddComponent<AudioSource>();
			cactus.AddComponent<CactusRagBehaviour>();
			cactus.SetActive(true);
			GameObject managerObject = Inactive("Destructibles");
			managerObject.AddComponent<DestructibleManager>().cactuses = new[] { cactus };
			managerObject.SetActive(true);
			Frames(1);

			cactus.SendMessage("OnTriggerEnter", CarBody());
			// The reset comes 5 s after the hit, and the check 6 s later, 11 s in all, is past the
			// 10.1 s that hid the cactus in the test above. The cactus staying active shows the
			// reset cancels the pending removal.
			Seconds(5f);
			EventManagerGameGUI.BroadcastResetDestructible();
			Seconds(6f);
			Assert.True(cactus.activeSelf);
		}

		[Fact]
		public void CrateSoundsWhenHitAndIsRestoredHiddenAndShownThroughTheGuiEvents()
		{
			GameObject crate = Inactive("Crate");
			crate.transform.position = new Vector3(5, 1, 5);
			crate.AddComponent<Rigidbody>();
			crate.AddComponent<MeshRenderer>();
			crate.AddComponent<BoxCollider>();
			crate.AddComponent<AudioSource>();
			crate.AddComponent<CrateSmashSoundFX>();
			crate.AddComponent<Destructible>();
			crate.SetActive(true);
			Frames(1);

			// A collision from an object not tagged Player plays nothing; only the car's collision
			// does.
			crate.SendMessage("OnCollisionEnter", new Collision(Make("Rock").transform));
			Assert.False(crate.audio.isPlaying);
			crate.SendMessage("OnCollisionEnter", new Collision(CarBody().transform));
			Assert.True(crate.audio.isPlaying);

			// The crate is moved and rotated, then the reset puts it back at (5, 1, 5) with the
			// identity rotation.
			crate.transform.position = new Vector3(8, 0, 6);
			crate.transform.rotation = Quaternion.Euler(0, 45, 90);
			EventManagerGameGUI.BroadcastResetDestructible();
			Assert.Equal(new Vector3(5, 1, 5), crate.transform.position);
			Assert.Equal(Quaternion.identity, crate.transform.rotation);

			// Hide with false turns off the renderer, collider and gravity together, and Hide with
			// true turns all three back on.
			EventManagerGameGUI.BroadcastHideDestructible(false);
			Assert.False(crate.renderer.enabled || crate.collider.enabled || crate.rigidbody.useGravity);
			EventManagerGameGUI.BroadcastHideDestructible(true);
			Assert.True(crate.renderer.enabled && crate.collider.enabled && crate.rigidbody.useGravity);

			// Show toggles the whole object's active state.
			EventManagerGameGUI.BroadcastShowDestructible(false);
			Assert.False(crate.activeSelf);
			EventManagerGameGUI.BroadcastShowDestructible(true);
			Assert.True(crate.activeSelf);
		}

		[Fact]
		public void RandomBoostSharesEachDrawnValueAcrossThreeCalls()
		{
			float[] x = new float[6];
			float[] y = new float[6];
			for (int i = 0; i < 6; i++)
			{
				x[i] = RandomBoostGenerator.GetrandomBoostX();
				y[i] = RandomBoostGenerator.GetrandomBoostY();
			}
			// Values repeat in runs of three: calls 0 to 2 share one draw and calls 3 to 5
			// another.
			Assert.Equal(new[] { x[0], x[0], x[0], x[3], x[3], x[3] }, x);
			Assert.Equal(new[] { y[0], y[0], y[0], y[3], y[3], y[3] }, y);
			// The second draw differs from the first, checked on x.
			Assert.NotEqual(x[0], x[3]);
			// x falls in 0.2 to 0.6 and y in 0.1 to 0.5.
			Assert.InRange(x[0], 0.2f, 0.6f);
			Assert.InRange(y[0], 0.1f, 0.5f);
		}
	}
}
