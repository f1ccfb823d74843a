/*
 * Stand-in for the game engine's sound, animation, particles, rendering and GUI types
 * (UnityEngine). Nothing is drawn or heard: each keeps the state the game reads back (playing or
 * not, material, text, camera size). An animation clip plays for clip_length seconds. Not the
 * engine.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume = 1, spatialBlend, minDistance = 1;
		public bool isPlaying { get; private set; }
		public int play_count { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop; in Unity it turns false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; play_count++; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Animation : Behaviour
	{
		/// <summary>Seconds every clip lasts.</summary>
		public float clip_length = 0.5f;
		float end_time = -1;
		public bool isPlaying { get { return Time.time < end_time; } }
		public bool Play() { return Play("default"); }
		/// <summary>
		/// Ignores the clip name and always returns true; Unity returns false when the clip cannot
		/// be played.
		/// </summary>
		public bool Play(string clip)
		{
			end_time = Time.time + clip_length;
			return true;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool Resize(int width, int height) { this.width = width; this.height = height; return true; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Material() { name = "material"; }
		/// <summary>
		/// Copies only the name, so every copy, even the material getter's, lacks colors and
		/// offsets; Unity copies all properties.
		/// </summary>
		public Material(Material source) { name = source.name; }
		public void SetColor(string property, Color c) { colors[property] = c; }
		public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
	}

	public class Renderer : Component
	{
		Material[] slots = { new Material() };
		bool own_copy;
		public Material sharedMaterial { get { return slots[0]; } set { slots = new[] { value }; own_copy = false; } }
		/// <summary>This renderer's own copy of its first material, as the engine hands out.</summary>
		public Material material
		{
			get
			{
				if (!own_copy) { slots[0] = new Material(slots[0]); own_copy = true; }
				return slots[0];
			}
			set { slots = new[] { value }; own_copy = true; }
		}
		public Material[] materials { get { return (Material[])slots.Clone(); } set { slots = (Material[])value.Clone(); } }
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
	}

	public class Projector : Behaviour
	{
		public float farClipPlane = 100;
	}

	public class NavMeshAgent : Behaviour { }
	public class NavMeshPath { }

	public static class GUI
	{
		public static Matrix4x4 matrix;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}
}
