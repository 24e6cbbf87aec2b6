using UnityEngine;

/// <summary>
/// Menu pages for tests, as a scene would hold them, and the mouse driven through the real input path.
/// Pages are laid out at the screen's own size (m_editionRez = Screen size), so item units are screen pixels
/// with a top-left origin (the rects' space); Left/Top anchors (the enums' defaults).
/// Other test files may add helpers in their own `partial class UiKit` files.
/// </summary>
public static partial class UiKit
{
	static BitmapFont s_font;

	/// <summary>The camera OnGUI draws the pages' meshes with (Camera.current): made once, tagged MainCamera.</summary>
	public static Camera Camera()
	{
		if (UnityEngine.Camera.main != null) return UnityEngine.Camera.main;
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	/// <summary>The UISounds singleton (with its AudioSource) that a release and UIAnimation play through.</summary>
	public static UISounds Sounds()
	{
		if (UISounds.Instance != null) return UISounds.Instance;
		GameObject go = new GameObject("UISounds");
		go.AddComponent<AudioSource>();
		return go.AddComponent<UISounds>();
	}

	/// <summary>A bitmap font with every printable ASCII glyph, 8x16 pixels (16-pixel lines), shared by all texts.</summary>
	public static BitmapFont Font()
	{
		if (s_font != null) return s_font;
		s_font = new BitmapFont();
		s_font.m_lineHeight = 16;
		s_font.m_pageSize = new Vector2(256, 256);
		s_font.m_material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
		s_font.m_chars = new BitmapChar[95];
		for (int i = 0; i < 95; i++)
			s_font.m_chars[i] = new BitmapChar { Id = 32 + i, Position = new Vector2(i % 32 * 8, i / 32 * 16), Size = new Vector2(8, 16), XAdvance = 8 };
		return s_font;
	}

	/// <summary>A page: object `name` with root component T (which takes the focus, as on enable); makes the camera and sounds too.</summary>
	public static T Page<T>(string name) where T : UIRootItem
	{
		Camera();
		Sounds();
		return Root<T>(new GameObject(name));
	}

	/// <summary>A plain UIRootItem page (see Page&lt;T&gt;).</summary>
	public static UIRootItem Page(string name) { return Page<UIRootItem>(name); }

	static T Root<T>(GameObject go) where T : UIRootItem
	{
		T root = go.AddComponent<T>();
		root.m_editionRez = new Vector2(Screen.width, Screen.height);
		return root;
	}

	/// <summary>An item T named `name` under `parent` at (x, y) from the parent's corner, w x h, clickable: an image gets a
	/// blank texture of that size, an area m_w/m_h, a text the kit font at height h with its left edge at x.</summary>
	public static T Item<T>(Component parent, string name, float x, float y, float w = 100, float h = 40, bool clickable = true) where T : UIBaseItem
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		T item = go.AddComponent<T>();
		item.m_localCoord = new Vector2(x, y);
		item.m_clickable = clickable;
		UIImage image = item as UIImage;
		UIArea area = item as UIArea;
		UIText text = item as UIText;
		if (image != null) { image.m_image = new Texture2D((int)w, (int)h); image.m_imageRect = new Rect(0, 0, w, h); }
		if (area != null) { area.m_w = (int)w; area.m_h = (int)h; }
		if (text != null) { text.m_font = Font(); text.m_textHeight = (int)h; text.m_hotspot = GUIHorizontalAnchor.Left; text.m_text = ""; }
		return item;
	}

	/// <summary>A text that clicks fall through (not clickable), `height` pixels high.</summary>
	public static UIText Text(Component parent, string name, string text, float x, float y, float height = 16)
	{
		UIText t = Item<UIText>(parent, name, x, y, 0, height, false);
		t.m_text = text;
		return t;
	}

	/// <summary>A clickable image button with a "button text" label child, as the game's buttons are made.</summary>
	public static UIImage Button(Component parent, string name, float x, float y, float w = 120, float h = 40, string label = "")
	{
		UIImage b = Item<UIImage>(parent, name, x, y, w, h);
		Text(b, "button text", label, 4, 4, h - 8);
		return b;
	}

	/// <summary>Registers the "MessageBox" resource UIDialog.Instance loads: message0, message1, and the
	/// buttons "button left", "button center", "button right" (each with its "button text").</summary>
	public static void MessageBox()
	{
		GameObject asset = Engine.Prefab("MessageBox");
		UIDialog dialog = Root<UIDialog>(asset);
		Text(dialog, "message0", "", 280, 200, 20);
		Text(dialog, "message1", "", 280, 230, 20);
		Button(dialog, "button left", 280, 400);
		Button(dialog, "button center", 420, 400);
		Button(dialog, "button right", 560, 400);
		Engine.AddResource("MessageBox", asset);
	}

	/// <summary>Registers the "Waiting" resource UIDialogInfo.Instance loads (an empty notice page).</summary>
	public static void Waiting()
	{
		GameObject asset = Engine.Prefab("Waiting");
		Root<UIDialogInfo>(asset);
		Engine.AddResource("Waiting", asset);
	}

	/// <summary>Input.mousePosition (bottom-left origin) at the centre of an item's screen rect; runs one frame
	/// first if no layout has given it a rect yet.</summary>
	public static Vector3 Point(UIBaseItem item)
	{
		if (item.ComputedRect.width == 0 && item.ComputedRect.height == 0) Engine.Frame();
		Rect r = item.ComputedRect;
		return new Vector3(r.center.x, Screen.height - r.center.y, 0);
	}

	/// <summary>Mouse down over the item and one frame: the focused page lists it in m_just_pressed (and m_pressed while held).</summary>
	public static void Press(UIBaseItem item) { Press(Point(item)); }

	/// <summary>Mouse down at a screen point (as Input.mousePosition) and one frame.</summary>
	public static void Press(Vector3 point)
	{
		Input.mousePosition = point;
		Input.SetMouseButton(0, true);
		Engine.Frame();
	}

	/// <summary>Mouse up over the item and two frames: the page lists it in m_released, and every reader
	/// (scripts before or after the page, UIDialog's own update) sees it once.</summary>
	public static void Release(UIBaseItem item) { Release(Point(item)); }

	/// <summary>Mouse up at a screen point and two frames (see Release(item)).</summary>
	public static void Release(Vector3 point)
	{
		Input.mousePosition = point;
		Input.SetMouseButton(0, false);
		Engine.Frames(2);
	}

	/// <summary>Press then Release.</summary>
	public static void Click(UIBaseItem item) { Press(item); Release(item); }

	/// <summary>Click on the item whose object is named so (UI.Item).</summary>
	public static void Click(string name) { Click(UI.Item(name)); }

	/// <summary>Mouse down on an item, moved by `by` (screen pixels, top-left origin as the rects) over `steps` frames,
	/// then up for one frame: a UISlidingPanel under it gets drag_start, drag_do and drag_stop.</summary>
	public static void Drag(UIBaseItem from, Vector2 by, int steps = 10)
	{
		Vector3 p = Point(from);
		Input.mousePosition = p;
		Input.SetMouseButton(0, true);
		Engine.Frame();
		for (int i = 1; i <= steps; i++)
		{
			Input.mousePosition = p + new Vector3(by.x * i / steps, -by.y * i / steps, 0);
			Engine.Frame();
		}
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}
}
