// Stands in for the Unity engine's rendering, physics, audio and animation components. Nothing is
// drawn, simulated or played: each component only keeps the values it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; color = source.color; mainTexture = source.mainTexture;
			foreach (var f in source._floats) _floats[f.Key] = f.Value;
		}
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public void SetFloat(string name, float value) { _floats[name] = value; }
		public float GetFloat(string name) { return _floats.TryGetValue(name, out float v) ? v : 0f; }
	}
	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader carrying the name, unlike Unity, which gives null when no
		/// shader of that name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Sprite : Object { }
	public class Mesh : Object
	{
		public int[] triangles = new int[0];
	}
	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Renderer : Component
	{
		Material[] _materials = { new Material((Shader)null) };
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		/// <summary>
		/// A plain field that keeps its unit box until set, unlike Unity, which computes bounds
		/// from the renderer's mesh and transform.
		/// </summary>
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		public Material material { get { return _materials[0]; } set { _materials[0] = value; } }
		/// <summary>
		/// Gives the same instance as material, unlike Unity, where reading material hands the
		/// renderer its own copy and sharedMaterial keeps the shared one.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return _materials; } set { _materials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public void Clear() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}
	public class SphereCollider : Collider { }
	public class MeshCollider : Collider { }
	/// <summary>A contact, as a host delivers it to OnCollisionEnter.</summary>
	public class Collision
	{
		public Collision(Collider collider) { this.collider = collider; }
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum TransparencySortMode { Default, Perspective, Orthographic }
	public enum LightShadows { None, Hard, Soft }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Gives whatever Camera FindObjectOfType finds, ignoring tags, unlike Unity, which looks
		/// for an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public Color backgroundColor;
		public RenderTexture targetTexture;
		public DepthTextureMode depthTextureMode;
		public TransparencySortMode transparencySortMode;
		public float fieldOfView = 60f;
		public void Render() { }
	}
	public class Light : Behaviour
	{
		public LightShadows shadows;
		public float shadowStrength = 1f;
	}
	public static class RenderSettings
	{
		public static Color ambientSkyColor, ambientEquatorColor;
		public static bool fog;
	}
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
	public static class GUI
	{
		/// <summary>No GUI is drawn: a button is clicked in the frame in which the mouse is pressed inside it
		/// (GUI rects count from the top left of the screen, the mouse from the bottom left).</summary>
		public static bool Button(Rect position, string text)
		{
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			return Input.GetMouseButtonDown(0) && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Plays nothing; remembers the triggers and bools set, so a test can see them.</summary>
	public class Animator : Behaviour
	{
		public readonly List<string> Triggers = new List<string>();
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		public float speed = 1f;
		public void SetTrigger(string name) { Triggers.Add(name); }
		public void ResetTrigger(string name) { Triggers.Remove(name); }
		public void SetBool(string name, bool value) { _bools[name] = value; }
		public bool GetBool(string name) { return _bools.TryGetValue(name, out bool v) && v; }
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool mute;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}
	public class ScriptableObject : Object { }
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly System.Collections.Generic.Dictionary<string, float> _values = new System.Collections.Generic.Dictionary<string, float>();
		/// <summary>
		/// Stores any name and always returns true, unlike Unity, which returns false for a
		/// parameter the mixer does not expose.
		/// </summary>
		public bool SetFloat(string name, float value) { _values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
	}
}
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		// As Unity: with no material set, the graphic's default material is given.
		static readonly Material s_defaultMaterial = new Material((Shader)null) { name = "Default UI Material" };
		Material _material;
		public Material material { get { return _material ?? s_defaultMaterial; } set { _material = value; } }
	}
	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}
	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// Takes any value, unlike Unity, which clamps fillAmount to the range 0 to 1.
		/// </summary>
		public float fillAmount = 1f;
	}
	public class Button : Behaviour
	{
		public bool interactable = true;
	}
	public class Slider : Behaviour
	{
		/// <summary>
		/// Has no minimum or maximum and takes any value, unlike Unity, which clamps the value to
		/// the slider's range.
		/// </summary>
		public float value;
	}
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
	}
	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution;
		public float matchWidthOrHeight;
	}
	public class HorizontalLayoutGroup : Behaviour
	{
		public float spacing;
	}
	public class GridLayoutGroup : Behaviour
	{
		public Vector2 spacing;
	}
}
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
	}
}
namespace UnityEngine.iOS
{
	public enum DeviceGeneration { Unknown, iPhone4, iPhone4S, iPad2Gen, iPad3Gen, iPhone5, iPadMini1Gen, iPhone6, iPhone6Plus }
}
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
namespace UnityEngine.Purchasing
{
	// Plugin_Miririo imports this namespace and uses nothing from it: no store is built.
	internal static class NamespacePlaceholder { }
}
namespace UnityStandardAssets.ImageEffects
{
	// Stands in for Unity's Standard Assets image effects: they draw nothing here.
	public class ImageEffectBase : UnityEngine.MonoBehaviour
	{
		public UnityEngine.Shader shader;
		UnityEngine.Material _material;
		protected UnityEngine.Material material
		{
			get { return _material ?? (_material = new UnityEngine.Material(shader)); }
		}
		protected virtual void Start() { }
	}
	public class NoiseAndScratches : UnityEngine.MonoBehaviour
	{
		public bool monochrome = true;
		public float grainIntensityMin = 0.1f, grainIntensityMax = 0.2f;
	}
}
