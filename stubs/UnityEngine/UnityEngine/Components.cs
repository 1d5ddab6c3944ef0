// Stand-in for the engine's built-in components: Animator (records parameters and triggers, plays
// nothing), AudioSource, renderers, ParticleSystem (module structs are handles), Collider,
// BoxCollider (overlaps raise trigger messages, see Runtime), Rigidbody, Camera, Canvas, Light.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public readonly List<string> triggers = new List<string>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		/// <summary>
		/// Triggers only pile up in the list and are never reset; Unity clears a trigger once a
		/// transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetInteger(string name, int value) { ints[name] = value; }
	}

	public class AudioSource : Behaviour
	{
		bool bl_Playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { return bl_Playing && clip != null; } }
		/// <summary>
		/// Playing stays true until Stop, since no clip ends here; in Unity a non-looping source
		/// stops playing when its clip finishes.
		/// </summary>
		public void Play() { bl_Playing = true; }
		public void Stop() { bl_Playing = false; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public Gradient colorGradient { get; set; } = new Gradient();
	}

	public class ParticleSystem : Component
	{
		internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white, Color.white), m_LifetimeColor = new MinMaxGradient(Color.white, Color.white);
		public bool isPlaying { get; private set; }

		public MainModule main { get { return new MainModule { ps = this }; } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { ps = this }; } }
		public void Play() { Play(true); }
		/// <summary>
		/// The withChildren argument is ignored and no child system is started; Unity also plays
		/// the children when it is true.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }

		public struct MainModule
		{
			internal ParticleSystem ps;
			public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
		}

		public struct ColorOverLifetimeModule
		{
			internal ParticleSystem ps;
			public MinMaxGradient color { get { return ps.m_LifetimeColor; } set { ps.m_LifetimeColor = value; } }
		}

		public struct MinMaxGradient
		{
			public Color colorMin, colorMax;
			public Gradient gradient;
			public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; gradient = null; }
			public static implicit operator MinMaxGradient(Gradient g) { return new MinMaxGradient { gradient = g }; }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public class Rigidbody : Component { }

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }

		// The first active camera tagged MainCamera.
		public static Camera main { get { return Runtime.FindAll<Camera>().Find(c => c.enabled && c.tag == "MainCamera"); } }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}

	public class Canvas : Behaviour
	{
		public string sortingLayerName { get; set; } = "Default";
		public Camera worldCamera { get; set; }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}
}
