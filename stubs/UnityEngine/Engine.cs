// Stand-in for the Unity engine: the engine's own loop, which the host program calls (Engine is
// not part of Unity's API). It keeps the scene, calls the scripts' messages by reflection, runs
// coroutines and Invokes, destroys objects at the end of the frame, loads levels and clones objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		// Settings the host may change.
		public static bool RealTime;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static string DataPath = AppContext.BaseDirectory;
		public static string PlayerPrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		// Scene names in build order: LoadLevel(int) reads its name here; a name loaded that is not
		// listed is appended.
		public static readonly List<string> LevelNames = new List<string>();
		// Raised by a level load after the objects not kept are destroyed and before
		// OnLevelWasLoaded: the host creates there the objects that the scene holds.
		public static event Action<string> LevelLoaded;
		// Every Debug.Log* line, with its type, for a host or a test that watches the log.
		public static event Action<LogType, string> Logged;

		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> _scene = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		static readonly List<PendingDestroy> _pendingDestroys = new List<PendingDestroy>();
		static readonly List<NavMeshAgent> _agents = new List<NavMeshAgent>();
		static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
		static string _pendingLevel;
		static AsyncOperation _pendingLevelOp;
		static bool _quitAnnounced;
		static Stopwatch _clock = Stopwatch.StartNew();
		internal static GameObject _constructingFor;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public double at;
			public float rate;
			public int frame;
		}

		struct PendingDestroy
		{
			public Object obj;
			public double at;
		}

		// ---------------------------------------------------------------- frame loop

		// The length of a frame in game time: 1/targetFrameRate, or 1/30 s.
		static float FrameStep
		{
			// Game time moves on by this fixed step each frame, however much clock time passes;
			// Unity measures deltaTime from real time instead. With targetFrameRate 60, Time.time
			// and Time.unscaledTime each gain exactly 1/60 s per frame, even when frames run back
			// to back because RealTime is off.
			get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }
		}

		internal static float RealSeconds { get { return (float)_clock.Elapsed.TotalSeconds; } }

		// One frame: Start for new scripts, FixedUpdate at fixed steps, Update, Invokes, coroutines,
		// the navigation agents' moves, LateUpdate, end-of-frame coroutines, then the Destroys and
		// level load that are due.
		public static void RunFrame()
		{
			float step = FrameStep;
			Time._frameCount++;
			Time._unscaledDeltaTime = step;
			Time._unscaledTime += step;
			Time._deltaTime = step * Time._timeScale;
			Time._time += Time._deltaTime;

			CallStarts();
			float frameDelta = Time._deltaTime;
			while (Time.fixedDeltaTime > 0f && Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-6)
			{
				Time._fixedTime += Time.fixedDeltaTime;
				Time._deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in _behaviours.ToArray())
					if (b._live && b._started)
						Call(b, "FixedUpdate");
				ResumeCoroutines(Coroutine.Wait.FixedUpdate);
			}
			Time._deltaTime = frameDelta;
			CallStarts();
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (b._live && b._started)
					Call(b, "Update");
			RunInvokes();
			ResumeCoroutines(Coroutine.Wait.NextFrame);
			MoveAgents();
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (b._live && b._started)
					Call(b, "LateUpdate");
			ResumeCoroutines(Coroutine.Wait.EndOfFrame);
			RunDestroys();
			if (_pendingLevel != null)
				LoadPendingLevel();
			AnnounceQuit();
		}

		// The navigation agents walk their paths, between Update and LateUpdate as in the engine.
		static void MoveAgents()
		{
			_agents.RemoveAll(a => a._destroyed);
			foreach (NavMeshAgent agent in _agents.ToArray())
				agent.Move(Time._deltaTime);
		}

		// Once Application.Quit is called: OnApplicationQuit for the scripts, and PlayerPrefs saved.
		static void AnnounceQuit()
		{
			if (!QuitRequested || _quitAnnounced)
				return;
			_quitAnnounced = true;
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (!b._destroyed)
					Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// Runs frames until Application.Quit or maxFrames frames (0: no limit). With RealTime,
		// frames are paced at Application.targetFrameRate (30 fps when unset). Returns the frames run.
		public static int Run(int maxFrames)
		{
			int frames = 0;
			Stopwatch pace = Stopwatch.StartNew();
			double due = 0;
			while (!QuitRequested && (maxFrames <= 0 || frames < maxFrames))
			{
				RunFrame();
				frames++;
				if (RealTime)
				{
					due += FrameStep;
					double wait = due - pace.Elapsed.TotalSeconds;
					if (wait > 0)
						Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
			}
			AnnounceQuit();
			return frames;
		}

		// Destroys every object and clears the engine's state, for a new session in the same process.
		public static void Reset()
		{
			foreach (GameObject go in _scene.ToArray())
				if (!go._destroyed && go.transform.parent == null)
					DestroyNow(go);
			_scene.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_pendingDestroys.Clear();
			_agents.Clear();
			_resources.Clear();
			LevelNames.Clear();
			_pendingLevel = null;
			_pendingLevelOp = null;
			QuitRequested = false;
			_quitAnnounced = false;
			_clock = Stopwatch.StartNew();
			Time.ResetClock();
			Application._loadedLevelName = "";
			Application._loadedLevel = 0;
			Application.targetFrameRate = -1;
			PlayerPrefs.Save();
			PlayerPrefs.Unload();
		}

		static void CallStarts()
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (!b._live || b._started)
					continue;
				b._started = true;
				IEnumerator routine = Call(b, "Start") as IEnumerator;
				if (routine != null && !b._destroyed)
					StartCoroutine(b, routine, null);
			}
		}

		// ---------------------------------------------------------------- scene and messages

		internal static void Register(GameObject go)
		{
			_scene.Add(go);
		}

		internal static List<GameObject> SceneObjects()
		{
			return _scene;
		}

		internal static Component CreateComponent(Type type, GameObject go)
		{
			_constructingFor = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c._gameObject = go;
				if (c is NavMeshAgent)
					_agents.Add((NavMeshAgent)c);
				return c;
			}
			finally
			{
				_constructingFor = null;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			if (!c.gameObject._isAsset)
				_behaviours.Add(b);
			if (c.gameObject._activeState)
				Wake(b);
		}

		// Awake once, then, as the engine tells each script as it starts, OnApplicationPause(false)
		// (the application runs) unless Awake left the object inactive; then OnEnable when enabled.
		static void Wake(MonoBehaviour b)
		{
			if (!b._awoken)
			{
				b._awoken = true;
				Call(b, "Awake");
				MethodInfo m = FindMethod(b.GetType(), "OnApplicationPause", true);
				if (m != null && !b._destroyed && b.gameObject._activeState)
					Invoke(b, m, false);
			}
			if (b.enabled && !b._live && !b._destroyed && b.gameObject._activeState)
			{
				b._live = true;
				Call(b, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour b)
		{
			if (b._live)
			{
				b._live = false;
				Call(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || b._destroyed || !b.gameObject._activeState)
				return;
			if (b.enabled)
				Wake(b);
			else
				Sleep(b);
		}

		// Brings the scripts of go's tree in line with activeInHierarchy: Awake/OnEnable for what
		// became active, OnDisable (and the end of its coroutines) for what became inactive.
		internal static void RefreshActive(GameObject root)
		{
			foreach (GameObject go in root.Walk(true))
			{
				bool now = go.activeInHierarchy;
				if (now == go._activeState)
					continue;
				go._activeState = now;
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b._destroyed)
						continue;
					if (now && go._activeState)
						Wake(b);
					else if (!now)
					{
						Sleep(b);
						StopCoroutines(b, co => true);
					}
				}
			}
		}

		// A reparented tree joins the scene or the assets as its new root does.
		internal static void ParentChanged(GameObject go)
		{
			bool asset = go.transform.root.gameObject._isAsset;
			foreach (GameObject g in go.Walk(true))
			{
				if (g._isAsset == asset)
					continue;
				g._isAsset = asset;
				if (asset)
				{
					_scene.Remove(g);
					foreach (Component c in g._components)
						if (c is MonoBehaviour)
							_behaviours.Remove((MonoBehaviour)c);
				}
				else
				{
					_scene.Add(g);
					foreach (Component c in g._components)
						if (c is MonoBehaviour)
							_behaviours.Add((MonoBehaviour)c);
				}
			}
			RefreshActive(go);
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// The script's method of that name, public or private, declared on its class or a base class;
		// with withArg, one that takes one parameter is preferred.
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			(Type, string, bool) key = (type, name, withArg);
			MethodInfo found;
			if (_methods.TryGetValue(key, out found))
				return found;
			MethodInfo none = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int n = m.GetParameters().Length;
					if (n == 1 && withArg && found == null)
						found = m;
					else if (n == 0 && none == null)
						none = m;
				}
				if (found != null || (none != null && !withArg))
					break;
			}
			found = found ?? none;
			_methods[key] = found;
			return found;
		}

		// Calls a message; an exception is logged and the frame goes on.
		internal static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, false);
			return m == null ? null : Invoke(b, m, null);
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
		{
			try
			{
				object[] args = null;
				if (m.GetParameters().Length == 1)
					args = new[] { ConvertArg(arg, m.GetParameters()[0].ParameterType) };
				return m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, b);
			}
			catch (Exception e)
			{
				Debug.LogException(e, b);
			}
			return null;
		}

		static object ConvertArg(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg))
				return arg;
			if (arg is IConvertible && (type.IsPrimitive || type.IsEnum))
				return type.IsEnum ? Enum.ToObject(type, arg) : Convert.ChangeType(arg, type);
			return arg;
		}

		static bool Accepts(Type type, object value)
		{
			return type.IsInstanceOfType(value) || (value is IConvertible && (type.IsPrimitive || type.IsEnum));
		}

		// Among overloads, the one that takes the message's value, else the one without parameters.
		static MethodInfo Overload(Type type, string name, object value)
		{
			MethodInfo none = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && Accepts(p[0].ParameterType, value))
						return m;
					if (p.Length == 0 && none == null)
						none = m;
				}
			}
			return none;
		}

		// SendMessage: every script on the active object with such a method; true if one had it.
		internal static bool SendMessage(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b._destroyed)
					continue;
				MethodInfo m = FindMethod(b.GetType(), name, true);
				if (m == null)
					continue;
				if (value != null && m.GetParameters().Length == 1 && !Accepts(m.GetParameters()[0].ParameterType, value))
					m = Overload(b.GetType(), name, value) ?? m;
				received = true;
				Invoke(b, m, value);
			}
			return received;
		}

		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		// A script class by name, for AddComponent(string).
		internal static Type FindType(string name)
		{
			Type t;
			if (_types.TryGetValue(name, out t))
				return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t))
					break;
				t = null;
			}
			_types[name] = t;
			return t;
		}

		// ---------------------------------------------------------------- coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner._destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co._owner = owner;
			co._routine = routine;
			co._methodName = methodName;
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Step(Coroutine co)
		{
			if (co._done)
				return;
			bool more;
			try
			{
				more = co._routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, co._owner);
				more = false;
			}
			if (co._done)
				return;
			if (!more || co._owner._destroyed)
			{
				Finish(co);
				return;
			}
			object y = co._routine.Current;
			co._frame = Time._frameCount;
			co._wait = Coroutine.Wait.NextFrame;
			if (y is WaitForSeconds)
			{
				co._wait = Coroutine.Wait.Seconds;
				co._resumeAt = Time._time + ((WaitForSeconds)y)._seconds - 1e-6;
			}
			else if (y is WaitForEndOfFrame)
				co._wait = Coroutine.Wait.EndOfFrame;
			else if (y is WaitForFixedUpdate)
				co._wait = Coroutine.Wait.FixedUpdate;
			else if (y is IEnumerator || y is Coroutine)
			{
				Coroutine child = y as Coroutine ?? StartCoroutine(co._owner, (IEnumerator)y, null);
				if (child != null && !child._done)
				{
					co._wait = Coroutine.Wait.Child;
					co._child = child;
					child._waiters.Add(co);
				}
			}
			else if (y is WWW)
			{
				co._wait = Coroutine.Wait.Poll;
				co._poll = () => ((WWW)y).isDone;
			}
			else if (y is AsyncOperation)
			{
				co._wait = Coroutine.Wait.Poll;
				co._poll = () => ((AsyncOperation)y).isDone;
			}
		}

		static void Finish(Coroutine co)
		{
			co._done = true;
			_coroutines.Remove(co);
			foreach (Coroutine parent in co._waiters.ToArray())
				if (!parent._done && parent._child == co)
				{
					parent._child = null;
					Step(parent);
				}
		}

		// Resumes the coroutines whose wait of this kind is over (one yielded this frame waits for
		// the next, but for WaitForEndOfFrame and WaitForFixedUpdate).
		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done)
					continue;
				if (co._owner._destroyed)
				{
					Finish(co);
					continue;
				}
				bool due = false;
				switch (co._wait)
				{
					case Coroutine.Wait.NextFrame:
						due = phase == Coroutine.Wait.NextFrame && co._frame < Time._frameCount;
						break;
					case Coroutine.Wait.Seconds:
						due = phase == Coroutine.Wait.NextFrame && co._frame < Time._frameCount && Time._time >= co._resumeAt;
						break;
					case Coroutine.Wait.Poll:
						due = phase == Coroutine.Wait.NextFrame && co._frame < Time._frameCount && co._poll();
						break;
					case Coroutine.Wait.EndOfFrame:
					case Coroutine.Wait.FixedUpdate:
						due = phase == co._wait;
						break;
				}
				if (due)
					Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in _coroutines.ToArray())
				if (ReferenceEquals(co._owner, owner) && match(co))
				{
					co._done = true;
					_coroutines.Remove(co);
				}
		}

		// The IEnumerator returned by the named method, for StartCoroutine(string[, arg]).
		internal static IEnumerator CallForCoroutine(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			return Invoke(b, m, arg) as IEnumerator;
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.name = name;
			e.at = Time._time + time - 1e-6;
			e.rate = rate;
			e.frame = Time._frameCount;
			_invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			_invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (name == null || e.name == name));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in _invokes.ToArray())
			{
				if (!_invokes.Contains(e) || e.frame >= Time._frameCount || Time._time < e.at)
					continue;
				if (e.owner._destroyed)
				{
					_invokes.Remove(e);
					continue;
				}
				if (e.rate > 0f)
				{
					e.at += e.rate;
					e.frame = Time._frameCount;
				}
				else
					_invokes.Remove(e);
				MethodInfo m = FindMethod(e.owner.GetType(), e.name, false);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
				else
					Invoke(e.owner, m, null);
			}
		}

		// ---------------------------------------------------------------- destruction

		internal static void QueueDestroy(Object obj, float t)
		{
			PendingDestroy p;
			p.obj = obj;
			p.at = Time._time + t - 1e-6;
			_pendingDestroys.Add(p);
		}

		static void RunDestroys()
		{
			foreach (PendingDestroy p in _pendingDestroys.ToArray())
			{
				if (p.at > Time._time)
					continue;
				_pendingDestroys.Remove(p);
				if (!p.obj._destroyed)
					DestroyNow(p.obj);
			}
		}

		// OnDisable then OnDestroy for the scripts, then the object is gone.
		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>(go.Walk(true));
				foreach (GameObject g in tree)
					foreach (Component c in g._components.ToArray())
						if (c is MonoBehaviour)
							Sleep((MonoBehaviour)c);
				foreach (GameObject g in tree)
					foreach (Component c in g._components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c)._awoken && !c._destroyed)
							Call((MonoBehaviour)c, "OnDestroy");
				if (go.transform.parent != null)
					go.transform.parent._children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g._components)
						Forget(c);
					g._destroyed = true;
					g._activeState = false;
					_scene.Remove(g);
				}
			}
			else if (comp is Transform)
				Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
			else if (comp != null)
			{
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null)
				{
					Sleep(b);
					if (b._awoken && !b._destroyed)
						Call(b, "OnDestroy");
				}
				comp.gameObject._components.Remove(comp);
				Forget(comp);
			}
			else
				obj._destroyed = true;
		}

		static void Forget(Component c)
		{
			c._destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			b._live = false;
			_behaviours.Remove(b);
			StopCoroutines(b, co => true);
			CancelInvoke(b, null);
		}

		// ---------------------------------------------------------------- levels

		internal static AsyncOperation RequestLevel(string name)
		{
			// Unity's Application.LoadLevel refuses a scene that is not in the build settings and
			// logs an error. Here any name loads and takes the next index: loading "Battle" with
			// an empty list makes it level 0, so Application.loadedLevel reads 0.
			if (!LevelNames.Contains(name))
				LevelNames.Add(name);
			_pendingLevel = name;
			_pendingLevelOp = new AsyncOperation();
			return _pendingLevelOp;
		}

		// The objects not kept with DontDestroyOnLoad go; then the host builds the level's objects
		// and the scripts get OnLevelWasLoaded.
		static void LoadPendingLevel()
		{
			string name = _pendingLevel;
			AsyncOperation op = _pendingLevelOp;
			_pendingLevel = null;
			_pendingLevelOp = null;
			foreach (GameObject go in _scene.ToArray())
				if (!go._destroyed && go.transform.parent == null && !go._keepOnLoad)
					DestroyNow(go);
			Application._loadedLevelName = name;
			Application._loadedLevel = LevelNames.IndexOf(name);
			Time._levelLoadTime = Time._time;
			if (LevelLoaded != null)
			{
				try
				{
					LevelLoaded(name);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (b._destroyed || !b._live)
					continue;
				MethodInfo m = FindMethod(b.GetType(), "OnLevelWasLoaded", true);
				if (m != null)
					Invoke(b, m, Application._loadedLevel);
			}
			op._isDone = true;
		}

		// ---------------------------------------------------------------- resources

		// A prefab built by the host: an object outside the scene that Resources.Load(path) returns
		// and Instantiate copies. Parent children to it before adding their components.
		public static GameObject CreatePrefab(string path)
		{
			GameObject go = new GameObject(Path.GetFileName(path), true);
			_resources[Resources.Key(path)] = go;
			return go;
		}

		internal static Dictionary<string, Object> ResourceCache { get { return _resources; } }

		// ---------------------------------------------------------------- logging

		internal static void Log(LogType type, string text)
		{
			if (Logged != null)
				Logged(type, text);
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original._destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (original is Component)
				source = ((Component)original).gameObject;
			if (source == null)
			{
				// This is a plain shallow copy, so any array, list or other reference held by the
				// original is shared with the copy. Unity's Instantiate of a non-GameObject asset
				// copies its serialized data instead.
				Object copy = (Object)_memberwiseClone.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, 0);
			root.transform.position = position ?? source.transform.position;
			root.transform.rotation = rotation ?? source.transform.rotation;
			foreach (GameObject g in root.Walk(true))
				foreach (Component c in g._components)
					if (c is MonoBehaviour)
						_behaviours.Add((MonoBehaviour)c);
			RefreshActive(root);
			return (Object)map[original];
		}

		static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, true);
			go._isAsset = false;
			go._activeSelf = source._activeSelf;
			go._activeState = false;
			go.layer = source.layer;
			go.tag = source.tag;
			_scene.Add(go);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				Component copy = CreateComponent(c.GetType(), go);
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.Attach(go.transform);
			}
			return go;
		}

		// Copies what the engine would serialize: for scripts, public fields and [SerializeField]
		// ones of serializable types; for the engine's own components, all their fields. References
		// into the cloned tree point at the clones.
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Engine).Assembly;
				if (t == typeof(MonoBehaviour) || t == typeof(Component))
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true)))
						continue;
					if (!engine && !Serializable(f.FieldType))
						continue;
					if (f.IsInitOnly && !engine)
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth, engine));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType)
				return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System"))
				return false;
			return (t.IsValueType && t.Assembly == typeof(Engine).Assembly) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth, bool engine)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string)
				return value;
			if (depth > 7)
				return null;
			if (value is Array)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1, engine), i);
				return dst;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value)
					dst.Add(CopyValue(o, map, depth + 1, engine));
				return dst;
			}
			if (engine && value is IDictionary)
			{
				IDictionary dst = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)value)
					dst[e.Key] = CopyValue(e.Value, map, depth + 1, engine);
				return dst;
			}
			if (t.IsValueType || typeof(Delegate).IsAssignableFrom(t))
				return value;
			if (!engine && !t.IsDefined(typeof(SerializableAttribute), false))
				return value;
			if (engine && t.Assembly != typeof(Engine).Assembly)
				return value;
			object copy = _memberwiseClone.Invoke(value, null);
			CopyFields(value, copy, map, depth + 1);
			return copy;
		}
	}
}
