/*
 * Clips its children to its own rect. For the batched mesh, on_gui refreshes the four quads that
 * buildcache placed around the rect. For immediate drawing, it computes a screen-clamped visible
 * rect and a bottom-origin copy of it, which begin_draw_children applies as GL viewport and pixel
 * matrix and end_draw_children resets to the full camera.
 */
using System.Security.Cryptography;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Menus/Clipper (Sliding Root)")]
public class UIClippedArea : UIArea
{
	/// <summary>
	/// Same as visr, but with y measured from the bottom, as GL.Viewport expects.
	/// </summary>
	Rect invr;
	Rect visr;
	/// <summary>
	/// The four strips cover the screen outside m_rect. Left and Right span only the rect's height,
	/// so the strips don't overlap.
	/// </summary>
	public Rect RectUp { get { return new Rect (0, 0, Screen.width, m_rect.yMin - 0); } }
	public Rect RectDown { get { return new Rect (0, m_rect.yMax, Screen.width, Screen.height - m_rect.yMax); } }
	public Rect RectLeft { get { return new Rect (0, m_rect.yMin, m_rect.xMin - 0, m_rect.height); } }
	public Rect RectRight { get { return new Rect (m_rect.xMax, m_rect.yMin, Screen.width - m_rect.xMax, m_rect.height); } }

	public bool m_StopClippingWhenEditting = false;

	protected override void on_gui ()
	{
		base.on_gui ();
		float w = Screen.width;
		float h = Screen.height;

		visr = m_rect;
		invr = m_rect;

		//corrigendum: OpenGL shifts origin as UnityGUI does .. on D3D!

		if (visr.x < 0) {
			// Left overflow: x -20 with width 100 becomes x 0, width 80.
			visr.width = Mathf.Max (0, visr.width + visr.x);
			visr.x = 0;
		}
		// Right overflow, with w 800: x 750, width 100 becomes width 50.
		if (visr.xMax >= w) {
			visr.x = Mathf.Min (w, visr.x);
			visr.width = w - visr.x;
		}
		if (visr.y < 0) {
			visr.height = Mathf.Max (0, visr.height + visr.y);
			visr.y = 0;
		}
		// Tested against m_rect rather than the clamped visr, unlike the other three edges.
		if (m_rect.yMax >= h) {
			visr.y = Mathf.Min (h, visr.y);
			visr.height = h - visr.y;
		}

		// Example with h 600: visr y 100, height 200 gives invr.y = 600 - 300 = 300.
		invr.x = visr.x;
		invr.width = visr.width;
		invr.y = h - visr.yMax;
		invr.height = visr.height;

		// Indices 0 to 3 are the four mask quads in the order buildcache added them.
		if (m_patch != null) {
			m_patch.change_coord (RectUp, 0);
			m_patch.change_coord (RectDown, 1);
			m_patch.change_coord (RectLeft, 2);
			m_patch.change_coord (RectRight, 3);
		}
	}

	protected override void begin_draw_children ()
	{
		// In the editor, outside play mode, m_StopClippingWhenEditting turns clipping off.
		if (Application.isEditor && m_StopClippingWhenEditting == true && Application.isPlaying == false)
			return;

		GL.Viewport (invr);
		GL.LoadPixelMatrix (visr.xMin, visr.xMax, visr.yMax, visr.yMin);
	}

	protected override void end_draw_children ()
	{
		if (Application.isEditor && m_StopClippingWhenEditting == true && Application.isPlaying == false)
			return;

		// Restores the full camera viewport and pixel matrix for the drawing that follows.
		GL.Viewport (Camera.current.pixelRect);
		GL.LoadPixelMatrix (Camera.current.pixelRect.xMin, Camera.current.pixelRect.xMax, Camera.current.pixelRect.yMax, Camera.current.pixelRect.yMin);
	}
}
