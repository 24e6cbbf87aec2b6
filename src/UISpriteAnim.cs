/*
 * Plays a frame animation on the attached UIImage by moving its m_imageRect over a grid sprite
 * sheet at fps frames per second, looping through the first `sprites` cells.
 */
using UnityEngine;

[AddComponentMenu("Menus/Sprite Animation")]
[ExecuteInEditMode]
public class UISpriteAnim : MonoBehaviour {
	// geometrie
	public int w = 0;
	public int h = 0;
	// uv repartition
	public int columns = 0;
	public int rows = 0;
	public int sprites = 0;

	public float fps = 0.0f;

	UIImage image;

	/// <summary>
	/// Index of the current frame, in [0, sprites).
	/// </summary>
	int id_image;
	/// <summary>
	/// Seconds gathered toward the next frame. Subtracting one frame period keeps the remainder.
	/// </summary>
	float adder;

	void sprite()
	{
		Rect uv = image.m_imageRect;
		uv.x = w*(id_image%columns);
		// Rows are counted from the top of the sheet while uv y grows upward. Example: columns 4,
		// rows 2, w = h = 32, frame 5 → x = 32*1 = 32, y = 32*(2-1-1) = 0.
		uv.y = h*(rows-1-id_image/columns);
		image.m_imageRect = uv;
		image.SetDirtyCoord(false);
	}
	
	void Awake() {
		image = GetComponent<UIImage>();
		id_image = 0;
		adder = 0.0f;
	}
	void Update() {
		if(!image) {return;}
		if(!image.Visible) {return;}
		if(fps == 0.0f) {return;}
		if(columns < 1) {return;}
		if(rows < 1) {return;}
		// Fewer than two frames leave nothing to animate.
		if(sprites < 2) {return;}
		adder += UI.DeltaTime;
		// Mathf.Abs lets a negative fps pass the test as well.
		if(adder*Mathf.Abs(fps) >= 1.0f)
		{
			// At most one frame advances per Update. Example: fps 10 takes 0.1 s off adder at each
			// step.
			adder -= (1.0f/Mathf.Abs(fps));
			id_image = (id_image+1)%sprites;
			sprite();
		}
	}
}
