// Stand-in for the Unity engine (version 3 API): built-in components and assets, holding state only (no rendering, physics or sound).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		public static int globalMaximumLOD { get; set; } = int.MaxValue;
		public int maximumLOD { get; set; } = int.MaxValue;
		public bool isSupported { get { return true; } }
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s) || !s) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
		internal static void Reset() { s_shaders.Clear(); globalMaximumLOD = int.MaxValue; }
	}

	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }
		public Material(string contents) { }
		public Material() { }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; } = 2000;
		public void SetColor(string p, Color c) { m_props[p] = c; }
		public Color GetColor(string p) { object v; return m_props.TryGetValue(p, out v) && v is Color c ? c : Color.white; }
		public void SetTexture(string p, Texture t) { m_props[p] = t; }
		public Texture GetTexture(string p) { object v; return m_props.TryGetValue(p, out v) ? v as Texture : null; }
		public void SetFloat(string p, float f) { m_props[p] = f; }
		public float GetFloat(string p) { object v; return m_props.TryGetValue(p, out v) && v is float f ? f : 0f; }
		public void SetVector(string p, Vector4 v) { m_props[p] = v; }
		public bool HasProperty(string p) { return m_props.ContainsKey(p) || p == "_Color" || p == "_MainTex"; }
		public void CopyPropertiesFromMaterial(Material m) { m_props = new Dictionary<string, object>(m.m_props); mainTextureOffset = m.mainTextureOffset; mainTextureScale = m.mainTextureScale; }
		internal Material CloneMaterial() { var m = (Material)MemberwiseClone(); m.m_props = new Dictionary<string, object>(m_props); m.m_id = Runtime.NewId(); return m; }
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void Apply() { }
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]; height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}
	public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }

	public class MovieTexture : Texture
	{
		double m_start, m_pausedAt;
		bool m_playing, m_paused;
		public float duration { get; set; } = 10f;
		public bool loop { get; set; }
		public bool isReadyToPlay { get { return true; } }
		public AudioClip audioClip { get; set; }
		float Elapsed { get { return (float)(m_paused ? m_pausedAt : Runtime.s_realTime - m_start); } }
		public bool isPlaying { get { return m_playing && !m_paused && (loop || Elapsed < duration); } }
		public void Play() { if (m_paused) { m_start = Runtime.s_realTime - m_pausedAt; m_paused = false; } else if (!isPlaying) m_start = Runtime.s_realTime; m_playing = true; }
		public void Stop() { m_playing = m_paused = false; }
		public void Pause() { if (isPlaying) { m_pausedAt = Elapsed; m_paused = true; } }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int frequency { get; set; } = 44100;
		public int channels { get; set; } = 2;
		public bool isReadyToPlay { get { return true; } }
	}

	public class TextAsset : Object
	{
		public string text { get; set; } = "";
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
		public override string ToString() { return text; }
	}

	public class Font : Object { }
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		bool m_instanced;
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public int lightmapIndex { get; set; } = -1;
		public bool isVisible { get { return enabled && gameObject.IsActiveInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { sharedMaterials = new[] { value }; } }
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = (Material[])value.Clone(); m_instanced = false; } }
		public Material material { get { return materials.Length > 0 ? m_materials[0] : null; } set { sharedMaterial = value; m_instanced = true; } }
		public Material[] materials
		{
			get
			{
				if (m_materials.Length == 0) { m_materials = new[] { new Material((Shader)null) }; m_instanced = true; }
				if (!m_instanced)
				{
					m_instanced = true;
					m_materials = m_materials.Select(m => m == null ? null : Inst(m)).ToArray();
				}
				return (Material[])m_materials.Clone();
			}
			set { m_materials = (Material[])value.Clone(); m_instanced = true; }
		}
		static Material Inst(Material m) { Material c = m.CloneMaterial(); c.name = m.name + " (Instance)"; return c; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } public Transform[] bones { get; set; } = new Transform[0]; }
	public class LineRenderer : Renderer { public void SetPosition(int i, Vector3 p) { } public void SetVertexCount(int n) { } public void SetWidth(float a, float b) { } public void SetColors(Color a, Color b) { } }
	public class TrailRenderer : Renderer { public float time { get; set; } public float startWidth { get; set; } public float endWidth { get; set; } }
	public class ParticleRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
		public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public PhysicMaterial material { get { if (sharedMaterial == null) sharedMaterial = new PhysicMaterial(); return sharedMaterial; } set { sharedMaterial = value; } }
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 p) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; public int direction { get; set; } = 1; }
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } public bool smoothSphereCollisions { get; set; } }
	public class CharacterController : Collider { public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; public Vector3 center { get; set; } public bool isGrounded { get; set; } public Vector3 velocity { get; set; } }

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		bool m_sleeping;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		public int solverIterationCount { get; set; } = 6;
		public float sleepVelocity { get; set; } = 0.14f;
		public float sleepAngularVelocity { get; set; } = 0.14f;
		public Vector3 centerOfMass { get; set; }
		public Vector3 inertiaTensor { get; set; } = Vector3.one;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return position + rotation * centerOfMass; } }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * dt; break;
				case ForceMode.Acceleration: velocity += force * dt; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
			m_sleeping = false;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 pos, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
		public void AddExplosionForce(float force, Vector3 pos, float radius, float upwards = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = worldCenterOfMass - pos;
			if (d.magnitude <= radius) AddForce(d.normalized * force * (1f - d.magnitude / radius), mode);
		}
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			float dt = Time.fixedDeltaTime;
			angularVelocity += mode == ForceMode.Force ? torque / mass * dt : mode == ForceMode.Acceleration ? torque * dt : mode == ForceMode.Impulse ? torque / mass : torque;
			m_sleeping = false;
		}
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		public void MovePosition(Vector3 p) { position = p; }
		public void MoveRotation(Quaternion r) { rotation = r; }
		public Vector3 GetPointVelocity(Vector3 p) { return velocity + Vector3.Cross(angularVelocity, p - worldCenterOfMass); }
		public Vector3 GetRelativePointVelocity(Vector3 p) { return GetPointVelocity(transform.TransformPoint(p)); }
		public void Sleep() { m_sleeping = true; velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { m_sleeping = false; }
		public bool IsSleeping() { return m_sleeping; }
		public void SetDensity(float density) { }
	}

	public struct JointSpring { public float spring, damper, targetPosition; }
	public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }
	public struct JointLimits { public float min, max, minBounce, maxBounce; }
	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 axis { get; set; } = Vector3.right;
		public float breakForce { get; set; } = Mathf.Infinity;
		public float breakTorque { get; set; } = Mathf.Infinity;
	}
	public class FixedJoint : Joint { }
	public class HingeJoint : Joint
	{
		public JointMotor motor { get; set; }
		public JointLimits limits { get; set; }
		public JointSpring spring { get; set; }
		public bool useMotor { get; set; }
		public bool useLimits { get; set; }
		public bool useSpring { get; set; }
		public float angle { get { return 0f; } }
		public float velocity { get { return 0f; } }
	}
	public class SpringJoint : Joint { public float spring { get; set; } = 2f; public float damper { get; set; } = 0.2f; public float minDistance { get; set; } public float maxDistance { get; set; } }
	public class ConstantForce : Behaviour { public Vector3 force { get; set; } public Vector3 relativeForce { get; set; } public Vector3 torque { get; set; } public Vector3 relativeTorque { get; set; } }

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Runtime.LiveObjects().Where(g => g.IsActiveInHierarchy).SelectMany(g => g.m_components.OfType<Camera>()).Where(c => !c.m_destroyed && c.enabled).ToArray(); } }
		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 100f;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }
		public void Render() { }
		public void ResetAspect() { }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hy = orthographic ? orthographicSize : l.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float hx = hy * aspect;
			return new Vector3((l.x / hx + 1f) * 0.5f, (l.y / hy + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hy = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 l = new Vector3((v.x * 2f - 1f) * hy * aspect, (v.y * 2f - 1f) * hy, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
			return new Ray(a, b - a);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public enum LightType { Spot, Directional, Point }
	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public int cullingMask { get; set; } = -1;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public class AudioSource : Behaviour
	{
		[NonSerialized] public List<string> log = new List<string>();
		double m_start;
		bool m_playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float panLevel { get; set; } = 1f;
		public AudioRolloffMode rolloffMode { get; set; }
		public float time { get { return m_playing ? (float)(Runtime.s_realTime - m_start) : 0f; } set { m_start = Runtime.s_realTime - value; } }
		public bool isPlaying { get { return m_playing && (loop || clip == null || clip.length <= 0f || time < clip.length); } }
		string ClipName(AudioClip c) { return c != null ? c.name : "null"; }
		public void Play() { log.Add("Play " + ClipName(clip)); m_playing = true; m_start = Runtime.s_realTime; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { log.Add("Stop " + ClipName(clip)); m_playing = false; }
		public void Pause() { log.Add("Pause " + ClipName(clip)); m_playing = false; }
		public void PlayOneShot(AudioClip c) { log.Add("PlayOneShot " + ClipName(c)); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { Debug.Log("PlayClipAtPoint " + (c != null ? c.name : "null")); }
		internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public class AnimationClip : Object { public float length { get; set; } public WrapMode wrapMode { get; set; } }
	public class AnimationState
	{
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public float length { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; set; }
	}
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return false; } }
		public AnimationState this[string name] { get { AnimationState s; if (!m_states.TryGetValue(name, out s)) m_states[name] = s = new AnimationState { name = name }; return s; } }
		public bool Play() { return false; }
		public bool Play(string name) { return false; }
		public bool Play(string name, PlayMode mode) { return false; }
		public bool Play(PlayMode mode) { return false; }
		public void Stop() { }
		public void Stop(string name) { }
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { }
		public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f) { }
		public bool IsPlaying(string name) { return false; }
		public void Sample() { }
		public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
		public IEnumerator GetEnumerator() { return m_states.Values.ToList().GetEnumerator(); }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public float minEnergy { get; set; }
		public float maxEnergy { get; set; }
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public int particleCount { get; private set; }
		public void Emit() { particleCount++; }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}
	public class ParticleAnimator : Component { public bool autodestruct { get; set; } }
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool enableEmission { get; set; } = true;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public int particleCount { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
	}

	public class GUIElement : Behaviour { public bool HitTest(Vector3 screenPosition) { return false; } }
	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Material material { get; set; }
		public Font font { get; set; }
		public Vector2 pixelOffset { get; set; }
		public int fontSize { get; set; }
	}
	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
	}
	public class TextMesh : Component { public string text { get; set; } = ""; public Font font { get; set; } public float characterSize { get; set; } = 1f; }
	public class Skybox : Behaviour { public Material material { get; set; } }
	public class Projector : Behaviour { public Material material { get; set; } }
	public class LensFlare : Behaviour { public float brightness { get; set; } = 1f; public Color color { get; set; } = Color.white; }
}
