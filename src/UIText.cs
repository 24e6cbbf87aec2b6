/*
 * A text item that rebuilds itself when its public fields change. The mem_* fields hold the values
 * last applied, and DirtyContent compares against them. When content is dirty, on_gui takes a new
 * snapshot and composes glyphs from the font. It then places the rect by the hotspot anchor,
 * rescales the glyphs to it, and writes them into the patch's quads. on_draw renders straight from
 * the font only when there is no patch.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Menus/Text")]
public class UIText : UIBaseItem {
	public string m_text = null;
	public int m_textHeight = 16;
	public bool m_OverrideColor = false;
	public Color m_color = Color.cyan;
	public BitmapFont m_font = null;
	public GUIHorizontalAnchor m_hotspot = GUIHorizontalAnchor.Right;

	/// <summary>
	/// A content change can change the size, so it also counts as a coordinate change.
	/// </summary>
	public override bool DirtyCoord { get { return base.DirtyCoord || DirtyContent; } set { base.DirtyCoord = value; } }
	public override bool DirtyContent {
		get {
			if(m_OverrideColor != mem_OverrideColor) {return true;}
			if(m_OverrideColor && m_color != mem_color) {return true;}
			if(m_hotspot != mem_hotspot) {return true;}
			return base.DirtyContent || m_text != mem_text || m_textHeight != mem_height;
		}
		set {base.DirtyContent = value;}
	}

	/// <summary>
	/// Returns the cached size, recomputed when text or height differ from the last snapshot.
	/// Without a font it keeps the previous size, at first 8 by 8.
	/// </summary>
	public override Vector2 LocalSize {
		get {
			if(m_font == null) {return mem_size;}
			if(mem_text != m_text || mem_height != m_textHeight || mem_size.y != m_textHeight) {
				mem_size = m_font.CalculateSize(m_text, m_textHeight);
			}
			return mem_size;
		}
	}

	private Vector2 mem_size = new Vector2(8,8);
	private string mem_text = null;
	private int mem_height = 0;
	/// <summary>
	/// These starting values differ from the public defaults (override true against false, magenta
	/// against cyan, height 0 against 16), so the first DirtyContent check is always true.
	/// </summary>
	private bool mem_OverrideColor = true;
	private Color mem_color = Color.magenta;
	private GUIHorizontalAnchor mem_hotspot = GUIHorizontalAnchor.Right;

	internal BitmapString m_bitmap_string_display = null;
	private BitmapString m_bitmap_string_content = null;

	protected override void on_gui() {
		if(DirtyContent) {
			if(m_font != null) {mem_size = m_font.CalculateSize(m_text, m_textHeight);}
			mem_text = m_text;
			mem_height = m_textHeight;
			mem_OverrideColor = m_OverrideColor;
			mem_color = m_color;
			mem_hotspot = m_hotspot;
			compose_bitmap_string();
		}
		compute_coordinates();
		// The anchor sets which edge x refers to. Example: width 120 at x 400 anchored Right is
		// drawn from 280, and anchored Center from 340.
		if(m_hotspot == GUIHorizontalAnchor.Right) {m_rect.x -= m_rect.width;}
		if(m_hotspot == GUIHorizontalAnchor.Center) {m_rect.x -= m_rect.width/2;}
		resize_bitmap_string();
		if(m_patch != null && m_bitmap_string_display != null) {
			int n = m_bitmap_string_display.pos.Length;
			// Glyphs are written into existing quads only when the patch has enough. Otherwise
			// change_content is called instead.
			if(n <= m_patch.m_count) {
				for(int i=0;i<n;i++) {
					m_patch.change_coord(m_bitmap_string_display.pos[i], i);
					m_patch.change_uv(m_bitmap_string_display.uv[i], i);
				}
				m_patch.change_colors(m_bitmap_string_display.color, n);
				// Quads beyond the new glyph count get an empty rect, so a shorter string leaves
				// no stale glyphs. Example: after "1,000" becomes "999", quads 3 and 4 are
				// blanked.
				Rect blank = new Rect(0,0,0,0);
				for(int i=n;i<m_patch.m_count;i++) {
					m_patch.change_coord(blank, i);
				}
			} else {
				m_patch.change_content();
			}
		}
		// The snapshot now equals the fields, so after these resets DirtyContent reports false
		// until a field changes.
		DirtyCoord = false;
		DirtyContent = false;
	}

	/// <summary>
	/// Dropping the display string and marking coordinates dirty makes the next on_gui rescale the
	/// glyphs before writing the patch.
	/// </summary>
	protected override void hide() {
		base.hide();
		SetDirtyCoord(true);
		m_bitmap_string_display = null;
	}

	/// <summary>
	/// Immediate rendering, used only for a text with a font and no patch.
	/// </summary>
	protected override void on_draw() {
		Rect rect = m_rect;
		if(m_font != null && m_patch == null) {
			m_font.Render(new Vector2(rect.x, rect.y), m_text, rect.height, m_OverrideColor ? m_color : m_font.TextColor);
		}
	}

	/// <summary>
	/// Maps the font-space glyphs to the current rect position and height. The colour is applied
	/// after each rescale, so a colour change shows without recomposing.
	/// </summary>
	void resize_bitmap_string() {
		if(m_bitmap_string_content == null) {return;}
		Rect rect = m_rect;
		m_bitmap_string_display = m_font.RescaleString(m_bitmap_string_content, new Vector2(rect.x,rect.y) ,rect.height);
		Color new_color = m_font.TextColor;
		if(m_OverrideColor) {new_color = m_color;}
		m_bitmap_string_display.color = new_color;
	}

	/// <summary>
	/// A null font clears both strings, so resize_bitmap_string and the patch update skip the text.
	/// </summary>
	void compose_bitmap_string() {
		if(m_font == null) {m_bitmap_string_content = null; m_bitmap_string_display = null; return;}
		m_bitmap_string_content = m_font.ComposeString(m_text);
	}
}
