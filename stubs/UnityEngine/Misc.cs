// Stand-in for Unity's engine (UnityEngine): input, screen, GUI elements, rendering, audio and effects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int fingerId;
		public float deltaTime;
		public int tapCount;
	}

	public static class Input
	{
		// The host sets touches, acceleration and keysDown each frame (not Unity's setters).
		public static Touch[] touches { get => _touches; set => _touches = value ?? new Touch[0]; }
		static Touch[] _touches = new Touch[0];
		public static Vector3 acceleration { get; set; }
		public static readonly HashSet<string> keysDown = new HashSet<string>();
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int i) => touches[i];
		public static Vector3 mousePosition => touches.Length > 0 ? (Vector3)touches[0].position : Vector3.zero;
		public static bool GetKeyDown(string key) => keysDown.Contains(key);
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed defaults that the host may overwrite; in Unity these are read-only and come from
		/// the actual display.
		/// </summary>
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static float dpi { get; set; } = 326;
	}

	public class GUIElement : Behaviour
	{
		internal virtual Rect ScreenRect => new Rect();
		public Rect GetScreenRect() => ScreenRect;
		public bool HitTest(Vector3 screenPosition) => enabled && gameObject.activeInHierarchy && ScreenRect.Contains(screenPosition);
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		/// <summary>
		/// The rect's size comes from pixelInset alone; Unity also adds transform.localScale times
		/// the screen size, so a scaled GUITexture is smaller here.
		/// </summary>
		internal override Rect ScreenRect => new Rect(transform.position.x * Screen.width + pixelInset.x, transform.position.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
	}

	public class GUIText : GUIElement
	{
		Material mat;
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public Vector2 pixelOffset;
		public Material material { get => mat ??= new Material(); set => mat = value; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, made and cached on first request, unlike Unity, which returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => known.TryGetValue(name, out var s) ? s : known[name] = new Shader { name = name };
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Shader shader;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture; shader = source.shader;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Renderer : Component
	{
		Material shared;
		bool instanced;
		public bool enabled = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
		// Like Unity, reading material makes this renderer its own copy of the shared one.
		public Material material
		{
			get { if (!instanced) { shared = shared == null ? new Material() : new Material(shared); instanced = true; } return shared; }
			set { shared = value; instanced = true; }
		}
		public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int Emitted; // stand-in member: emissions counted
		public void Emit() => Emitted++;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = Enumerable.Repeat(Color.white, 5).ToArray();
	}

	public static class Resources
	{
		// The art is missing: every load gives a blank 64x64 texture named after the path.
		public static Object Load(string path) => new Texture2D(64, 64) { name = path };
		public static Object[] FindObjectsOfTypeAll(Type type) => type == typeof(GameObject)
			? GameObject.all.ToArray<Object>()
			: GameObject.all.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray<Object>();
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}

	public static class Handheld
	{
		public static int vibrateCount; // stand-in member: Vibrate() calls
		public static void Vibrate() => vibrateCount++;
	}

	public class WWW
	{
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here; Unity reports whether the player is a development build.
		/// </summary>
		public static bool isDebugBuild => false;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; } // for the host
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute;
		public bool isPlaying { get; private set; }
		public readonly List<AudioClip> Played = new List<AudioClip>(); // stand-in member: what was played
		/// <summary>
		/// isPlaying stays true until Stop, even after the clip would have ended, and PlayOneShot
		/// ignores volumeScale and does not set isPlaying; Unity clears isPlaying when playback
		/// finishes.
		/// </summary>
		public void Play() { isPlaying = true; Played.Add(clip); }
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => Played.Add(clip);
		public void PlayOneShot(AudioClip clip, float volumeScale) => Played.Add(clip);
	}
}
