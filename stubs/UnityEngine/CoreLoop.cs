// Stand-in for the engine's behaviour life cycle and frame loop (UnityEngine): MonoBehaviour with
// its invokes and coroutines, the yield instructions, AsyncOperation and Time. FrameLoop is not the
// engine's API: it is the stand-in-only entry that a host or a test calls to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_onEnabled;
		internal bool m_started;
		internal bool m_startPending;

		/// <summary>Calls the named method (any visibility) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, 0f, false);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate, true);
		}

		public void CancelInvoke(string methodName)
		{
			if (methodName != null) Engine.CancelInvokes(this, methodName);
		}

		/// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: no routine given on " + name);
				return null;
			}
			if (!CanRunCoroutines()) return null;
			return Engine.StartCoroutine(this, routine, null);
		}

		/// <summary>Starts the named method (any visibility, returning IEnumerator) as a coroutine.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Engine.FindMessage(GetType(), methodName);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("StartCoroutine: no coroutine named " + methodName + " on " + name);
				return null;
			}
			if (!CanRunCoroutines()) return null;
			IEnumerator routine = (IEnumerator)Engine.Call(this, method, null);
			if (routine == null) return null;
			return Engine.StartCoroutine(this, routine, methodName);
		}

		bool CanRunCoroutines()
		{
			if (!m_destroyed && !ReferenceEquals(m_gameObject, null) && m_gameObject.activeInHierarchy) return true;
			Debug.LogError("StartCoroutine: " + name + " is not active, so the coroutine is not started");
			return false;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine != null) Engine.StopCoroutines(this, routine, null);
		}

		public void StopCoroutine(string methodName)
		{
			if (methodName != null) Engine.StopCoroutines(this, null, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>Resumes the coroutine once this many seconds of game time (Time.time) have passed.</summary>
	public sealed class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	/// <summary>Resumes the coroutine at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// A piece of work that finishes on a later frame; a coroutine that yields it resumes once isDone.
	/// Subclasses set isDone and progress, or override them.
	/// </summary>
	public class AsyncOperation
	{
		public virtual bool isDone { get; protected set; }

		public virtual float progress { get; protected set; }
	}

	/// <summary>A running coroutine; yield it from another coroutine to wait until it ends.</summary>
	public sealed class Coroutine
	{
		enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			Operation,
			OtherCoroutine
		}

		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_name;
		internal bool m_done;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		Wait m_wait;
		int m_waitFrame;
		long m_waitTick;
		double m_due;
		AsyncOperation m_operation;
		Coroutine m_other;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			m_owner = owner;
			m_routine = routine;
			m_name = name;
			m_stack.Push(routine);
		}

		/// <summary>
		/// Runs the routine to its next yield. A yielded IEnumerator runs inside it as a nested
		/// routine; when that ends, the outer one goes on at once.
		/// </summary>
		internal void Advance()
		{
			while (!m_done)
			{
				if (m_stack.Count == 0)
				{
					m_done = true;
					return;
				}
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogExceptionInternal(e);
					m_done = true;
					return;
				}
				if (m_done) return;
				if (!moved)
				{
					m_stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					m_stack.Push((IEnumerator)yielded);
					continue;
				}
				SetWait(yielded);
				return;
			}
		}

		void SetWait(object yielded)
		{
			m_waitFrame = Time.s_frameCount;
			m_waitTick = Engine.s_tick;
			m_operation = null;
			m_other = null;
			if (yielded is WaitForSeconds)
			{
				m_wait = Wait.Seconds;
				m_due = Time.s_time + ((WaitForSeconds)yielded).m_seconds;
			}
			else if (yielded is WaitForEndOfFrame)
				m_wait = Wait.EndOfFrame;
			else if (yielded is AsyncOperation)
			{
				m_wait = Wait.Operation;
				m_operation = (AsyncOperation)yielded;
			}
			else if (yielded is Coroutine)
			{
				m_wait = Wait.OtherCoroutine;
				m_other = (Coroutine)yielded;
			}
			else
				m_wait = Wait.NextFrame;
		}

		internal bool WaitsOnEndedCoroutine
		{
			get { return m_wait == Wait.OtherCoroutine && m_other.m_done; }
		}

		/// <summary>Whether the wait is over, in the coroutine phase or the end-of-frame phase that began at phaseTick.</summary>
		internal bool Ready(bool endOfFrame, long phaseTick)
		{
			if (m_wait == Wait.EndOfFrame) return endOfFrame && m_waitTick < phaseTick;
			if (endOfFrame) return false;
			bool laterFrame = Time.s_frameCount > m_waitFrame;
			switch (m_wait)
			{
				case Wait.Seconds:
					return laterFrame && Time.s_time + Engine.TimeEpsilon >= m_due;
				case Wait.Operation:
					return laterFrame && m_operation.isDone;
				case Wait.OtherCoroutine:
					return m_other.m_done && m_waitTick < phaseTick;
				default:
					return laterFrame;
			}
		}
	}

	/// <summary>Game time advanced by the frame loop (FrameLoop.Step), not by the clock.</summary>
	public static class Time
	{
		internal static double s_time;
		internal static double s_realtime;
		internal static float s_deltaTime;
		internal static int s_frameCount;
		internal static float s_timeScale = 1f;

		/// <summary>Seconds of game time (scaled) at the start of this frame.</summary>
		public static float time { get { return (float)s_time; } }

		/// <summary>This frame's step: 1 / Application.targetFrameRate (30 when unset), times timeScale.</summary>
		public static float deltaTime { get { return s_deltaTime; } }

		public static int frameCount { get { return s_frameCount; } }

		/// <summary>Seconds of frame time, not scaled.</summary>
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value; }
		}

		internal static void Reset()
		{
			s_time = 0;
			s_realtime = 0;
			s_deltaTime = 0f;
			s_frameCount = 0;
			s_timeScale = 1f;
		}
	}

	/// <summary>
	/// Stand-in only (not the engine's API): runs the game's frames. Each Step advances Time, finishes
	/// level loads asked for on an earlier frame, runs pending Starts, Update, coroutines, due
	/// invokes, the social service's answers, LateUpdate, OnGUI, end-of-frame coroutines, and then
	/// the destruction of the frame.
	/// </summary>
	public static class FrameLoop
	{
		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			float unscaled = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
			Time.s_deltaTime = unscaled * Time.s_timeScale;
			Time.s_time += Time.s_deltaTime;
			Time.s_realtime += unscaled;
			Time.s_frameCount++;

			Engine.s_tick++;
			Engine.CompleteLevelLoads();
			Engine.s_tick++;
			Engine.RunStarts();
			Engine.s_tick++;
			Engine.RunMessage("Update");
			Engine.ResumeCoroutines(false);
			Engine.RunInvokes();
			Social.RunAnswers();
			Engine.s_tick++;
			Engine.RunMessage("LateUpdate");
			Engine.s_tick++;
			Engine.RunMessage("OnGUI");
			Engine.ResumeCoroutines(true);
			Engine.s_tick++;
			Engine.ProcessDestroys();
			Input.EndFrame();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Step();
		}

		/// <summary>Runs frames until at least this many seconds of frame time (not scaled) have gone by.</summary>
		public static void RunSeconds(float seconds)
		{
			double start = Time.s_realtime;
			while (Time.s_realtime - start < seconds - Engine.TimeEpsilon) Step();
		}

		/// <summary>
		/// Back to a fresh start, for tests: every object is destroyed at once (kept ones too, with
		/// OnDisable and OnDestroy), all pending work dropped, Time at zero, and Input, Resources
		/// registrations, Screen, PlayerPrefs and Application state (level name, levelsInBuild,
		/// targetFrameRate) reset.
		/// </summary>
		public static void Reset()
		{
			Engine.DestroyAll();
			Resources.Clear();
			Engine.Clear();
			Time.Reset();
			Application.Reset();
			Screen.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Engine.RaiseReset();
		}
	}

	/// <summary>The registries, the life cycle and the per-frame work behind the public types.</summary>
	internal static class Engine
	{
		internal const double TimeEpsilon = 1e-5;

		sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string name;
			internal double due;
			internal float rate;
			internal bool repeat;
			internal long tick;
			internal bool cancelled;
		}

		/// <summary>Every live game object of the scene (not assets), in creation order.</summary>
		internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		/// <summary>Every live MonoBehaviour, in the order they were added.</summary>
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_pendingStarts = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<Object> s_pendingDestroys = new List<Object>();
		static readonly List<LevelLoadOperation> s_levelLoads = new List<LevelLoadOperation>();
		static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Counts the phases of the frames, so that a wait set during a phase is not over in that same phase.</summary>
		internal static long s_tick;

		/// <summary>Run by FrameLoop.Reset after its own work, for other stand-ins' static state.</summary>
		internal static event Action OnReset;

		internal static void RaiseReset()
		{
			if (OnReset != null) OnReset();
		}

		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (ReferenceEquals(list[i], item))
				{
					list.RemoveAt(i);
					return;
				}
			}
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
		}

		// ---- Messages ----

		const BindingFlags AnyInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>The parameterless instance method of that name, of the type or a base type, whatever its visibility.</summary>
		internal static MethodInfo FindMessage(Type type, string name)
		{
			MethodInfo found;
			if (s_messages.TryGetValue((type, name), out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
					{
						found = m;
						break;
					}
				}
			}
			s_messages[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the method; what it throws is logged, as the engine does, and the caller goes on.</summary>
		internal static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogExceptionInternal(e);
				return null;
			}
		}

		internal static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo method = FindMessage(mb.GetType(), name);
			return method == null ? null : Call(mb, method, null);
		}

		/// <summary>SendMessage: every MonoBehaviour of an active object that has the method gets the call.</summary>
		internal static void Send(GameObject go, string methodName, bool hasValue, object value)
		{
			if (go.m_destroyed || !go.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (ReferenceEquals(mb, null) || mb.m_destroyed) continue;
				MethodInfo method = FindReceiver(mb.GetType(), methodName, hasValue, value);
				if (method == null) continue;
				received = true;
				ParameterInfo[] parameters = method.GetParameters();
				object[] args = null;
				if (parameters.Length == 1)
				{
					Type p = parameters[0].ParameterType;
					args = new object[] { hasValue ? value : (p.IsValueType ? Activator.CreateInstance(p) : null) };
				}
				Call(mb, method, args);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + ": no receiver on " + go.name);
		}

		static MethodInfo FindReceiver(Type type, string name, bool hasValue, object value)
		{
			MethodInfo none = null;
			MethodInfo one = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] parameters = m.GetParameters();
					if (parameters.Length == 0)
					{
						if (none == null) none = m;
					}
					else if (parameters.Length == 1 && one == null && !parameters[0].ParameterType.IsByRef)
					{
						Type p = parameters[0].ParameterType;
						bool fits = !hasValue || (value == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(value));
						if (fits) one = m;
					}
				}
			}
			return hasValue ? (one ?? none) : (none ?? one);
		}

		// ---- Life cycle ----

		/// <summary>Brings every behaviour of the object and below it in line with its activity.</summary>
		internal static void SyncHierarchy(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour) Sync((MonoBehaviour)c);
			foreach (Transform child in go.transform.m_children.ToArray())
				SyncHierarchy(child.gameObject);
		}

		/// <summary>
		/// Awake the first time its object is active in the hierarchy; OnEnable when it comes to be
		/// active and enabled (and then a Start is due, once); OnDisable when it stops being so. An
		/// object that is not active loses its coroutines.
		/// </summary>
		internal static void Sync(MonoBehaviour mb)
		{
			if (mb.m_destroyed || mb.m_dying || ReferenceEquals(mb.m_gameObject, null)) return;
			GameObject go = mb.m_gameObject;
			if (!mb.m_awoken && go.activeInHierarchy)
			{
				mb.m_awoken = true;
				CallMessage(mb, "Awake");
				if (mb.m_destroyed || mb.m_dying) return;
			}
			bool running = go.activeInHierarchy && mb.m_enabled;
			if (running && !mb.m_onEnabled)
			{
				mb.m_onEnabled = true;
				if (!mb.m_started && !mb.m_startPending)
				{
					mb.m_startPending = true;
					s_pendingStarts.Add(mb);
				}
				CallMessage(mb, "OnEnable");
			}
			else if (!running && mb.m_onEnabled)
			{
				mb.m_onEnabled = false;
				CallMessage(mb, "OnDisable");
			}
			if (!go.activeInHierarchy) StopCoroutines(mb, null, null);
		}

		internal static void RunStarts()
		{
			for (int round = 0; round < 100 && s_pendingStarts.Count > 0; round++)
			{
				MonoBehaviour[] batch = s_pendingStarts.ToArray();
				s_pendingStarts.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_startPending = false;
					// One that is not running now gets its Start the next time OnEnable puts it back.
					if (mb.m_destroyed || mb.m_started || !mb.m_onEnabled) continue;
					mb.m_started = true;
					MethodInfo start = FindMessage(mb.GetType(), "Start");
					if (start == null) continue;
					object result = Call(mb, start, null);
					if (result is IEnumerator && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
						StartCoroutine(mb, (IEnumerator)result, "Start");
				}
			}
		}

		/// <summary>Update, LateUpdate or OnGUI on every started, enabled behaviour of an active object.</summary>
		internal static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_destroyed || !mb.m_started || !mb.m_onEnabled) continue;
				MethodInfo method = FindMessage(mb.GetType(), name);
				if (method != null) Call(mb, method, null);
			}
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine coroutine = new Coroutine(owner, routine, name);
			s_coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		/// <summary>Stops the owner's coroutines: those of that routine, or of that name, or all.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, string name)
		{
			foreach (Coroutine c in s_coroutines)
			{
				if (!ReferenceEquals(c.m_owner, owner)) continue;
				if (routine != null && !ReferenceEquals(c.m_routine, routine)) continue;
				if (name != null && c.m_name != name) continue;
				c.m_done = true;
			}
		}

		internal static void ResumeCoroutines(bool endOfFrame)
		{
			long phase = ++s_tick;
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				MonoBehaviour owner = c.m_owner;
				if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
				{
					c.m_done = true;
					continue;
				}
				if (c.Ready(endOfFrame, phase)) c.Advance();
			}
			// One that waits on a coroutine that ended in this pass goes on in the same frame.
			bool resumed = !endOfFrame;
			for (int round = 0; resumed && round < 100; round++)
			{
				resumed = false;
				foreach (Coroutine c in s_coroutines.ToArray())
				{
					if (c.m_done || !c.WaitsOnEndedCoroutine || c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy) continue;
					c.Advance();
					resumed = true;
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// ---- Invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate, bool repeat)
		{
			InvokeEntry entry = new InvokeEntry();
			entry.owner = owner;
			entry.name = name;
			entry.due = Time.s_time + delay;
			entry.rate = rate;
			entry.repeat = repeat;
			entry.tick = s_tick;
			s_invokes.Add(entry);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in s_invokes)
				if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) e.cancelled = true;
		}

		/// <summary>Fires the invokes that are due; they fire on disabled and inactive behaviours too.</summary>
		internal static void RunInvokes()
		{
			long phase = ++s_tick;
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.cancelled) continue;
				if (e.owner.m_destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (e.tick >= phase || Time.s_time + TimeEpsilon < e.due) continue;
				if (e.repeat) e.due += Math.Max(e.rate, 0f);
				else e.cancelled = true;
				MethodInfo method = FindMessage(e.owner.GetType(), e.name);
				if (method == null)
				{
					Debug.LogError("Invoke: no method " + e.name + " on " + e.owner.name);
					e.cancelled = true;
					continue;
				}
				Call(e.owner, method, null);
			}
			s_invokes.RemoveAll(e => e.cancelled);
		}

		// ---- Destruction ----

		internal static void ScheduleDestroy(Object obj)
		{
			s_pendingDestroys.Add(obj);
		}

		internal static void ProcessDestroys()
		{
			for (int round = 0; round < 100 && s_pendingDestroys.Count > 0; round++)
			{
				Object[] due = s_pendingDestroys.ToArray();
				s_pendingDestroys.Clear();
				foreach (Object obj in due) DestroyNow(obj);
			}
		}

		/// <summary>
		/// Destroys at once. A game object takes its children and components with it: OnDisable on
		/// the behaviours that are enabled and active, then OnDestroy on those that had Awake.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed || obj.m_dying) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Component) DestroyComponent((Component)obj);
			else obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(go, all);
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject g in all)
			{
				g.m_dying = true;
				foreach (Component c in g.m_components)
				{
					c.m_dying = true;
					if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.m_onEnabled) continue;
				mb.m_onEnabled = false;
				CallMessage(mb, "OnDisable");
			}
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_awoken) CallMessage(mb, "OnDestroy");

			Transform t = go.transform;
			if (!ReferenceEquals(t.m_parent, null))
			{
				RemoveRef(t.m_parent.m_children, t);
				t.m_parent = null;
			}
			foreach (GameObject g in all)
			{
				g.m_destroyed = true;
				foreach (Component c in g.m_components) c.m_destroyed = true;
			}
			foreach (MonoBehaviour mb in behaviours) Forget(mb);
			s_gameObjects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
		}

		static void DestroyComponent(Component c)
		{
			if (c is Transform)
			{
				Debug.LogError("Destroy: the Transform of " + c.name + " cannot be destroyed; destroy its game object");
				return;
			}
			c.m_dying = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null))
			{
				if (mb.m_onEnabled)
				{
					mb.m_onEnabled = false;
					CallMessage(mb, "OnDisable");
				}
				if (mb.m_awoken) CallMessage(mb, "OnDestroy");
			}
			c.m_destroyed = true;
			if (!ReferenceEquals(c.m_gameObject, null)) RemoveRef(c.m_gameObject.m_components, c);
			if (!ReferenceEquals(mb, null))
			{
				Forget(mb);
				RemoveRef(s_behaviours, mb);
			}
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, null, null);
			CancelInvokes(mb, null);
		}

		static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.m_children) CollectHierarchy(child.gameObject, all);
		}

		/// <summary>Takes the object out of the scene as an asset (a prefab): no life cycle, not found by Find.</summary>
		internal static void MakeAsset(GameObject go)
		{
			if (go.m_destroyed || go.m_isAsset) return;
			bool wasActive = go.activeInHierarchy;
			Transform t = go.transform;
			if (!ReferenceEquals(t.m_parent, null))
			{
				RemoveRef(t.m_parent.m_children, t);
				t.m_parent = null;
			}
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(go, all);
			foreach (GameObject g in all)
			{
				g.m_isAsset = true;
				RemoveRef(s_gameObjects, g);
			}
			if (wasActive) SyncHierarchy(go);
		}

		/// <summary>Every scene object (kept ones too) destroyed at once, then the assets.</summary>
		internal static void DestroyAll()
		{
			for (int round = 0; round < 10 && s_gameObjects.Count > 0; round++)
			{
				foreach (GameObject go in s_gameObjects.ToArray())
					if (!go.m_destroyed && ReferenceEquals(go.transform.m_parent, null)) DestroyNow(go);
				s_gameObjects.RemoveAll(g => g.m_destroyed);
			}
			foreach (GameObject go in s_gameObjects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
		}

		internal static void Clear()
		{
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_pendingStarts.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_pendingDestroys.Clear();
			s_levelLoads.Clear();
			s_tick = 0;
		}

		// ---- Instantiate ----

		/// <summary>
		/// A copy of a game object with its children and components, or (for a component) of its game
		/// object, returning the matching component. The components' fields are copied; references to
		/// objects inside the copied hierarchy point at the copies. Awake and OnEnable run on the copy
		/// when it is active.
		/// </summary>
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("Instantiate: the object to copy is null");
			GameObject source = original as GameObject;
			if (ReferenceEquals(source, null) && original is Component) source = ((Component)original).gameObject;
			if (ReferenceEquals(source, null))
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			Transform st = source.transform;
			root.transform.localPosition = place ? position : st.position;
			root.transform.localRotation = place ? rotation : st.rotation;
			root.transform.localScale = st.localScale;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (!ReferenceEquals(from, null) && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			if (root.activeInHierarchy) SyncHierarchy(root);
			return ReferenceEquals(source, original) ? root : map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_activeSelf = source.m_activeSelf;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_components)
			{
				if (c.m_destroyed || c is Transform) continue;
				Component component = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(copy, component);
				map[c] = component;
			}
			foreach (Transform child in source.transform.m_children)
			{
				if (child.m_destroyed) continue;
				Transform childCopy = CloneTree(child.gameObject, map).transform;
				childCopy.m_parent = copy.transform;
				copy.transform.m_children.Add(childCopy);
				childCopy.localPosition = child.localPosition;
				childCopy.localRotation = child.localRotation;
				childCopy.localScale = child.localScale;
			}
			return copy;
		}

		/// <summary>
		/// The stand-ins' own components copy all their fields; the game's copy the fields the engine
		/// would keep for them: public, not readonly, not [NonSerialized], of a type it can store.
		/// Arrays and lists are copied; delegates are not.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).m_enabled = ((Behaviour)from).m_enabled;
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(AnyInstance))
				{
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!standIn && (!f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute), false) || !Storable(f.FieldType))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Storable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(object).Assembly || t.IsInterface || t.IsAbstract) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		// ---- Levels ----

		internal sealed class LevelLoadOperation : AsyncOperation
		{
			internal readonly string m_level;
			internal readonly int m_frame;

			internal LevelLoadOperation(string level)
			{
				m_level = level;
				m_frame = Time.s_frameCount;
			}

			internal void Finish()
			{
				progress = 1f;
				isDone = true;
			}
		}

		internal static AsyncOperation LoadLevelLater(string level)
		{
			LevelLoadOperation operation = new LevelLoadOperation(level);
			s_levelLoads.Add(operation);
			return operation;
		}

		internal static void CompleteLevelLoads()
		{
			foreach (LevelLoadOperation operation in s_levelLoads.ToArray())
			{
				if (operation.m_frame >= Time.s_frameCount) continue;
				RemoveRef(s_levelLoads, operation);
				Application.LoadLevel(operation.m_level);
				operation.Finish();
			}
		}

		/// <summary>Destroys at once every root object of the scene that is not kept with DontDestroyOnLoad.</summary>
		internal static void UnloadScene()
		{
			foreach (GameObject go in s_gameObjects.ToArray())
				if (!go.m_destroyed && !go.m_keep && ReferenceEquals(go.transform.m_parent, null)) DestroyNow(go);
		}
	}
}
