// Stand-in for Unity's immediate-mode GUI, GUIText and GUITexture: state holders, nothing is drawn.
using System;

namespace UnityEngine {

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }

	public enum SpriteAlignment { Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom }

	public class RectOffset {
		public int left, right, top, bottom;
		public RectOffset() {}
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyle {
		public string name = string.Empty;
		public int fontSize;
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public ImagePosition imagePosition;
		public float fixedWidth, fixedHeight;
	}

	public class GUISkin : Object {
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle(), horizontalScrollbar = new GUIStyle(), horizontalScrollbarThumb = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName) { return Array.Find(customStyles, s => s.name == styleName); }
	}

	public enum EventType { Layout, Repaint }

	// The GUI event OnGUI is called for: each frame a layout event, then a repaint.
	public class Event {
		public static Event current { get; internal set; }
		public EventType type;
	}

	public static class GUI {
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image) {}
	}

	public class GUILayoutOption {}

	public static class GUILayout {
		public static void BeginHorizontal() {}
		public static void EndHorizontal() {}
		public static void Label(string text, string style, params GUILayoutOption[] options) {}
		/// <summary>
		/// The width is dropped, and the option carries no value, where Unity's keeps it for
		/// layout.
		/// </summary>
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
	}

	public class GUIText : Behaviour {
		public string text = string.Empty;
		public TextAnchor anchor;
		public int fontSize;
		Material mat;

		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }

		// Position in viewport units; about half a font size wide a character.
		public Rect GetScreenRect() {
			// A font size of 0 counts as 16 here, while Unity takes the size from the font.
			int size = fontSize == 0 ? 16 : fontSize;
			string[] lines = text.Split('\n');
			int chars = 0;
			foreach (string l in lines) chars = Math.Max(chars, l.Length);
			return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, chars * size / 2f, lines.Length * size);
		}
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
