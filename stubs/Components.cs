// Stand-in for the Unity engine's built-in components: Camera, the renderers, TextMesh, Sprite,
// Material, ParticleSystem, audio, and the 2D physics (colliders, Rigidbody2D, Physics2D raycasts).
// Nothing is drawn or heard: each keeps the state the game sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Orthographic, looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
					Camera c = go.GetComponent<Camera>();
					if (c && c.enabled) return c;
				}
				return null;
			}
		}
		float Unit { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
		}
	}

	/// <summary>A blank placeholder with a name.</summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public int renderQueue = 2000;
		public Material() { name = "Material"; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material m_SharedMaterial = new Material();
		[NonSerialized] Material m_Material;

		/// <summary>This renderer's own material, made from the shared one on first use.</summary>
		public Material material
		{
			get { return m_Material ?? (m_Material = new Material(m_SharedMaterial)); }
		}
		public Material[] materials { get { return new[] { material }; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public TextAnchor anchor;
	}

	public class ParticleSystem : Component
	{
		public float playbackSpeed = 1;
		/// <summary>Nothing is drawn, so there is nothing to emit.</summary>
		public void Play() { }
	}

	/// <summary>A sound with a name and a length in seconds.</summary>
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public bool isPlaying
		{
			get
			{
				return playing && (loop || Time.realtimeSinceStartup - startedAt < (clip ? clip.length : 0));
			}
		}
		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1;
	}

	public class Collider2D : Behaviour
	{
		internal virtual Vector2 Size { get { return Vector2.zero; } }

		/// <summary>The collider's box in the world, centred on its transform.</summary>
		internal bool Contains(Vector2 point)
		{
			// Only size and lossyScale shape the box, and it stays axis-aligned on the transform.
			// In Unity a BoxCollider2D also takes its offset and turns with the transform.
			Vector2 at = transform.position;
			Vector3 s = transform.lossyScale;
			float hx = Math.Abs(Size.x * s.x) / 2, hy = Math.Abs(Size.y * s.y) / 2;
			return Math.Abs(point.x - at.x) <= hx && Math.Abs(point.y - at.y) <= hy;
		}
		internal bool Overlaps(Vector2 at, Collider2D other)
		{
			Vector3 s = transform.lossyScale, so = other.transform.lossyScale;
			Vector2 o = other.transform.position;
			float hx = Math.Abs(Size.x * s.x) / 2 + Math.Abs(other.Size.x * so.x) / 2;
			float hy = Math.Abs(Size.y * s.y) / 2 + Math.Abs(other.Size.y * so.y) / 2;
			return Math.Abs(at.x - o.x) <= hx && Math.Abs(at.y - o.y) <= hy;
		}
		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 Size { get { return size; } }
	}

	public class Collision2D
	{
		public Vector2 relativeVelocity { get; internal set; }
	}

	/// <summary>Falls under gravity unless kinematic; stops on the first static collider it meets.</summary>
	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float mass = 1;
		public float gravityScale = 1;
		public Vector2 velocity;
		[NonSerialized] internal Collider2D restingOn;

		/// <summary>A push of force × 0.02 s over the body's mass.</summary>
		public void AddForce(Vector2 force)
		{
			velocity = velocity + force * (0.02f / mass);
			restingOn = null;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
	}

	public static class Physics2D
	{
		public const float Gravity = 9.81f;

		static IEnumerable<Collider2D> Colliders()
		{
			return Engine.objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToArray();
		}

		/// <summary>The zero-length cast every caller makes: the collider under the point nearest the camera.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			return Raycast(origin, direction, distance, -1);
		}
		/// <summary>
		/// Direction and distance are ignored: only colliders containing the origin count, and the
		/// lowest z wins. Unity instead casts along the direction for the given distance.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Collider2D best = null;
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Contains(origin)) continue;
				if (best == null || c.transform.position.z < best.transform.position.z) best = c;
			}
			return new RaycastHit2D { collider = best };
		}

		internal static void Step(float dt)
		{
			if (dt <= 0) return;
			Collider2D[] colliders = Colliders().ToArray();
			foreach (Rigidbody2D body in Engine.objects.SelectMany(o => o.components.OfType<Rigidbody2D>()).ToArray())
			{
				if (!body || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
				Collider2D own = body.GetComponent<Collider2D>();
				Vector2 from = body.transform.position;
				if (body.restingOn && body.restingOn.Live && own && own.Overlaps(from, body.restingOn)) continue;
				body.restingOn = null;
				body.velocity = body.velocity + new Vector2(0, -Gravity * body.gravityScale * dt);
				Vector2 to = from + body.velocity * dt;
				body.transform.position = new Vector3(to.x, to.y, body.transform.position.z);
				if (!own || !own.Live) continue;
				foreach (Collider2D c in colliders)
				{
					// Colliders whose object has a Rigidbody2D are skipped, so bodies pass through
					// each other, unlike Unity, where two dynamic bodies collide.
					if (c.gameObject == body.gameObject || c.GetComponent<Rigidbody2D>()) continue;
					if (!own.Overlaps(to, c) || own.Overlaps(from, c)) continue;
					Collision2D hit = new Collision2D { relativeVelocity = body.velocity };
					body.velocity = Vector2.zero;
					body.restingOn = c;
					Engine.SendCollision(body.gameObject, hit);
					Engine.SendCollision(c.gameObject, hit);
					break;
				}
			}
		}
	}
}
