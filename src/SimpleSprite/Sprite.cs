using UnityEngine;
using SimpleSprite;

/// <summary>
/// Plays a sprite sheet on the material of its renderer, on the clock of the team of the
/// TeamMember above it (Team.None without one), so a freeze or a speed change slows it too.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class Sprite : MonoBehaviour {
	public delegate void LastFrameDelegate(Sprite sender);
	/// <summary>
	/// Raised when play reaches the last frame.
	/// </summary>
	public event LastFrameDelegate OnLastFrame;

	/// <summary>
	/// Play position in seconds: 0 rewinds, the sheet's Duration parks it on the last frame.
	/// </summary>
	public float m_TimeOffset;
	/// <summary>
	/// Runs on the Team.None clock whatever the team.
	/// </summary>
	public bool m_UseIndependentTime;
	/// <summary>
	/// Takes the current frame's texture and UV; the hit flash sets its colour.
	/// </summary>
	public Material m_MatRef;

	private SpriteSheet m_SpriteSheet;
	private int m_Frame;	// frame last given to the material

	/// <summary>
	/// Setting a sheet, even the one playing, plays it from its first frame.
	/// </summary>
	public SpriteSheet SpriteSheet {
		get { return m_SpriteSheet; }
		set {
			m_SpriteSheet = value;
			m_TimeOffset = 0f;
			UpdateSprite();
		}
	}

	public int CurrentFrame {
		get {
			if(m_SpriteSheet == null) return 0;
			return Mathf.Clamp((int)(m_TimeOffset * m_SpriteSheet.m_FramesPerSecond), 0, m_SpriteSheet.m_FrameCount - 1);
		}
	}

	public bool IsLastFrame {
		get { return m_SpriteSheet != null && CurrentFrame == m_SpriteSheet.m_FrameCount - 1; }
	}

	/// <summary>
	/// Whether the renderer's bounds meet the main camera's view.
	/// </summary>
	public bool IsOnScreen {
		get {
			Camera cam = Camera.main;
			Bounds b = renderer.bounds;
			Vector3 low = cam.ScreenToWorldPoint(Vector3.zero);
			Vector3 high = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight, 0f));
			return Mathf.Abs(b.center.x - (low.x + high.x) / 2f) * 2f < b.size.x + Mathf.Abs(high.x - low.x)
				&& Mathf.Abs(b.center.y - (low.y + high.y) / 2f) * 2f < b.size.y + Mathf.Abs(high.y - low.y);
		}
	}

	private Team Team {
		get {
			if(!m_UseIndependentTime) {
				for(Transform t = transform; t != null; t = t.parent) {
					TeamMember member = t.GetComponent<TeamMember>();
					if(member != null) return member.Team;
				}
			}
			return Team.None;
		}
	}

	void Awake() {
		m_MatRef = renderer.material;
	}

	void Update() {
		if(m_SpriteSheet == null) return;

		// Play goes round again only once the last frame has been shown for a whole update, so
		// callers polling IsLastFrame never miss it.
		bool wrapped = false;
		if(m_TimeOffset >= m_SpriteSheet.Duration) {
			m_TimeOffset = m_SpriteSheet.Duration > 0f ? m_TimeOffset % m_SpriteSheet.Duration : 0f;
			wrapped = true;
		}
		bool wasLast = !wrapped && IsLastFrame;

		m_TimeOffset += Timer.get_deltatime(Team);

		if(CurrentFrame != m_Frame) UpdateSprite();
		if(IsLastFrame && !wasLast && OnLastFrame != null) OnLastFrame(this);
	}

	/// <summary>
	/// Gives the current sheet's texture and the current frame's part of it to the material now.
	/// </summary>
	public void UpdateSprite() {
		if(m_SpriteSheet == null) return;

		m_Frame = CurrentFrame;
		float w = 1f / m_SpriteSheet.m_Columns;
		float h = 1f / m_SpriteSheet.m_Rows;
		// Split textures keep the colour frames in their left or top half, the alpha in the other.
		if(m_SpriteSheet.m_AlphaMode == SpriteAlphaMode.alpha_horizontal) w *= 0.5f;
		if(m_SpriteSheet.m_AlphaMode == SpriteAlphaMode.alpha_vertical) h *= 0.5f;

		m_MatRef.mainTexture = m_SpriteSheet.m_Texture;
		m_MatRef.mainTextureScale = new Vector2(w, h);
		// Rows count from the bottom of the texture, so frame 0 comes from the top row.
		m_MatRef.mainTextureOffset = new Vector2(w * (m_Frame % m_SpriteSheet.m_Columns), 1f - h * (m_Frame / m_SpriteSheet.m_Columns + 1));
	}
}
