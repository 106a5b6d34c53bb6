// Stand-in for the engine's services (UnityEngine): Application (levels, paths, platform),
// Resources and TextAsset, ScriptableObject, Input and KeyCode, Screen, Display, SleepTimeout,
// PlayerPrefs, Debug and the inspector attributes. The members marked "stand-in only" are not the
// engine's API: they let a host or a test set what the engine would get from the player, the
// build settings or the asset store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public static class Application
	{
		static int s_targetFrameRate = -1;
		static string s_loadedLevelName = "";
		static readonly HashSet<string> s_levelsInBuild = new HashSet<string>();

		/// <summary>Frames per second for the frame loop's step; -1 (unset) means 30.</summary>
		public static int targetFrameRate
		{
			get { return s_targetFrameRate; }
			set { s_targetFrameRate = value; }
		}

		/// <summary>
		/// The folder named by the environment variable UNITY_PERSISTENT_DATA_PATH (read each time),
		/// else "PersistentData" under the working directory; made if missing.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The folder of the game's assemblies.</summary>
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
		}

		/// <summary>From the environment variable UNITY_PLATFORM (a RuntimePlatform name), else this machine's desktop player.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
				RuntimePlatform chosen;
				if (!string.IsNullOrEmpty(name) && Enum.TryParse(name.Trim(), true, out chosen) && Enum.IsDefined(typeof(RuntimePlatform), chosen))
					return chosen;
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static bool isEditor { get { return false; } }

		public static bool genuine { get { return true; } }

		public static bool genuineCheckAvailable { get { return false; } }

		/// <summary>Stand-in only: the name of the level last loaded ("" before any).</summary>
		public static string loadedLevelName { get { return s_loadedLevelName; } }

		/// <summary>Stand-in only: the levels of the build, as the build settings would list them; a host or a test fills it.</summary>
		public static HashSet<string> levelsInBuild { get { return s_levelsInBuild; } }

		/// <summary>Destroys now every root object not kept with DontDestroyOnLoad, and records the level's name.</summary>
		public static void LoadLevel(string name)
		{
			Engine.UnloadScene();
			s_loadedLevelName = name;
		}

		/// <summary>The level is loaded (as LoadLevel does) on the next frame; the operation is done then.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.LoadLevelLater(levelName);
		}

		/// <summary>Whether the level is in levelsInBuild.</summary>
		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return levelName != null && s_levelsInBuild.Contains(levelName);
		}

		/// <summary>Nothing is drawn, so the file is written empty; a relative name is under persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
			File.WriteAllBytes(path, new byte[0]);
		}

		internal static void Reset()
		{
			s_targetFrameRate = -1;
			s_loadedLevelName = "";
			s_levelsInBuild.Clear();
		}
	}

	/// <summary>
	/// Assets by path: those registered by a host or a test (the engine's asset store is not here),
	/// else text files under the Resources folder beside the game's assembly.
	/// </summary>
	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".xml", ".txt", ".bytes", ".json" };
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		/// <summary>
		/// The asset registered under the path when it is of the type (if one is given); else a
		/// TextAsset from Resources/path with .xml, .txt, .bytes or .json; else null.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			string key = Key(path);
			Object asset;
			if (s_assets.TryGetValue(key, out asset) && !asset.m_destroyed && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset)))
				return asset;
			if (systemTypeInstance != null && !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string extension in s_textExtensions)
			{
				string file = Path.Combine(folder, key + extension);
				if (!File.Exists(file)) continue;
				TextAsset text = new TextAsset(File.ReadAllText(file));
				text.name = Path.GetFileName(key);
				return text;
			}
			return null;
		}

		/// <summary>
		/// Stand-in only: makes the asset loadable under the path. A game object (or a component's
		/// object) leaves the scene and becomes an asset, like a prefab: no life cycle, not found by
		/// Find or FindObjectsOfType, still copied by Instantiate.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			s_assets[Key(path)] = asset;
			if (asset is GameObject) Engine.MakeAsset((GameObject)asset);
			else if (asset is Component && !ReferenceEquals(((Component)asset).gameObject, null)) Engine.MakeAsset(((Component)asset).gameObject);
		}

		static string Key(string path)
		{
			return path.Replace('\\', '/');
		}

		internal static void Clear()
		{
			foreach (Object asset in s_assets.Values)
				if (!ReferenceEquals(asset, null)) Engine.DestroyNow(asset);
			s_assets.Clear();
		}
	}

	public class TextAsset : Object
	{
		readonly string m_text;

		internal TextAsset(string text)
		{
			m_text = text;
		}

		public string text { get { return m_text; } }
	}

	public class ScriptableObject : Object
	{
	}

	public enum KeyCode
	{
		Space,
		L,
		X,
		RightControl,
		LeftControl
	}

	/// <summary>Keys and mouse as a host or a test sets them; nothing is read from a device.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

		/// <summary>Settable (stand-in only): where the host or a test puts the mouse.</summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>Stand-in only: the key goes down; GetKeyDown is true until the end of the next frame.</summary>
		public static void SetKeyDown(KeyCode key)
		{
			s_down.Add(key);
		}

		/// <summary>Stand-in only: the key comes up; GetKeyUp is true until the end of the next frame.</summary>
		public static void SetKeyUp(KeyCode key)
		{
			s_up.Add(key);
		}

		internal static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		static int s_width = Display.DefaultWidth;
		static int s_height = Display.DefaultHeight;
		// -2: the system's own setting, until the game chooses.
		static int s_sleepTimeout = -2;

		public static int width { get { return s_width; } }

		public static int height { get { return s_height; } }

		/// <summary>Seconds before the screen dims, or SleepTimeout.NeverSleep; only kept.</summary>
		public static int sleepTimeout
		{
			get { return s_sleepTimeout; }
			set { s_sleepTimeout = value; }
		}

		/// <summary>Keeps the size; there is no window.</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
		}

		internal static void Reset()
		{
			s_width = Display.DefaultWidth;
			s_height = Display.DefaultHeight;
			s_sleepTimeout = -2;
		}
	}

	/// <summary>The one display: 1280 x 720.</summary>
	public class Display
	{
		internal const int DefaultWidth = 1280;
		internal const int DefaultHeight = 720;
		static readonly Display s_main = new Display();

		Display()
		{
		}

		public static Display main { get { return s_main; } }

		public int systemWidth { get { return DefaultWidth; } }

		public int systemHeight { get { return DefaultHeight; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>Kept in PlayerPrefs.txt under persistentDataPath, read on first use for each folder, written on each change.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static string s_folder;
		static readonly Dictionary<string, float> s_floats = new Dictionary<string, float>();

		/// <summary>The value kept under the key, else 0.</summary>
		public static float GetFloat(string key)
		{
			Load();
			float value;
			return s_floats.TryGetValue(key, out value) ? value : 0f;
		}

		public static void SetFloat(string key, float value)
		{
			Load();
			s_floats[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, float> pair in s_floats)
				lines.Add(pair.Key + "\t" + pair.Value.ToString("R", CultureInfo.InvariantCulture));
			File.WriteAllLines(Path.Combine(s_folder, FileName), lines);
		}

		static void Load()
		{
			string folder = Application.persistentDataPath;
			if (folder == s_folder) return;
			s_folder = folder;
			s_floats.Clear();
			string path = Path.Combine(folder, FileName);
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int tab = line.LastIndexOf('\t');
				float value;
				if (tab > 0 && float.TryParse(line.Substring(tab + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					s_floats[line.Substring(0, tab)] = value;
			}
		}

		internal static void Reset()
		{
			s_folder = null;
			s_floats.Clear();
		}
	}

	/// <summary>Writes to the console: Log to standard output, warnings and errors to standard error.</summary>
	public static class Debug
	{
		/// <summary>True unless the environment variable UNITY_DEBUG_BUILD is "false" (a release build).</summary>
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") != "false"; } }

		public static void Log(object message)
		{
			Console.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + Text(message));
		}

		/// <summary>What a message method, invoke or coroutine threw: logged, and the frame goes on.</summary>
		internal static void LogExceptionInternal(Exception e)
		{
			Console.Error.WriteLine("Exception: " + e);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>Written [Range(min, max)] on a field; it only marks the field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}
}
