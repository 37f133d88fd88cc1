// Stand-in for the Unity engine's rendering and sound (UnityEngine), as data only: nothing is drawn,
// and a clip that sounds is written to the console.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y) { return pixels[Math.Min(Math.Max(y, 0), height - 1) * width + Math.Min(Math.Max(x, 0), width - 1)]; }
		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>Not Unity API: a blank clip of the given length.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, minDistance = 1f, spatialBlend;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }

		void Start()
		{
			if (playOnAwake && clip != null && !isPlaying) Play();
		}

		public void Play()
		{
			isPlaying = true;
			PlayOneShot(clip);
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute && clip != null) Console.WriteLine("[sound] " + clip.name);
		}
	}
}
