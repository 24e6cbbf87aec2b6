using UnityEngine;

/// <summary>
/// A glyph of a bitmap font, measured in pixels of the font's page.
/// </summary>
[System.Serializable]
public class BitmapChar
{
	public int m_code;				// the character drawn
	public Rect m_source;			// its place on the page, y from the top
	public Vector2 m_offset;		// where it is drawn from the pen, y down from the top of the line
	public float m_advance;			// how far the pen moves on after it
}

/// <summary>
/// Space added between two characters that follow each other (negative draws them closer).
/// </summary>
[System.Serializable]
public class BitmapCharKerning
{
	public int m_first;
	public int m_second;
	public float m_amount;
}

/// <summary>
/// A bitmap font: glyphs placed on one texture page, drawn as one quad per character.
/// Strings are composed at unit height (one line height), then moved and scaled.
/// </summary>
public class BitmapFont : ScriptableObject
{
	public float m_lineHeight = 1;
	public Vector2 m_pageSize;
	public BitmapChar[] m_chars;
	public BitmapCharKerning[] m_kernings;
	public Material m_material;		// holds the page texture
	public Color m_textColor = Color.white;

	public Color TextColor {get {return m_textColor;}}

	BitmapChar find_char(int c) {
		foreach(BitmapChar bc in m_chars) {
			if(bc.m_code == c) {return bc;}
		}
		return null;
	}

	float kerning(int first, int second) {
		if(m_kernings == null) {return 0;}
		foreach(BitmapCharKerning k in m_kernings) {
			if(k.m_first == first && k.m_second == second) {return k.m_amount;}
		}
		return 0;
	}

	/// <summary>
	/// One quad per known glyph at unit height, x from 0; pos is top-down, uv bottom-up.
	/// </summary>
	public BitmapString ComposeString(string text) {
		System.Collections.Generic.List<Rect> pos = new System.Collections.Generic.List<Rect>();
		System.Collections.Generic.List<Rect> uv = new System.Collections.Generic.List<Rect>();
		float x = 0;
		int prev = -1;
		foreach(char c in text ?? "") {
			BitmapChar bc = find_char(c);
			if(bc == null) {continue;}
			x += kerning(prev, c);
			Rect src = bc.m_source;
			pos.Add(new Rect((x + bc.m_offset.x) / m_lineHeight, bc.m_offset.y / m_lineHeight, src.width / m_lineHeight, src.height / m_lineHeight));
			uv.Add(new Rect(src.x / m_pageSize.x, 1 - src.yMax / m_pageSize.y, src.width / m_pageSize.x, src.height / m_pageSize.y));
			x += bc.m_advance;
			prev = c;
		}
		BitmapString s = new BitmapString();
		s.mat = m_material;
		s.color = m_textColor;
		s.pos = pos.ToArray();
		s.uv = uv.ToArray();
		return s;
	}

	/// <summary>
	/// A copy of a composed string, its quads moved to position and scaled to height.
	/// </summary>
	public BitmapString RescaleString(BitmapString s, Vector2 position, float height) {
		BitmapString r = new BitmapString();
		r.mat = s.mat;
		r.color = s.color;
		r.uv = s.uv;
		r.pos = new Rect[s.pos.Length];
		for(int i = 0; i < s.pos.Length; i++) {
			Rect p = s.pos[i];
			r.pos[i] = new Rect(position.x + p.x * height, position.y + p.y * height, p.width * height, p.height * height);
		}
		return r;
	}

	public Vector2 CalculateSize(string text, float height) {
		float x = 0;
		int prev = -1;
		foreach(char c in text ?? "") {
			BitmapChar bc = find_char(c);
			if(bc == null) {continue;}
			x += kerning(prev, c) + bc.m_advance;
			prev = c;
		}
		return new Vector2(x * height / m_lineHeight, height);
	}

	public void Render(Vector2 position, string text, float height, Color color) {
		BitmapString s = RescaleString(ComposeString(text), position, height);
		Color old = GUI.color;
		GUI.color = color;
		for(int i = 0; i < s.pos.Length; i++) {
			GUI.DrawTextureWithTexCoords(s.pos[i], m_material.mainTexture, s.uv[i]);
		}
		GUI.color = old;
	}
}
