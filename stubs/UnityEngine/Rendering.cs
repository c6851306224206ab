// Stand-ins for Unity's scene components that draw, animate, sound or collide: Renderer, Material,
// Texture2D, Camera, Animator, AudioSource, Collider, ParticleEmitter, ParticleSystem. They keep
// their values and draw, play and simulate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source) { name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		object Get(string key) { object v; return props.TryGetValue(key, out v) ? v : null; }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { object v = Get(name); return v is Color ? (Color)v : Color.white; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { object v = Get(name); return v is float ? (float)v : 0f; }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST"] = value; }
		public Vector2 GetTextureOffset(string name) { object v = Get(name + "_ST"); return v is Vector2 ? (Vector2)v : Vector2.zero; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	// Like Unity, .material gives this renderer its own copy of the shared material on first use.
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool owned;
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}
		public Material material
		{
			get
			{
				if (!owned) { owned = true; Own(); }
				return sharedMaterial;
			}
			set { sharedMaterial = value; owned = true; }
		}
		public Material[] materials
		{
			get { if (!owned) { owned = true; Own(); } return sharedMaterials; }
			set { sharedMaterials = value; owned = true; }
		}
		void Own()
		{
			if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() };
			Material[] m = new Material[sharedMaterials.Length];
			for (int i = 0; i < m.Length; i++) m[i] = sharedMaterials[i] == null ? null : new Material(sharedMaterials[i]);
			sharedMaterials = m;
		}
	}
	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public enum TextureFormat { ARGB32 = 5 }
	public class Texture2D : Texture
	{
		Color[] pixels;
		/// <summary>
		/// format and mipChain are ignored; only the pixel array sized width times height is kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
		}
		public void Apply() { }
		// Not a real PNG: the raw RGBA bytes, as nothing here decodes images.
		public byte[] EncodeToPNG()
		{
			byte[] b = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				b[i * 4] = (byte)(Mathf.Clamp01(pixels[i].r) * 255); b[i * 4 + 1] = (byte)(Mathf.Clamp01(pixels[i].g) * 255);
				b[i * 4 + 2] = (byte)(Mathf.Clamp01(pixels[i].b) * 255); b[i * 4 + 3] = (byte)(Mathf.Clamp01(pixels[i].a) * 255);
			}
			return b;
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }
		public static Camera main
		{
			get
			{
				// This finds an active object named "Main Camera". Unity instead returns the first
				// enabled camera tagged MainCamera.
				GameObject g = GameObject.Find("Main Camera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		[NonSerialized] public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// This only logs the clip name; Unity plays the sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { Debug.Log("PlayOneShot " + (clip == null ? "null" : clip.name)); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] public int emitted;
		/// <summary>
		/// This only adds to a counter; Unity spawns the particles.
		/// </summary>
		public void Emit(int count) { emitted += count; }
	}
}
