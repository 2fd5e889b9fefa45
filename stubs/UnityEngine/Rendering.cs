// Stand-in for the Unity engine: rendering holders (Renderer, ParticleSystem, Camera, Material, textures, Graphics, GL, Gizmos); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Only the flag is set and no particles are emitted, while Unity's Play also plays child
		/// particle systems by default.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}
	}

	public class Material : Object
	{
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		// Stand-in: a material named after its shader.
		public Material(string shaderName)
		{
			name = shaderName;
		}

		public int passCount
		{
			// This is always 1, whatever the shader, while Unity gives the number of passes in the
			// material's shader.
			get { return 1; }
		}

		public bool SetPass(int pass)
		{
			return true;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			vectors[propertyName] = vector;
		}

		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			vectors.TryGetValue(propertyName, out v);
			return v;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			textures.TryGetValue(propertyName, out t);
			return t;
		}

		internal override void OnCloned()
		{
			vectors = new Dictionary<string, Vector4>(vectors);
			textures = new Dictionary<string, Texture>(textures);
		}
	}

	public class Texture : Object
	{
		internal int w;
		internal int h;

		public virtual int width
		{
			get { return w; }
			set { w = value; }
		}

		public virtual int height
		{
			get { return h; }
			set { h = value; }
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth = 24)
		{
			w = width;
			h = height;
		}

		public static RenderTexture active { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color32[width * height];
		}

		// Nothing is drawn, so the screen reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int px = destX + x;
					int py = destY + y;
					if (px >= 0 && px < w && py >= 0 && py < h)
					{
						pixels[py * w + px] = new Color32(0, 0, 0, 255);
					}
				}
			}
		}

		public void Apply()
		{
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])pixels.Clone();
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}
	}

	public static class GL
	{
		public const int QUADS = 7;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex(Vector3 v) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
