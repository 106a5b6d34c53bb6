// Stand-in for the engine's Android bridge (UnityEngine.AndroidJNI, AndroidJavaClass,
// AndroidJavaObject) and, through it, for the game's Android plugin, whose only call is an
// installation check. Licence and installation checks stay in force: there is no plugin here to
// vouch for the installation, so this stand-in always refuses. The game asks the plugin's static
// bool check and logs its negation as "Installation valid", so the check answers true and the
// installation is reported as not valid. Any other call answers default(T).

namespace UnityEngine
{
	public static class AndroidJNI
	{
		/// <summary>There is no Java VM to attach to; 0, as on success.</summary>
		public static int AttachCurrentThread() { return 0; }
	}

	public class AndroidJavaObject
	{
		/// <summary>Always refuses: a bool check answers true (installation not valid), anything else default(T).</summary>
		public T CallStatic<T>(string methodName)
		{
			if (typeof(T) == typeof(bool)) return (T)(object)true;
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
