// Engine stand-in (UnityEngine): cameras, renderers, assets, colliders and audio. They hold what is set and
// draw, play or simulate nothing; the camera's screen-to-world mapping is computed for real.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera current { get; internal set; }
		/// <summary>
		/// Unlike Unity, which gives null when no enabled camera is tagged MainCamera, this stub
		/// then falls back to the first enabled camera.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public float orthographicSize = 5f;
		Matrix4x4? m_projection;

		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		// Orthographic projection, unless set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_projection.HasValue) return m_projection.Value;
				return Matrix4x4.Scale(new Vector3(1f / (orthographicSize * aspect), 1f / orthographicSize, -0.002f));
			}
			set { m_projection = value; }
		}
		public void ResetProjectionMatrix() { m_projection = null; }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Matrix4x4 m = projectionMatrix;
			Rect r = pixelRect;
			Vector3 view = new Vector3(((p.x - r.x) / r.width * 2 - 1) / m.m00, ((p.y - r.y) / r.height * 2 - 1) / m.m11, p.z);
			return transform.position + transform.rotation * view;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material((Shader)null);
		Material m_material;
		// As the engine does, a renderer's own copy of its shared material, made on first use.
		public Material material
		{
			get { return m_material ?? (m_material = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial)); }
			set { m_material = sharedMaterial = value; }
		}
		// The object's box: its position and scale.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
		/// <summary>
		/// Never null here: it goes through mesh and makes an empty Mesh, where Unity's sharedMesh
		/// gives null when none is set.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } set { m_mesh = value; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles;
		public void Clear() { vertices = null; uv = null; colors = null; triangles = null; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always a new shader, where Unity gives null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1), mainTextureOffset;
		public Color color = Color.white;
		public int renderQueue;
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Copies only shader, texture, color and render queue, where Unity copies every property;
		/// texture scale and offset stay default.
		/// </summary>
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; renderQueue = source.renderQueue; }
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>Also the blank placeholder for missing art.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity, angularVelocity;
	}

	public class Collision
	{
		public Collider collider;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public bool isPlaying { get; private set; }
		public float time;	// play position; Play starts the clip over
		public void Play() { isPlaying = true; time = 0f; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
	}

	public static class GL
	{
		public static void Viewport(Rect r) { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
