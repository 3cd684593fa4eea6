// Stand-in for Unity's rendering, audio, animation and physics components: plain holders of the state
// the game sets and reads (nothing is drawn or played). Texture2D pixels, Mesh data, AnimationCurve and
// Font glyph advances are real data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>
		/// Returns the camera on whatever FindWithTag finds, enabled or not; Unity's Camera.main
		/// takes the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class Canvas : Behaviour { public float scaleFactor = 1f; }

	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public float GetAlpha() => alpha;
		public void SetAlpha(float value) => alpha = value;
	}

	public class CanvasGroup : Component { public float alpha = 1f; }

	public class Material : Object { public Vector2 mainTextureOffset; }

	public class Renderer : Component { public Material material = new Material(); }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer { public Gradient colorGradient; }

	public class Gradient { public GradientColorKey[] colorKeys; public GradientAlphaKey[] alphaKeys; }

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Piecewise-linear curve through its keys, clamped at both ends.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					var a = keys[i - 1]; var b = keys[i];
					return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public class Sprite : Object { }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		readonly Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}
		/// <summary>
		/// Indexes the pixel array directly, with no wrap-mode handling; Unity clamps or repeats
		/// out-of-range coordinates by wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) => pixels[y * width + x];
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
			return block;
		}
		public void Apply() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
	}

	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

	public struct CharacterInfo { public int advance; }

	/// <summary>
	/// A font whose glyph advances the host sets (per character, else the default advance). A dynamic
	/// font answers only for characters requested into its texture at that size.
	/// </summary>
	public class Font : Object
	{
		public readonly Dictionary<char, int> advances = new Dictionary<char, int>();
		public int defaultAdvance = 10;
		public bool dynamic;
		readonly HashSet<(char, int)> requested = new HashSet<(char, int)>();
		public void RequestCharactersInTexture(string characters, int size)
		{
			foreach (char ch in characters) requested.Add((ch, size));
		}
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			info = new CharacterInfo { advance = advances.TryGetValue(ch, out var a) ? a : defaultAdvance };
			if (dynamic && !requested.Contains((ch, size))) { info = new CharacterInfo(); return false; }
			return true;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public struct AnimatorStateInfo { public float length; }

	/// <summary>Records the state played; a state's length comes from the clip lengths the builder set.</summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, float> clipLengths = new Dictionary<string, float>();
		public string currentState;
		public readonly List<string> played = new List<string>();
		/// <summary>
		/// The state switches at once, so GetCurrentAnimatorStateInfo reports it the same frame; in
		/// Unity it shows after the animator next updates.
		/// </summary>
		public void Play(string stateName) { currentState = stateName; played.Add(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo { length = currentState != null && clipLengths.TryGetValue(currentState, out var l) ? l : 0f };
	}

	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public int playCount { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop or Pause, clip or none; in Unity it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; isPaused = false; playCount++; }
		public void Stop() { isPlaying = false; isPaused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
		public void UnPause() { if (isPaused) { isPlaying = true; isPaused = false; } }
	}

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public class MainModule
		{
			public float duration = 5f;
			public MinMaxCurve startLifetime = new MinMaxCurve(5f);
			public Color startColorValue = Color.white;
			public Color startColor { set => startColorValue = value; }
		}

		public class EmissionModule
		{
			public MinMaxCurve rateValue = new MinMaxCurve(10f);
			public MinMaxCurve rate { set => rateValue = value; }
		}

		public MainModule main { get; private set; } = new MainModule();
		public EmissionModule emission { get; private set; } = new EmissionModule();
		public int particleCount { get; private set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// The count only grows; particles never expire, unlike Unity, where each dies after its
		/// lifetime.
		/// </summary>
		public void Emit(int count) => particleCount += count;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Rigidbody2D : Component
	{
		public float gravityScale = 1f;
		public Vector2 force;
		public float torque;
		/// <summary>
		/// Forces and torque are only summed into fields; nothing moves the body, unlike Unity's
		/// physics step.
		/// </summary>
		public void AddForce(Vector2 f) => force = force + f;
		public void AddTorque(float t) => torque += t;
	}

	public struct JointAngleLimits2D { public float min, max; }

	public class HingeJoint2D : Component { public JointAngleLimits2D limits; }
}
