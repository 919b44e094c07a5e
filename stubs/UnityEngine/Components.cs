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
		public static Shader Find(string name)
		{
			Shader s;
			// Any name gives a shader here, made and cached on first request, unlike Unity, where
			// a name with no shader gives null.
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
		public Material() { }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string p, Color c) { m_props[p] = c; }
		public Color GetColor(string p) { object v; return m_props.TryGetValue(p, out v) && v is Color c ? c : Color.white; }
		public void SetTexture(string p, Texture t) { m_props[p] = t; }
		public Texture GetTexture(string p) { object v; return m_props.TryGetValue(p, out v) ? v as Texture : null; }
		public void CopyPropertiesFromMaterial(Material m) { m_props = new Dictionary<string, object>(m.m_props); }
		internal Material CloneMaterial() { var m = (Material)MemberwiseClone(); m.m_props = new Dictionary<string, object>(m_props); m.m_id = Runtime.NewId(); return m; }
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
	}
	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { }
		/// <summary>
		/// Only checks that the data has at least 24 bytes and a PNG signature, and leaves the
		/// texture unchanged, unlike Unity, which decodes PNG or JPG data into the texture and
		/// resizes it.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'; }
	}

	public class MovieTexture : Texture
	{
		double m_start;
		bool m_playing;
		public float duration { get; set; } = 10f;
		public bool isPlaying { get { return m_playing && Runtime.s_realTime - m_start < duration; } }
		public void Play() { if (!isPlaying) m_start = Runtime.s_realTime; m_playing = true; }
		public void Stop() { m_playing = false; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class TextAsset : Object
	{
		public string text { get; set; } = "";
		public override string ToString() { return text; }
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		bool m_instanced;
		public bool enabled { get; set; } = true;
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

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// A collider with no override of this gives a zero-size box at its transform's position,
		/// unlike Unity, where the bounds enclose the collider's shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; public int direction { get; set; } = 1; }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return position + rotation * centerOfMass; } }
	}
	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				// When no camera is tagged MainCamera this falls back to the first live camera,
				// unlike Unity, which gives null.
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}
		public static Camera[] allCameras { get { return Runtime.LiveObjects().Where(g => g.IsActiveInHierarchy).SelectMany(g => g.m_components.OfType<Camera>()).Where(c => !c.m_destroyed && c.enabled).ToArray(); } }
		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }
	}
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
	public class AudioSource : Behaviour
	{
		[NonSerialized] public List<string> log = new List<string>();
		double m_start;
		bool m_playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get { return m_playing ? (float)(Runtime.s_realTime - m_start) : 0f; } set { m_start = Runtime.s_realTime - value; } }
		public bool isPlaying { get { return m_playing && (loop || clip == null || clip.length <= 0f || time < clip.length); } }
		string ClipName(AudioClip c) { return c != null ? c.name : "null"; }
		public void Play() { log.Add("Play " + ClipName(clip)); m_playing = true; m_start = Runtime.s_realTime; }
		public void Stop() { log.Add("Stop " + ClipName(clip)); m_playing = false; }
		public void PlayOneShot(AudioClip c) { log.Add("PlayOneShot " + ClipName(c)); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
		internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
	}
}
