// Stand-in for the Unity engine: GameObject, which holds a Transform and components, is active or
// not, and is found by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _activeState;     // activeInHierarchy as last announced to the scripts
		internal bool _keepOnLoad;
		internal bool _isAsset;         // a loaded prefab or placeholder: not in the scene

		/// <summary>
		/// A plain field here that takes any number; Unity accepts only layers 0 to 31 and logs an
		/// error for any other value.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_isAsset = asset;
			_transform = (Transform)AddComponentNow(typeof(Transform));
			if (!asset)
				Engine.Register(this);
			_activeState = activeInHierarchy;
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (_isAsset || _destroyed || !_activeSelf)
					return false;
				Transform p = _transform != null ? _transform.parent : null;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		// Obsolete in the engine since 4.0; reads as activeInHierarchy, sets as SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			Engine.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: script '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in req.types)
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			Component c = AddComponentNow(componentType);
			Engine.ComponentAdded(c);
			return c;
		}

		Component AddComponentNow(Type type)
		{
			Component c = Engine.CreateComponent(type, this);
			_components.Add(c);
			return c;
		}

		// GetComponent family: by type parameter, by Type and by class name.
		public T GetComponent<T>()
		{
			foreach (Component c in _components)
				if (c is T && !c._destroyed)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c) && !c._destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
				if (c.GetType().Name == type && !c._destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in _components)
				if (c is T && !c._destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Walk(includeInactive))
				list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		// This object and its descendants, depth first.
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in _transform._children.ToArray())
				foreach (GameObject go in child.gameObject.Walk(includeInactive))
					yield return go;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			if (!Engine.SendMessage(this, methodName, value))
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Legacy component shortcuts.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// A name, or a path such as "Root/Child/Leaf" ("/Root/..." for a root object). Active objects only.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Engine.SceneObjects())
					if (go.name == name && go.activeInHierarchy)
						return go;
				return null;
			}
			bool rootOnly = name[0] == '/';
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.transform.parent != null))
					continue;
				Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}
	}
}
