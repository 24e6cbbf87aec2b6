/*
 * A weapon that needs a TeamMember component. It finds its "cannon" child and an optional
 * "support" child, follows target changes from the scene's ClickZone and color changes from its
 * TeamMember, and gives that TeamMember to every child BulletLauncher. Each frame a held click
 * tries to shoot: past the cooldown, every launcher fires at the current target and OnShoot is
 * raised. An optional lifetime counts down on the team's delta time and raises OnTimeUp once.
 * Setting Target also tilts the cannon toward it.
 */
using UnityEngine;

[RequireComponent(typeof(TeamMember))]
public class Weapon : MonoBehaviour {

	public delegate void ShootDelegate(Weapon weapon, Targettable targettable, Vector3 target);
	public event ShootDelegate OnShoot;

	public bool m_Rotative = false;
	
	public float m_RotMin = 0;
	public float m_RotMax = 0;
	
	public float m_CoolDown;
	
	protected float m_TimeLastShoot;
	
	protected Vector3 m_Target;
	protected Vector3 m_Rot;
	
	protected GameObject m_Cannon;
	protected GameObject m_Support;
	protected TeamMember m_Membership;
	
	protected BulletLauncher[] m_BulletLaunchers;
	protected ClickZone m_ClickZone;
	
	protected SpriteLibrary m_Library;

	public float m_LifeTime;
	protected float m_remainingLifeTime;

	public string m_AssociatedProductCode;
	public Weapon m_EvolutionOf=null;

	public TeamMember Membership {
		get {
			return m_Membership;
		}
	}
	
	public GameObject Cannon {
		get {
			return m_Cannon;
		}	
	}
	
	public GameObject Support {
		get {
			return m_Support;
		}		
	}
	
	public SpriteLibrary Library {
		get {
			return m_Library;
		}
	}
	
	public delegate void TimeUpDelegate(Weapon sender);
	public event TimeUpDelegate OnTimeUp;
	
	public Vector3 Target {
		get {
			return m_Target;
		}
		set {
			m_Target = value;
			
			Vector3 v = Target - Cannon.transform.position;
			Vector3 dforward = transform.forward;
		
			// Vector3.Angle is unsigned, from 0 to 180, so the sign comes from the height of the
			// direction: targets above give negative angles. Example: 30 degrees above with RotMin
			// -20 becomes -30, clamped to -20. Non-rotative weapons stay at 0.
			float angle = Vector3.Angle(v, dforward);
			if (v.y > 0) {
				angle *= -1;		
			}
			
			angle = m_Rotative ? Mathf.Clamp(angle, m_RotMin, m_RotMax) : 0;
			Cannon.transform.localEulerAngles = new Vector3(angle, 0, 0);
		}
	}
	
	public BulletLauncher[] BulletLaunchers {
		get {
			// Filled on demand if read before Awake has run.
			if (m_BulletLaunchers == null) {
				m_BulletLaunchers = GetComponentsInChildren<BulletLauncher>();		
			}
			return m_BulletLaunchers;
		}
	}

	protected virtual void Awake() {
		// The cannon child is required here, while the support child may be absent.
		m_Cannon = transform.FindChild("cannon").gameObject;
		Transform t = transform.FindChild("support");
		if (t != null) {
			m_Support = t.gameObject;
		}
		
		m_ClickZone = FindObjectOfType(typeof(ClickZone)) as ClickZone;
		if (m_ClickZone != null) {
			m_ClickZone.OnTargetChange += TargetChangeHandler;
		}

		m_Membership = GetComponent<TeamMember>();
		// A color change calls UpdateSprites, which subclasses override to restyle themselves.
		m_Membership.OnColorChange += ColorChangeHandler;
		
		m_BulletLaunchers = GetComponentsInChildren<BulletLauncher>();
		
		foreach (BulletLauncher bl in m_BulletLaunchers) {
			// Bullets then carry this weapon's team and color.
			bl.Membership = m_Membership;
		}

		m_Library = GetComponent<SpriteLibrary>();
		m_remainingLifeTime = m_LifeTime;
	}

	// Update is called once per frame
	void Update() {
		if (m_ClickZone != null && m_ClickZone.Click) {
			TryShoot();
		}

		// A lifetime of zero or less means unlimited. The event fires only once, because the
		// countdown stops as soon as the remaining time reaches zero.
		if (m_LifeTime>0 && m_remainingLifeTime>0)
		{
			m_remainingLifeTime-=Timer.get_deltatime(Membership.Team);
			if (m_remainingLifeTime<=0)
			{
				Debug.Log("("+Time.time+") WEAPON ["+name+"] time is up (Weapon.Update)");
				if (OnTimeUp!=null)
					OnTimeUp(this);
			}
		}
	}
	
	private void TryShoot() {
		// The comparison is strict and uses Time.time, not the team timer. Example: cooldown 0.5
		// and last shot at 10.0 allow the next shot only after 10.5.
		if (m_CoolDown < Time.time - m_TimeLastShoot) {
			m_TimeLastShoot = Time.time;
			Shoot();
			if (OnShoot != null) {
				// Player shots report no targettable and a zero vector.
				OnShoot(this, null, Vector3.zero);
			}
		}
	}
	
	public virtual void Shoot() {
		foreach (BulletLauncher bl in m_BulletLaunchers) {
			bl.Launch(Target);
			MissionCounters.on_munition_fire(bl.m_Munition);
		}
	}

	protected virtual void UpdateSprites() {	
	}
	
	private void ColorChangeHandler(TeamMember membership, UnitColor color) {
		UpdateSprites();
	}
	
	private void TargetChangeHandler(ClickZone clickZone, Vector3 target) {
		Target = target;
	}
	
	private void OnDrawGizmos() {
		if (Application.isPlaying) {
			Debug.DrawLine(Cannon.transform.position, Target);
			DisplayCenter.Draw(Target, Color.white, 0.1f);
		}
	}
	
	private void OnDestroy() {
		// Unsubscribes so that surviving publishers stop calling into this destroyed weapon.
		m_Membership.OnColorChange -= ColorChangeHandler;
		if (m_ClickZone != null) {
			m_ClickZone.OnTargetChange -= TargetChangeHandler;
		}
	}
}
