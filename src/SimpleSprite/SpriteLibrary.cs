using UnityEngine;
using SimpleSprite;

/// <summary>
/// The sprite sheets of an object, set in the inspector and found by name ("walk-green", "hit", ...).
/// </summary>
public class SpriteLibrary : MonoBehaviour {
	public SpriteSheet[] m_SpriteSheets;

	/// <summary>
	/// Null when no sheet has that name.
	/// </summary>
	public SpriteSheet GetSpriteSheet(string name) {
		foreach(SpriteSheet sheet in m_SpriteSheets) {
			if(sheet.m_Name == name)
				return sheet;
		}
		return null;
	}
}
