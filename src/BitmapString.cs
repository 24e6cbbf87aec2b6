/*
 * Composed text: material, colour, and per-glyph quad and UV rectangles, paired by index.
 */
using UnityEngine;

public class BitmapString
{
	public Material mat;
	public Color color;
	public Rect[] pos;
	public Rect[] uv;
}
