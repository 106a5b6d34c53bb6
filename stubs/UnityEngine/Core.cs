// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour
// and Transform, written from the game's calls. Destroyed objects compare equal to null, Destroy
// takes effect at the end of the frame, Instantiate copies a whole hierarchy. The life cycle and
// the frame loop that drive these objects are in CoreLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public enum PrimitiveType
	{
		Cube
	}

	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;
		/// <summary>Set while its OnDisable/OnDestroy run, so that it is not destroyed twice.</summary>
		internal bool m_dying;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		/// <summary>A destroyed object equals null (and any other destroyed object).</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && m_destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			if (m_destroyed) return "null";
			return name + " (" + GetType().FullName + ")";
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_destroyed = false;
			copy.m_dying = false;
			return copy;
		}

		/// <summary>Removes the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj);
		}

		/// <summary>Keeps the object's root (a component's: its object's root) through level loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (IsNull(go)) return;
			go.transform.root.gameObject.m_keep = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, false, default(Vector3), default(Quaternion));
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			return found.Length > 0 ? (T)found[0] : null;
		}

		/// <summary>
		/// The live objects of that type in the scene: game objects active in the hierarchy and the
		/// components on them. The array's element type is the type asked for.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.s_gameObjects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		readonly Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_keep;
		string m_tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			Engine.Attach(this, m_transform);
			Engine.s_gameObjects.Add(this);
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public bool activeSelf { get { return m_activeSelf; } }

		/// <summary>Active itself and all its parents, and in the scene (an asset never is).</summary>
		public bool activeInHierarchy
		{
			get { return !m_destroyed && !m_isAsset && ActiveChain; }
		}

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
					if (!t.gameObject.m_activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			if (before != activeInHierarchy) Engine.SyncHierarchy(this);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a new component; a behaviour on an active object gets Awake and OnEnable at once.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + componentType + " to " + name);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Engine.Attach(this, c);
			if (c is MonoBehaviour) Engine.Sync((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T) found.Add((T)(object)c);
			return found.ToArray();
		}

		/// <summary>Those on this object and below it, depth first, among active objects unless inactive ones are asked for too.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, found, includeInactive);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, List<T> found, bool includeInactive)
		{
			if (!includeInactive && !go.ActiveChain) return;
			foreach (Component c in go.m_components)
				if (!c.m_destroyed && c is T) found.Add((T)(object)c);
			foreach (Transform child in go.m_transform.m_children)
				CollectInChildren(child.gameObject, found, includeInactive);
		}

		/// <summary>Calls the named method on every MonoBehaviour of this object, whatever its visibility.</summary>
		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, false, null);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, true, value);
		}

		/// <summary>
		/// An active object by name, or by path "a/b/c" (each part a child of the one before;
		/// a leading "/" means the first part is a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject go in Engine.s_gameObjects.ToArray())
			{
				if (go.m_destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
				if (rootOnly && !ReferenceEquals(go.m_transform.m_parent, null)) continue;
				Transform found = Transform.FindPath(go.m_transform, parts, 1, true);
				if (!ReferenceEquals(found, null)) return found.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>The first active object with the tag, else null.</summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.s_gameObjects.ToArray())
				if (!go.m_destroyed && go.m_tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		/// <summary>An object with a renderer and a box collider.</summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform
		{
			get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.transform; }
		}

		/// <summary>The name of its game object.</summary>
		public override string name
		{
			get { return ReferenceEquals(m_gameObject, null) ? base.name : m_gameObject.name; }
			set
			{
				if (ReferenceEquals(m_gameObject, null)) base.name = value;
				else m_gameObject.name = value;
			}
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T GetComponent<T>()
		{
			return ReferenceEquals(m_gameObject, null) ? default(T) : m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return ReferenceEquals(m_gameObject, null) ? new T[0] : m_gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return ReferenceEquals(m_gameObject, null) ? new T[0] : m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		/// <summary>Switching it on or off on an active object calls OnEnable or OnDisable.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour && !ReferenceEquals(m_gameObject, null)) Engine.Sync((MonoBehaviour)this);
			}
		}
	}

	/// <summary>
	/// Position, rotation and scale relative to the parent, and the parent and children. World values
	/// go through the parent chain.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		/// <summary>Setting it keeps the world position, rotation and (roughly) scale.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (!ReferenceEquals(t.m_parent, null)) t = t.m_parent;
				return t;
			}
		}

		internal void SetParent(Transform newParent, bool keepWorld)
		{
			if (ReferenceEquals(newParent, m_parent)) return;
			for (Transform t = newParent; !ReferenceEquals(t, null); t = t.m_parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Transform.parent: " + name + " cannot be put under itself or its own child");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;

			if (!ReferenceEquals(m_parent, null)) Engine.RemoveRef(m_parent.m_children, this);
			m_parent = newParent;
			if (!ReferenceEquals(newParent, null)) newParent.m_children.Add(this);

			if (keepWorld)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = ReferenceEquals(m_parent, null) ? new Vector3(1f, 1f, 1f) : m_parent.lossyScale;
				m_localScale = CoreMath.DivideScale(worldScale, parentScale);
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.SyncHierarchy(gameObject);
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		/// <summary>A child by name, or a descendant by path "a/b/c"; inactive ones too.</summary>
		public Transform Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			return FindPath(this, parts, 0, false);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		internal static Transform FindPath(Transform from, string[] parts, int index, bool activeOnly)
		{
			if (index == parts.Length) return from;
			foreach (Transform child in from.m_children)
			{
				if (child.gameObject.name != parts[index]) continue;
				if (activeOnly && !child.gameObject.activeInHierarchy) continue;
				Transform found = FindPath(child, parts, index + 1, activeOnly);
				if (!ReferenceEquals(found, null)) return found;
			}
			return null;
		}

		/// <summary>Enumerates the children (as they are when the loop starts).</summary>
		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = ReferenceEquals(m_parent, null) ? value : CoreMath.Inverse(m_parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				if (ReferenceEquals(m_parent, null)) return m_localScale;
				return CoreMath.Scale(m_parent.lossyScale, m_localScale);
			}
		}

		/// <summary>The world rotation as angles in degrees.</summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
		public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

		/// <summary>A direction from local space to world space (scale does not apply).</summary>
		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return CoreMath.Inverse(rotation) * direction;
		}

		/// <summary>A point from local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = m_localPosition + m_localRotation * CoreMath.Scale(m_localScale, point);
			return ReferenceEquals(m_parent, null) ? inParent : m_parent.TransformPoint(inParent);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = ReferenceEquals(m_parent, null) ? point : m_parent.InverseTransformPoint(point);
			return CoreMath.DivideScale(CoreMath.Inverse(m_localRotation) * (inParent - m_localPosition), m_localScale);
		}

		/// <summary>Turns the forward axis toward the target, with world up as up.</summary>
		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude < 1e-12f) return;
			rotation = CoreMath.LookRotation(direction, new Vector3(0f, 1f, 0f));
		}

		/// <summary>Turns by the angles (z, then x, then y), about the local axes or the world axes.</summary>
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * turn;
			else rotation = turn * rotation;
		}

		/// <summary>Turns by angle degrees about the axis, given in local space.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			m_localRotation = m_localRotation * CoreMath.AngleAxis(angle, axis);
		}

		/// <summary>Moves by the translation, along the local axes or the world axes.</summary>
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.World) position = position + translation;
			else position = position + TransformDirection(translation);
		}
	}

	/// <summary>The few rotation and scale helpers the transform needs.</summary>
	internal static class CoreMath
	{
		internal static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		/// <summary>Component by component; a zero scale gives zero.</summary>
		internal static Vector3 DivideScale(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1e-20f) return Quaternion.identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		internal static Vector3 Normalize(Vector3 v)
		{
			float length = (float)System.Math.Sqrt(v.sqrMagnitude);
			return length < 1e-10f ? Vector3.zero : v * (1f / length);
		}

		internal static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			Vector3 n = Normalize(axis);
			double half = degrees * System.Math.PI / 360.0;
			float s = (float)System.Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)System.Math.Cos(half));
		}

		/// <summary>The rotation whose z axis points along forward and whose y axis is as near up as it can be.</summary>
		internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = Normalize(forward);
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(new Vector3(0f, 0f, 1f), f);
			if (r.sqrMagnitude < 1e-10f) r = new Vector3(1f, 0f, 0f);
			r = Normalize(r);
			Vector3 u = Vector3.Cross(f, r);
			// The rotation matrix has r, u and f as its columns.
			double m00 = r.x, m01 = u.x, m02 = f.x;
			double m10 = r.y, m11 = u.y, m12 = f.y;
			double m20 = r.z, m21 = u.z, m22 = f.z;
			double trace = m00 + m11 + m22;
			double x, y, z, w;
			if (trace > 0)
			{
				double s = System.Math.Sqrt(trace + 1.0) * 2;
				w = 0.25 * s;
				x = (m21 - m12) / s;
				y = (m02 - m20) / s;
				z = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = System.Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				w = (m21 - m12) / s;
				x = 0.25 * s;
				y = (m01 + m10) / s;
				z = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = System.Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				w = (m02 - m20) / s;
				x = (m01 + m10) / s;
				y = 0.25 * s;
				z = (m12 + m21) / s;
			}
			else
			{
				double s = System.Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				w = (m10 - m01) / s;
				x = (m02 + m20) / s;
				y = (m12 + m21) / s;
				z = 0.25 * s;
			}
			return new Quaternion((float)x, (float)y, (float)z, (float)w);
		}
	}
}
