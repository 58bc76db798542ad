// Stand-in for the Unity engine: rendering, animation, audio, navigation and particles, which are
// not rebuilt. Cameras project points with plain maths; navigation agents walk straight to their
// destination; the rest keep the values set on them and draw, play or move nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Projects points with a plain pinhole model built from the transform, field of view, aspect
	/// and rect, and draws nothing. Background colour, culling mask and depth are stored but never
	/// read here.
	/// </summary>
	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The enabled camera of an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).enabled)
						list.Add((Camera)o);
				return list.ToArray();
			}
		}

		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		// Half the view's height and width at distance 1 (perspective) or in all (orthographic).
		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(p.z);
			if (h == 0f)
				return new Vector3(0.5f, 0.5f, p.z);
			return new Vector3(p.x / (h * aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(rect.x * Screen.width + position.x * pixelWidth, rect.y * Screen.height + position.y * pixelHeight, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			// Makes and keeps a new shader for any name, where Unity gives null for a shader it
			// cannot find.
			if (!_shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				_shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source) : this(source.shader)
		{
			CopyPropertiesFromMaterial(source);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// Every material has a main colour and texture; other properties once set.
		public bool HasProperty(string propertyName)
		{
			// The main colour and texture always count as present, and other names count only
			// after SetColor. Unity asks the material's shader instead.
			return propertyName == "_Color" || propertyName == "_MainTex" || _colors.ContainsKey(propertyName);
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return _colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			_colors[propertyName] = color;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			_colors = new Dictionary<string, Color>(mat._colors);
			mainTexture = mat.mainTexture;
			mainTextureOffset = mat.mainTextureOffset;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _sharedMaterial;
		bool _ownMaterial;

		public Material sharedMaterial
		{
			get { return _sharedMaterial; }
			set { _sharedMaterial = value; _ownMaterial = false; }
		}

		// The renderer's own copy of its material, made on first use.
		public Material material
		{
			get
			{
				if (!_ownMaterial)
				{
					_sharedMaterial = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material((Shader)null);
					_ownMaterial = true;
				}
				return _sharedMaterial;
			}
			set { _sharedMaterial = value; _ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { }

	public class ParticleRenderer : Renderer
	{
		public float lengthScale, velocityScale, maxPartileSize, maxParticleSize;
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public bool loop = true;
		bool _playing;

		public bool isPlaying { get { return _playing; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}

	public class ParticleEmitter : Component
	{
		public float minSize, maxSize, emitterVelocityScale;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow;
		public Vector3 force, rndForce;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public class AnimationState
	{
		internal float _startTime;
		internal bool _enabled;

		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public WrapMode wrapMode;

		public float length { get { return clip != null ? clip.length : 0f; } }

		public float time
		{
			get { return _enabled ? (Time.time - _startTime) * speed : 0f; }
			set { _startTime = Time.time - (speed != 0f ? value / speed : 0f); }
		}

		// Playing until the clip's length has passed, or for ever when it loops.
		internal bool playing
		{
			get
			{
				if (!_enabled)
					return false;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
					return true;
				return Math.Abs(time) < length;
			}
		}
	}

	// Plays nothing: a played state counts as playing until its clip's length has passed.
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> _states = new List<AnimationState>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in _states)
					if (s.name == name)
						return s;
				if (clip != null && clip.name == name)
				{
					AddClip(clip, name);
					return _states[_states.Count - 1];
				}
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			_states.RemoveAll(s => s.name == newName);
			AnimationState state = new AnimationState();
			state.name = newName;
			state.clip = clip;
			state.wrapMode = wrapMode;
			_states.Add(state);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in _states)
				s._enabled = false;
			state._enabled = true;
			state.time = 0f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in _states)
				s._enabled = false;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in _states)
					if (s.playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		public IEnumerator GetEnumerator()
		{
			return _states.ToArray().GetEnumerator();
		}
	}

	public class Animator : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;
		public bool loop;

		/// <summary>
		/// Always false, and Play and PlayOneShot do nothing, whereas in Unity isPlaying turns true
		/// after Play.
		/// </summary>
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance
	}

	// No navigation mesh: the whole ground is walkable. A destination gives the agent a straight
	// path, along which the engine moves it each frame (after Update) at its speed, turned to face
	// its way; the path ends on arrival (within the stopping distance) or on Stop.
	public class NavMeshAgent : Behaviour
	{
		Vector3 _destination;
		bool _hasPath;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public int avoidancePriority = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		public Vector3 destination
		{
			get { return _destination; }
			set { SetDestination(value); }
		}

		public bool hasPath { get { return _hasPath; } }

		public float remainingDistance { get { return _hasPath ? Vector3.Distance(transform.position, _destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			// Accepts any target and returns true, as there is no navigation mesh to check it
			// against.
			_destination = target;
			_hasPath = true;
			return true;
		}

		public void Stop()
		{
			_hasPath = false;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			_hasPath = false;
			return true;
		}

		// One frame of travel along the path, for an agent that is on in the scene.
		internal void Move(float deltaTime)
		{
			if (!_hasPath || !enabled || gameObject._isAsset || !gameObject.activeInHierarchy)
				return;
			Vector3 position = transform.position;
			Vector3 way = _destination - position;
			float left = way.magnitude;
			if (left <= Mathf.Max(stoppingDistance, 0.01f))
			{
				_hasPath = false;
				return;
			}
			if (!updatePosition)
				return;
			// Full speed is reached at once and the rotation snaps to face the way, since
			// acceleration and angularSpeed are never read. Unity eases both.
			float step = speed * deltaTime;
			transform.position = step >= left ? _destination : position + way * (step / left);
			Vector3 flat = new Vector3(way.x, 0f, way.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f)
				transform.rotation = Quaternion.LookRotation(flat);
		}
	}

	public class NavMeshObstacle : Behaviour
	{
		public float radius = 0.5f;
		public float height = 2f;
		public bool carving;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void Box(Rect position, string text) { }
		/// <summary>
		/// Draws nothing and never reports a click, where Unity returns true on the frame the
		/// button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUILayout
	{
		public static void Label(string text, params object[] options) { }
	}
}
