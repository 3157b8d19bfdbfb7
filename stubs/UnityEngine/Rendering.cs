// Stand-in for UnityEngine rendering types: Camera (orthographic, screen = Screen.width x height), Renderer,
// SpriteRenderer, MeshRenderer, MeshFilter, Mesh, Sprite, Texture/Texture2D, Material, Font, TextMesh,
// TextAnchor, Canvas, CanvasGroup, RenderMode. Nothing is drawn; they keep what they are given.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;  // a field, so a scene description can set it
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				var all = Object.FindObjectsOfType<Camera>();
				// Unity gives null when no enabled camera carries the MainCamera tag; this falls
				// back to the first camera found, so a null check on Camera.main behaves
				// differently here.
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}

		// world units per screen pixel: the view is 2 * orthographicSize high, centred on the camera
		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			// The camera's rotation is ignored: the offset is taken along world axes, while Unity
			// projects through the camera's orientation, so this matches Unity only for an
			// unrotated camera.
			var d = position - transform.position;
			return new Vector3(Screen.width / 2f + d.x / UnitsPerPixel, Screen.height / 2f + d.y / UnitsPerPixel, d.z);
		}

		/// <summary>z of the point is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
		}

		/// <summary>
		/// The ray always points along world +z, whereas Unity's ray follows the camera's forward
		/// direction, so this matches Unity only for an unrotated orthographic camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the size from a PNG or JPEG header (no pixels are kept); false when the data is neither.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16); height = BigEndian(data, 20);
				return true;
			}
			if (data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length; )
			{
				if (data[i] != 0xFF) return false;
				int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8];
					return true;
				}
				i += 2 + len;
			}
			return false;
		}

		static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>Size in pixels; a blank placeholder has none unless given one.</summary>
		public Rect rect { get; set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source) { floats = new Dictionary<string, float>(source.floats); name = source.name; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
	}

	public class Font : Object
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		Material m_material;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }

		/// <summary>World-space box of the local content (LocalSize around the object's position, scaled).</summary>
		public Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(LocalCenter, transform.lossyScale), Vector3.Scale(LocalSize, transform.lossyScale)); } }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override Vector3 LocalSize { get { return sprite == null ? Vector3.zero : (Vector3)(sprite.rect.size / sprite.pixelsPerUnit); } }
		internal override Vector3 LocalCenter { get { return sprite == null ? Vector3.zero : (Vector3)((sprite.rect.size / 2 - sprite.pivot) / sprite.pixelsPerUnit); } }
	}

	public class MeshRenderer : Renderer
	{
		internal override Vector3 LocalSize { get { var m = Mesh; return m == null || m.vertices.Length == 0 ? Vector3.zero : Max(m) - Min(m); } }
		internal override Vector3 LocalCenter { get { var m = Mesh; return m == null || m.vertices.Length == 0 ? Vector3.zero : (Max(m) + Min(m)) / 2; } }
		Mesh Mesh { get { var f = GetComponent<MeshFilter>(); return f == null ? null : f.mesh; } }
		static Vector3 Min(Mesh m) { return new Vector3(m.vertices.Min(v => v.x), m.vertices.Min(v => v.y), m.vertices.Min(v => v.z)); }
		static Vector3 Max(Mesh m) { return new Vector3(m.vertices.Max(v => v.x), m.vertices.Max(v => v.y), m.vertices.Max(v => v.z)); }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
