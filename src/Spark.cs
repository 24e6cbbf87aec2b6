using UnityEngine;

[RequireComponent(typeof(SpriteLibrary))]
[RequireComponent(typeof(TeamMember))]
public class Spark : MonoBehaviour 
{
	//
	// Static

	private static Spark s_Instance;

	/// <summary>
	/// Lazily loaded prefab used as the cache template, disabled so the template itself never runs.
	/// </summary>
	private static Spark Instance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject instance = Resources.Load("Effects/spark/spark") as GameObject;
				s_Instance = instance.GetComponent<Spark>();
				s_Instance.enabled = false;
			}

			return s_Instance;
		}
	}

	public static Spark Create(Transform transform, UnitColor color)
	{
		Spark spark;
		// Start is sent by hand only to a reused spark, so it picks the sprite sheet of its new
		// colour; the engine starts a freshly created one.
		var reused = Cache.Instance<Spark>(Instance, out spark);

		spark.Membership.Color = color;

		spark.transform.position = transform.position;
		spark.transform.rotation = transform.rotation;

		spark.enabled = true;

		if (reused)
		{
			spark.SendMessage ("Start", SendMessageOptions.DontRequireReceiver);
		}

		return spark;
	}

	//
	// Properties

	public TeamMember Membership
	{
		get { return m_Membership; }
	}

	public SpriteLibrary Library
	{
		get { return m_Library; }
	}

	public Sprite Sprite
	{
		get { return m_Sprite; }
	}

	//
	// Private

	private Sprite        m_Sprite;
	private SpriteLibrary m_Library;
	private TeamMember    m_Membership;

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

		if (m_Membership == null)
		{
			m_Membership = GetComponent<TeamMember>();
		}
	}

	// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	void Start ()
	{
		// Colours without their own sheet use the plain "hit" sheet.
		switch (m_Membership.Color)
		{
		case UnitColor.Green:
			m_Sprite.SpriteSheet = m_Library.GetSpriteSheet("hit-green");
			break;
		case UnitColor.Red:
			m_Sprite.SpriteSheet = m_Library.GetSpriteSheet("hit-red");
			break;
		default:
			m_Sprite.SpriteSheet = m_Library.GetSpriteSheet("hit");
			break;
		}
		
		m_Sprite.OnLastFrame += LastFrameHandler;
	}
	
	//
	// Private

	void LastFrameHandler (Sprite sprite)
	{
		// Unsubscribed before returning to the cache so reuse does not stack handlers.
		m_Sprite.OnLastFrame -= LastFrameHandler;
		Cache.Kill(this);
	}
}
