// Stand-in for the engine's device, renderer and physics types (UnityEngine): audio, cameras,
// renderers and materials, rigid bodies and colliders, particles, animation, the legacy GUI and
// gizmos, and the asset bundle download (WWW, Caching, AssetBundle). They hold their state and
// nothing more: no sound is played, nothing is drawn, no physics world moves anything, and
// Physics.Raycast/Linecast find nothing. Only WWW does real work: it downloads over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	// ---- Audio ----

	public class AudioClip : Object
	{
		/// <summary>Seconds. Settable so a host or a test can make a clip of a given length (stand-in only).</summary>
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public int timeSamples { get; set; }
		public float volume { get; set; } = 1f;

		public void Play() { isPlaying = true; }

		public void Pause() { isPlaying = false; }

		public void Stop()
		{
			isPlaying = false;
			timeSamples = 0;
		}

		/// <summary>Nothing is heard; the source's own clip and state are untouched.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	// ---- Cameras and rendering ----

	public class Camera : Behaviour
	{
		Rect? m_pixelRect;

		public float fieldOfView { get; } = 60f;
		public float nearClipPlane { get; } = 0.3f;

		/// <summary>Width over height: the screen's.</summary>
		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>The part of the screen drawn on: the whole screen until set.</summary>
		public Rect pixelRect
		{
			get { return m_pixelRect ?? new Rect(0f, 0f, Screen.width, Screen.height); }
			set { m_pixelRect = value; }
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object found in FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}
	}

	public class Shader : Object
	{
		/// <summary>A shader object with that name.</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
		}

		public Color color { get; set; } = Color.white;

		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }

		/// <summary>The texture set under "_MainTex".</summary>
		public Texture mainTexture
		{
			get
			{
				Texture texture;
				m_textures.TryGetValue("_MainTex", out texture);
				return texture;
			}
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];

		public bool enabled { get; set; } = true;

		/// <summary>The first material; a renderer without one gets a plain material on first use.</summary>
		public Material material
		{
			get
			{
				if (m_materials.Length == 0) m_materials = new Material[] { new Material(null) };
				return m_materials[0];
			}
			set
			{
				if (m_materials.Length == 0) m_materials = new Material[1];
				m_materials[0] = value;
			}
		}

		/// <summary>A copy of the material slots; setting replaces them all.</summary>
		public Material[] materials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Keeps the points, colours and widths it is given.</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		Color m_startColor = Color.white;
		Color m_endColor = Color.white;
		float m_startWidth = 1f;
		float m_endWidth = 1f;

		public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }

		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }

		public void SetColors(Color start, Color end)
		{
			m_startColor = start;
			m_endColor = end;
		}

		public void SetWidth(float start, float end)
		{
			m_startWidth = start;
			m_endWidth = end;
		}
	}

	public class Projector : Behaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}

	// ---- Physics ----

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		/// <summary>No physics world runs, so the torque turns nothing.</summary>
		public void AddTorque(float x, float y, float z) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public class WheelCollider : Collider
	{
		public Vector3 center { get; }
		public float radius { get; set; }
		public float rpm { get; }
		public float steerAngle { get; }
		public float suspensionDistance { get; set; }

		/// <summary>
		/// Stand-in only: no physics world runs, so the ground contact is what a host or a test
		/// gives the wheel here; none (an empty hit) until then.
		/// </summary>
		public WheelHit groundHit { get; set; }

		/// <summary>The ground contact set in groundHit: true when it has a collider.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = groundHit;
			return hit.collider != null;
		}
	}

	public struct WheelHit
	{
		public Collider collider { get; set; }
		public float forwardSlip { get; }
		public float sidewaysSlip { get; set; }
		public Vector3 normal { get; set; }
		public Vector3 point { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; }
		public float distance { get; }
		public Vector3 point { get; }
	}

	/// <summary>What OnCollisionEnter receives; a host or a test that sends the message builds it.</summary>
	public class Collision
	{
		/// <summary>Stand-in only: the collision with the object whose transform is given.</summary>
		public Collision(Transform transform)
		{
			this.transform = transform;
		}

		public Transform transform { get; private set; }
	}

	/// <summary>There is no physics world: rays and lines hit nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	// ---- Particles ----

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		/// <summary>There are no particles to remove.</summary>
		public void Clear() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
		public float minSize { get; set; }
		public float maxSize { get; set; }
	}

	// ---- Animation ----

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		/// <summary>Seconds. Settable so a host or a test can give a clip its length (stand-in only).</summary>
		public float length { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
	}

	/// <summary>Holds a state per clip name; nothing is animated.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

		/// <summary>The state of the named clip, made on first use.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_states.TryGetValue(name, out state))
				{
					state = new AnimationState();
					m_states[name] = state;
				}
				return state;
			}
		}

		public void Play() { }

		public void Play(string animation) { }

		public void Stop() { }

		public void CrossFade(string animation) { }
	}

	// ---- Legacy GUI and gizmos: nothing is drawn ----

	public class GUIText : Behaviour
	{
		public string text { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }

		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	// ---- Asset bundles and their download ----

	/// <summary>
	/// The download cache: the URL and version of each bundle fetched by WWW.LoadFromCacheOrDownload,
	/// kept in memory.
	/// </summary>
	public static class Caching
	{
		static readonly HashSet<string> s_stored = new HashSet<string>();

		public static bool ready { get { return true; } }

		public static bool CleanCache()
		{
			lock (s_stored) s_stored.Clear();
			return true;
		}

		internal static bool Has(string url, int version)
		{
			lock (s_stored) return s_stored.Contains(version + " " + url);
		}

		internal static void Store(string url, int version)
		{
			lock (s_stored) s_stored.Add(version + " " + url);
		}
	}

	/// <summary>
	/// A download over HTTP, run in the background; the game polls progress, isDone and error.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient();
		static readonly Dictionary<string, AssetBundle> s_served = new Dictionary<string, AssetBundle>();

		string m_url;
		volatile bool m_isDone;
		volatile float m_progress;
		volatile string m_error;
		AssetBundle m_assetBundle;

		/// <summary>
		/// The bundle at url: from the cache when this URL and version are stored there, otherwise
		/// downloaded, and stored once the download succeeds.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW();
			www.m_url = url;
			if (Caching.Has(url, version))
				www.Finish(null);
			else
				Task.Run(() => www.Download(url, version));
			return www;
		}

		async Task Download(string url, int version)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
				{
					if (!response.IsSuccessStatusCode)
					{
						Finish((int)response.StatusCode + " " + response.ReasonPhrase);
						return;
					}
					long? total = response.Content.Headers.ContentLength;
					using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
					{
						byte[] buffer = new byte[81920];
						long received = 0;
						int read;
						while ((read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
						{
							received += read;
							if (total > 0) m_progress = Math.Min(1f, (float)received / total.Value);
						}
						Caching.Store(url, version);
						Finish(null);
					}
				}
			}
			catch (Exception e)
			{
				Finish(e.Message);
			}
		}

		void Finish(string error)
		{
			m_error = error;
			m_progress = 1f;
			m_isDone = true;
		}

		/// <summary>0..1 while downloading; 1 once done.</summary>
		public float progress { get { return m_progress; } }

		public bool isDone { get { return m_isDone; } }

		/// <summary>Null while downloading and on success; the failure or the HTTP status otherwise.</summary>
		public string error { get { return m_error; } }

		/// <summary>Stand-in only: the bundle that a download of url gives; the bytes are still fetched over HTTP.</summary>
		public static void Serve(string url, AssetBundle bundle)
		{
			lock (s_served) s_served[url] = bundle;
		}

		/// <summary>A bundle for the download once done without error, else null: the one served for its URL, or an empty one.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				lock (this)
				{
					if (m_assetBundle == null && m_isDone && m_error == null)
					{
						AssetBundle served;
						lock (s_served) s_served.TryGetValue(m_url, out served);
						m_assetBundle = served ?? new AssetBundle();
					}
					return m_assetBundle;
				}
			}
		}
	}

	/// <summary>
	/// The engine's own bundle format is not read: a bundle holds only the assets a host or a test
	/// adds to it by name.
	/// </summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

		/// <summary>Stand-in only: an empty bundle.</summary>
		public AssetBundle()
		{
		}

		/// <summary>Stand-in only: puts an asset in the bundle under a name.</summary>
		public void Add(string name, Object asset) { m_assets[name] = asset; }

		public bool Contains(string name) { return m_assets.ContainsKey(name); }

		/// <summary>The named asset when it is of the type asked for, else null.</summary>
		public Object Load(string name, Type type)
		{
			Object asset;
			if (m_assets.TryGetValue(name, out asset) && type.IsInstanceOfType(asset)) return asset;
			return null;
		}

		/// <summary>A request that is already done, holding what Load gives.</summary>
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
			isDone = true;
			progress = 1f;
		}

		public Object asset { get; private set; }
	}
}
