using UnityEngine;

public class Repair : MonoBehaviour
{
	//
	// Public

	public int m_HealingValue = 1000;

	//
	// Protected

	protected Sprite        m_Sprite;
	protected SpriteLibrary m_Library;

	//
	// Messages

	// Awake is called when the script instance is being loaded.
	void Awake ()
	{
		if (m_Sprite == null)
		{
			m_Sprite = GetComponentInChildren<Sprite>();
		}

		if (m_Library == null)
		{
			m_Library = GetComponent<SpriteLibrary>();
		}
	}

	// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	void Start() 
	{
		// Plays once per enable: it starts disabled and at its end time, and OnEnable rewinds and
		// heals.
		m_Sprite.OnLastFrame += HandleM_SpriteOnLastFrame;
		m_Sprite.SpriteSheet = m_Library.GetSpriteSheet("repair");
		// The offset of a full duration parks the sprite at its end until OnEnable resets it.
		m_Sprite.m_TimeOffset = m_Sprite.SpriteSheet.Duration;
		m_Sprite.enabled = false;
		enabled = false;
	}

	void HandleM_SpriteOnLastFrame (Sprite sender)
	{
		enabled = false;
		m_Sprite.enabled = false;
	}

	// This function is called when the object becomes enabled and active.
	void OnEnable ()
	{
		m_Sprite.m_TimeOffset = 0;
		m_Sprite.enabled = true;

		// Heals only when a base with a Damageable exists; each enable heals once.
		Base basis = Base.Instance;
		if (basis != null && basis.Damageable != null)
		{
			basis.Damageable.Heal(m_HealingValue);
		}
	}
}
