/*
 * Spawns pooled, team-coloured explosion sprites that may follow another object's renderer. The
 * Create overloads use a template loaded once from Resources, take an instance from Cache, then
 * place and scale it and set its team. Each frame, Update tracks the anchor and raises
 * OnMaskingExplosion once after the sprite passes m_BigExplosionFrameNumber, which also drops the
 * anchor. On the sprite's last frame it hands the object back to Cache. A team change picks the
 * alien or human sheet again.
 */
using UnityEngine;

[RequireComponent(typeof(TeamMember))]
public class Explosion : MonoBehaviour
{
	//
	// Static

	private static Explosion s_Instance;

	private static Explosion Instance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject instance = Resources.Load("Effects/explosion/explosion") as GameObject;
				s_Instance = instance.GetComponent<Explosion>();
				// The template's component is disabled, and Create enables each instance it hands
				// out.
				s_Instance.enabled = false;
			}

			return s_Instance;
		}
	}

	//
	// Public

	public int m_BigExplosionFrameNumber;

	public static Explosion Create(GameObject place, Team team)
	{
		return Create(place, team , 1.0f);
	}

	public static Explosion Create(GameObject place, Team team , float size_scale)
	{
		Renderer renderer = place.renderer;
		if (renderer == null)
		{
			renderer = place.GetComponentInChildren<Renderer>();
		}
		Vector3 center = renderer.bounds.center;
		Vector3 size   = renderer.bounds.size;

		// Size is twice the bounds diagonal times size_scale: bounds of 3 by 4 by 0 with scale 1
		// give 5 × 2 = 10.
		Explosion explosion = Create(center, team , size.magnitude * 2.0f * size_scale);
		explosion.m_Anchor = renderer;
		return explosion;
	}
	
	public static Explosion Create(Vector3 pos, Team team , float size)
	{
		// Shifts the point 0.1 along −z, and Update keeps the same offset while anchored.
		pos.z = pos.z - 0.1f;

		Explosion explosion;
		// When the cache reused a pooled object, Start is sent by hand so the handler and
		// sprite sheet get set up again.
		bool reused = Cache.Instance<Explosion>(Instance, out explosion);

		explosion.transform.position = pos;
		explosion.transform.localScale = new Vector3(size,size,size);
		explosion.Membership.Team       = team;

		explosion.enabled = true;

		if (reused)
		{
			explosion.SendMessage ("Start", SendMessageOptions.DontRequireReceiver);
		}

		return explosion;
	}

	public Sprite Sprite
	{
		get { return m_Sprite; }
	}

	public SpriteLibrary Library
	{
		get { return m_Library; }
	}

	public TeamMember Membership
	{
		get { return m_Membership; }
	}

	//
	// Protected

	protected Sprite        m_Sprite;
	protected SpriteLibrary m_Library;
	protected TeamMember 	m_Membership;

	protected Weak<Renderer> m_Anchor;

	//
	// Handling

	public delegate void ExplosionMasksDelegate(Explosion sender);
	public event ExplosionMasksDelegate OnMaskingExplosion;

	//
	// Private

	private bool m_Exploded;

	//
	// Messages

	void Awake()
	{
		if (m_Sprite == null)
		{
			m_Sprite = GetComponentInChildren<Sprite>();
		}

		if (m_Library == null)
		{
			m_Library = GetComponent<SpriteLibrary>();
		}

		if (m_Membership == null)
		{
			m_Membership = GetComponent<TeamMember>();
		}

		m_Exploded = false;
		// A new instance starts unanchored and not yet exploded; the point-based Create leaves it
		// that way.
		m_Anchor = null;
	}

	//
	// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	void Start()
	{
		m_Membership.OnTeamChange += TeamChangeHandler;

		UpdateSpriteSheet();
	}

	//
	// This function is called when the MonoBehaviour will be destroyed.
	void OnDestroy()
	{
		m_Membership.OnTeamChange -= TeamChangeHandler;
	}

	void TeamChangeHandler(TeamMember sender, Team team)
	{
		UpdateSpriteSheet();
	}

	private void UpdateSpriteSheet()
	{
		Sprite.m_UseIndependentTime = true;

		// Team.Alien gets the alien sheet; every other team gets the human one.
		if (m_Membership.Team == Team.Alien)
		{
			m_Sprite.SpriteSheet = m_Library.GetSpriteSheet("alien");
		}
		else
		{
			m_Sprite.SpriteSheet = m_Library.GetSpriteSheet("human");
		}
	}

	void Update()
	{
		if (m_Anchor)
		{
			Vector3 center = ((Renderer)m_Anchor).bounds.center;
			center.z = center.z - 0.1f;
			transform.position = center;
		}

		// Fires once: with m_BigExplosionFrameNumber 5, the first frame showing frame 6 raises the
		// event.
		if (!m_Exploded && m_Sprite.CurrentFrame > m_BigExplosionFrameNumber)
		{
			m_Exploded = true;

			m_Anchor = null; // this explosion become not anchored

			if (OnMaskingExplosion != null)
			{
				OnMaskingExplosion(this);
			}
		}

		if (m_Sprite.IsLastFrame)
		{
			// The object goes back to the cache rather than being destroyed.
			Cache.Kill(this);
		}
	}
}
