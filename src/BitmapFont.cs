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
