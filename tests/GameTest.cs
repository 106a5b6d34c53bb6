using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BrakeToWinModel;
using CaltaNex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrakeToWin.Tests
{
	/// <summary>
	/// Base of every test: the game keeps its state in statics and on disk, so each test starts
	/// from a fresh persistent data folder, an empty scene and the statics as they were at load.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = Snapshot();

		protected readonly string dataPath;
		/// <summary>Standard error of the test: the stand-in logs there what a message method threw.</summary>
		protected readonly StringWriter errors = new StringWriter();
		/// <summary>Set by a test whose path logs an exception on purpose.</summary>
		protected bool exceptionsExpected;
		readonly TextWriter standardError = Console.Error;

		protected GameTest()
		{
			dataPath = Path.Combine(Path.GetTempPath(), "btw-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
			FrameLoop.Reset();
			Social.Reset();
			Console.SetError(errors);
			foreach (KeyValuePair<FieldInfo, object> entry in initialStatics)
			{
				if (entry.Value is IDictionary dictionary) dictionary.Clear();
				else if (entry.Value is IList list && !(entry.Value is Array)) list.Clear();
				else entry.Key.SetValue(null, entry.Value);
			}
		}

		public virtual void Dispose()
		{
			// Finalizers that reach the game's models run now, not on their own thread during the next test.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			FrameLoop.Reset();
			Console.SetError(standardError);
			try { Directory.Delete(dataPath, true); } catch (IOException) { }
			if (!exceptionsExpected) Assert.DoesNotContain("Exception: ", errors.ToString());
		}

		static List<KeyValuePair<FieldInfo, object>> Snapshot()
		{
			List<KeyValuePair<FieldInfo, object>> fields = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(LaunchContextBehaviour).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters) continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral || field.IsInitOnly) continue;
					object value = typeof(Delegate).IsAssignableFrom(field.FieldType) ? null : field.GetValue(null);
					fields.Add(new KeyValuePair<FieldInfo, object>(field, value));
				}
			}
			return fields;
		}

		protected static void Frames(int count) { FrameLoop.RunFrames(count); }

		protected static void Seconds(float seconds) { FrameLoop.RunSeconds(seconds); }

		/// <summary>A scene object named as the scene names it, under its parent.</summary>
		protected static GameObject Make(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			return go;
		}

		/// <summary>A scene object made inactive, to be activated once its fields are set.</summary>
		protected static GameObject Inactive(string name, Transform parent = null)
		{
			GameObject go = Make(name, parent);
			go.SetActive(false);
			return go;
		}

		/// <summary>The child at the path below parent (made where missing) with a T (added where missing).</summary>
		protected static T Part<T>(string path, Transform parent) where T : Component
		{
			Transform t = parent;
			foreach (string part in path.Split('/'))
			{
				Transform found = t.Find(part);
				t = found != null ? found : Make(part, t).transform;
			}
			T existing = t.gameObject.GetComponent<T>();
			return existing != null ? existing : t.gameObject.AddComponent<T>();
		}

		/// <summary>The text of the label at the path below root.</summary>
		protected static string Text(Component root, string path)
		{
			return root.transform.Find(path).GetComponent<UILabel>().text;
		}

		protected static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
		{
			Assert.True((expected - actual).sqrMagnitude < within * within, "expected " + expected + ", got " + actual);
		}

		// The game's models, got the way the game gets them.
		private protected static GameSystem Game { get { return ModelLocator.GetModelInstance<GameSystem>() as GameSystem; } }
		private protected static MessageSystem Messages { get { return ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; } }
		protected static PlayerResourceManager PlayerResources { get { return ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager; } }
		protected static LapTimeModel LapTimes { get { return ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel; } }

		/// <summary>A message through the game's MessageSystem, sent by no scene object.</summary>
		protected static void Send(string token, object payload = null)
		{
			Messages.DispatchMessage(token, null, payload);
		}

		/// <summary>The menu state set and told, as the menu's controllers do.</summary>
		private protected static void ChangeMenuState(GameSystem.GameMenuState state)
		{
			Game.CurrentMenuState = state;
			Send(Common.MENU_STATE_CHANGE, state);
		}

		/// <summary>Every message the game's MessageSystem sends from now on, in order.</summary>
		protected static List<Message> Listen()
		{
			List<Message> heard = new List<Message>();
			Messages.OnGenericMessage += heard.Add;
			return heard;
		}

		/// <summary>The payloads of the heard messages with the token, in order.</summary>
		protected static List<object> Sent(List<Message> heard, string token)
		{
			return heard.FindAll(m => m.token == token).ConvertAll(m => m.message);
		}

		/// <summary>A profile loaded the way the profile screen loads it.</summary>
		protected static void LoadProfile(Common.Profiles profile = Common.Profiles.profileOne)
		{
			(ModelLocator.GetModelInstance<GameInitialiser>() as GameInitialiser).LoadProfile(profile);
		}

		/// <summary>The persistent root of the first scene, whose Update drives the update tick; analytics on it when asked.</summary>
		protected static LaunchContextBehaviour MakeLauncher(bool analytics = false)
		{
			GameObject root = Inactive("ContextLauncher");
			LaunchContextBehaviour launcher = root.AddComponent<LaunchContextBehaviour>();
			if (analytics) root.AddComponent<BTWGA>().googleAnalytics = root.AddComponent<GoogleAnalyticsV3>();
			root.SetActive(true);
			return launcher;
		}

		protected static AudioClip Clip(string name, float length = 60f)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = length;
			return clip;
		}

		/// <summary>The splash scene's sound object: five sources and the sounds of its inspector list (clip, type, clip, type...).</summary>
		protected static AudioSource[] MakeSoundContainer(params object[] clipsAndTypes)
		{
			GameObject go = Inactive("SoundManager");
			for (int i = 0; i < 5; i++) go.AddComponent<AudioSource>();
			SoundManagerContainer container = go.AddComponent<SoundManagerContainer>();
			container.trackTransitionVolume = 0.3f;
			container.soundsInGame = new SoundDataModel[clipsAndTypes.Length / 2];
			for (int i = 0; i < container.soundsInGame.Length; i++)
			{
				container.soundsInGame[i] = new SoundDataModel();
				container.soundsInGame[i].audioClip = (AudioClip)clipsAndTypes[2 * i];
				container.soundsInGame[i].typeOfClip = (SoundManagerContainer.SoundType)clipsAndTypes[2 * i + 1];
			}
			go.SetActive(true);
			Frames(1);
			return go.GetComponents<AudioSource>();
		}

		protected static UICamera MakeUICamera()
		{
			GameObject go = Make("UI Camera");
			go.tag = "UICamera";
			return go.AddComponent<UICamera>();
		}

		/// <summary>The main menu's home panel and the trophy as the menu scene holds them; needs the UI camera.</summary>
		protected static HomePanelController MakeHomePanel()
		{
			Make("SM_Trophy");
			GameObject panel = Inactive("Home Panel");
			panel.AddComponent<UIPanel>();
			Part<UISprite>("Right Side Panel Anchor/Right Side Panel/Game Center Button", panel.transform);
			Part<UISprite>("Right Side Panel Anchor/Right Side Panel/bg sprite - body", panel.transform);
			Part<UISprite>("Change Car Button", panel.transform);
			Part<UIButton>("Change Car Button", panel.transform);
			Make("Developer Console", panel.transform);
			HomePanelController home = panel.AddComponent<HomePanelController>();
			panel.SetActive(true);
			return home;
		}

		/// <summary>The profile screen's slots below the panel, one per profile, and its delete modal.</summary>
		protected static void MakeProfileSlots(Transform panel)
		{
			foreach (Common.Profiles profile in Enum.GetValues(typeof(Common.Profiles)))
			{
				Transform slot = Make(profile.ToString(), panel).transform;
				slot.gameObject.AddComponent<profileGUIItem>().profile = profile;
				Part<UISprite>("Profile Button", slot);
				Part<UIButton>("Profile Button", slot);
				Part<UILabel>("Profile Button/Label", slot);
				Part<UILabel>("Stats/Cash Label", slot);
				Part<UILabel>("Stats/XP Label", slot);
				Make("Delete Button", slot);
			}
			Part<UISprite>("Delete Profile Modal", panel);
		}
	}
}
