using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// A character of a bitmap font.
/// </summary>

[System.Serializable]
public class BitmapChar
{
	public int Id;					// Unicode codepoint
	public Vector2 Position;		// Position on the texture sheet
	public Vector2 Size;			// Size on the texture sheet
	public Vector2 Offset;			// rendering offset for the character
	public int Page;				// Which texture page does it reside on?
	public float XAdvance;			// character advance
}

/// <summary>
/// One kerning pair, applied when SecondChar directly follows FirstChar.
/// </summary>
[System.Serializable]
public class BitmapCharKerning
{
	public int FirstChar;			// The 'previus' character
	public int SecondChar;			// The 'current' character
	public float Amount;			// Kerning amount applied between the chars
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
			if(bc.Id == c) {return bc;}
		}
		return null;
	}

	float kerning(int first, int second) {
		if(m_kernings == null) {return 0;}
		foreach(BitmapCharKerning k in m_kernings) {
			if(k.FirstChar == first && k.SecondChar == second) {return k.Amount;}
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
			Rect src = new Rect(bc.Position.x, bc.Position.y, bc.Size.x, bc.Size.y);
			pos.Add(new Rect((x + bc.Offset.x) / m_lineHeight, bc.Offset.y / m_lineHeight, src.width / m_lineHeight, src.height / m_lineHeight));
			uv.Add(new Rect(src.x / m_pageSize.x, 1 - src.yMax / m_pageSize.y, src.width / m_pageSize.x, src.height / m_pageSize.y));
			x += bc.XAdvance;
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
			x += kerning(prev, c) + bc.XAdvance;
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
