// Stand-in for the Unity engine (not Unity itself): the plain components and assets. Art, sound,
// physics and rendering only keep their values; the host prints what shows and what sounds.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class AudioClip : Object
	{
		internal float clipLength;
		public float length { get { return clipLength; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public bool SetPass(int pass) { return true; }
	}

	public class Font : Object
	{
		public Material material = new Material();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material
		{
			get { return sharedMaterial ?? (sharedMaterial = new Material()); }
			set { sharedMaterial = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public Color color = Color.white;
	}

	public class GUIElement : Behaviour
	{
		/// <summary>
		/// Ignores the position and is true only for the element the host names, whereas Unity
		/// tests the point against the element's screen rectangle.
		/// </summary>
		public bool HitTest(Vector3 screenPosition) { return Host.hitElement == this; }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Material material = new Material();
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUILayer : Behaviour
	{
		/// <summary>The element that the host says is under the pointer, else null.</summary>
		public GUIElement HitTest(Vector3 screenPosition) { return Host.hitElement; }
	}

	/// <summary>Stand-in for the camera's glow image effect: it keeps its intensity only.</summary>
	public class GlowEffect : MonoBehaviour
	{
		public float glowIntensity = 1.5f;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get { return Host.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Treats the camera as orthographic and unrotated, with z as a plain difference; Unity
			// uses the camera's full projection and transform.
			return new Vector3((p.x - c.x) / (2f * orthographicSize * Aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * Aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		internal float startedAt;
		bool playing;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Host.unscaledNow - startedAt < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startedAt = Host.unscaledNow;
			if (clip != null) Host.Sound(clip);
		}

		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
		/// <summary>
		/// The volume scale is ignored, unlike Unity, which scales the one-shot's loudness.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { if (oneShot != null) Host.Sound(oneShot); }

		public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position) { PlayClipAtPoint(oneShot, position, 1f); }
		public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position, float volume) { if (oneShot != null) Host.Sound(oneShot); }
	}

	public class Light : Behaviour
	{
		public static int pixelLightCount = 4;
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Both bodies are empty, so no force or torque is applied, while Unity's Rigidbody pushes
		/// the body.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddTorque(Vector3 torque, ForceMode mode) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity;
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public string name = "";
		public float speed = 1f, time;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		internal readonly List<AnimationState> states = new List<AnimationState>();
		/// <summary>
		/// Never reports playing, and Play only returns true, whereas Unity's Animation runs its
		/// clips.
		/// </summary>
		public bool isPlaying { get { return false; } }
		public bool Play() { return true; }
		public bool Play(string animationName, PlayMode mode) { return true; }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void TexCoord2(float x, float y) { }
	}
}
