// Stand-in for the Unity 3 engine's camera, renderers, materials, textures, immediate-mode GUI and
// GUI elements (GUIText, GUITexture). Nothing is drawn: what a frame shows is recorded for the host.
// The camera is an orthographic top-down view: world x,z <-> screen x,y.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>Host-set scale of the top-down view; the transform's x,z is the screen's centre.</summary>
		public float pixelsPerUnit = 20f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in EngineHost.LiveComponents<Camera>()) return c;
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.z - c.z) * pixelsPerUnit + Screen.height / 2f, c.y - p.y);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - Screen.width / 2f) / pixelsPerUnit + c.x, c.y - p.z, (p.y - Screen.height / 2f) / pixelsPerUnit + c.z);
		}

		/// <summary>A ray straight down through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, -1f, 0f)); }

		internal bool Sees(Bounds b)
		{
			Vector3 min = WorldToScreenPoint(b.min), max = WorldToScreenPoint(b.max);
			return max.x >= 0f && min.x <= Screen.width && max.y >= 0f && min.y <= Screen.height;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { if (source != null) { color = source.color; name = source.name; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material sharedMat;
		[NonSerialized] Material ownMat;
		/// <summary>This renderer's own material, copied from the shared one on first use as Unity does.</summary>
		public Material material
		{
			get { return ownMat ?? (ownMat = new Material(sharedMat)); }
			set { ownMat = value; }
		}
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				return enabled && gameObject.activeSelf && !destroyed && cam != null && cam.Sees(bounds);
			}
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static Color color = Color.white;

		// GUI space has y downward from the top; Input.mousePosition has it upward from the bottom.
		static bool MouseIn(Rect r)
		{
			Vector3 m = Input.mousePosition;
			return r.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			EngineHost.RecordDraw("texture", image != null ? image.name : "null", null, position, color);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Press(position, image != null ? image.name : "null", null);
		}
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Texture2D bg = style != null ? style.normal.background : null;
			return Press(position, bg != null ? bg.name : "", text);
		}
		static bool Press(Rect position, string name, string text)
		{
			EngineHost.RecordDraw("button", name, string.IsNullOrEmpty(text) ? null : text, position, color);
			return Event.current != null && Event.current.type == EventType.MouseUp && MouseIn(position);
		}

		public static void Label(Rect position, string text) { Label(position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Color c = style != null ? style.normal.textColor : color;
			EngineHost.RecordDraw("label", "", text, position, new Color(c.r, c.g, c.b, c.a * color.a));
		}
	}

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return new Rect(0f, 0f, 0f, 0f); }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		/// <summary>Centred on the transform's viewport position, sized by its scale times the screen.</summary>
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2f, p.y * Screen.height - h / 2f, w, h);
		}
	}

	public class GUIText : GUIElement
	{
		public const float LineHeight = 20f, CharWidth = 10f;
		public string text = "";
		public float lineSpacing = 1f;
		Material mat;
		public Material material
		{
			get { return mat ?? (mat = new Material()); }
			set { mat = value; }
		}
		/// <summary>Anchored at its upper left on the transform's viewport position.</summary>
		public override Rect GetScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			Vector3 p = transform.position;
			float w = longest * CharWidth, h = lines.Length * LineHeight * lineSpacing;
			return new Rect(p.x * Screen.width, p.y * Screen.height - h, w, h);
		}
	}
}
