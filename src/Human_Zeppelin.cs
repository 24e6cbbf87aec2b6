/*
 * Moves a unit until its x passes a target near the player base, waits, releases a bonus from its
 * bonus_launcher child, then flies off and destroys itself. Each state is a coroutine that runs
 * once per frame while m_State keeps its value, then calls NextState to start the coroutine for
 * the new value. The Disengage and Die coroutines end in Destroy instead. The first state is
 * whatever m_State holds at Start.
 */
using UnityEngine;
using System.Collections;

public class Human_Zeppelin : Unit
{
	public enum State {
		Move,
		Wait,
		Drop,
		Disengage,
		Die,
	}
	
	protected GameObject m_BonusLauncher;
	
	public float m_Speed;
	
	protected Vector3 m_Move;
	
	public float m_WaitTime;
	
	public float m_TargetOffset;
	
	public State m_State;
	
	protected float m_Target;
	
	public Bonus m_DroppedMunition;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_BonusLauncher = transform.FindChild("bonus_launcher").gameObject;
	}
	
	protected override void Start()
	{
		base.Start();
		
		Base playerBase = Base.Instance;
		if (playerBase!=null)
		{
			// With the base at x 2 and m_TargetOffset 1.5, movement stops once x exceeds 3.5;
			// without a Base instance the fixed 5.5 is used.
			m_Target = playerBase.transform.position.x + m_TargetOffset;
		}
		else
		{
			m_Target = 5.5f;
		}
		
		NextState();
	}
	
	private void NextState()
	{
		switch (m_State)
		{
			case State.Move:      StartCoroutine(MoveState()); break;
			case State.Wait:      StartCoroutine(WaitState()); break;
			case State.Drop:      StartCoroutine(DropState()); break;
			case State.Disengage: StartCoroutine(DisengageState()); break;
			case State.Die:       StartCoroutine(DieState()); break;
		}
	}
	
	IEnumerator MoveState()
	{
		Sprite.SpriteSheet = Library.GetSpriteSheet("move");
	
		while (m_State == State.Move)
		{
			Move();
			
			if (transform.position.x>m_Target)
			{
				m_State = State.Wait;
			}
			
			yield return null;
		}
		
		NextState();
	}
	
	IEnumerator WaitState()
	{
		float wait = m_WaitTime;
			
		while (m_State == State.Wait)
		{
			// With m_WaitTime 2 and DeltaTime 0.5, wait reaches 0 on the fourth frame and drops
			// below 0 on the fifth, which switches to Drop.
			wait -= DeltaTime;
			if (wait<0)
			{
				m_State = State.Drop;
			}
			
			yield return null;
		}
		
		NextState();
	}
	
	IEnumerator DropState()
	{
		Drop();
		Sprite.SpriteSheet = Library.GetSpriteSheet("drop");
	
		while (m_State == State.Drop)
		{
			if (Sprite.IsLastFrame)
			{
				m_State = State.Disengage;
			}
		
			yield return null;
		}
		
		NextState();
	}
	
	IEnumerator DisengageState()
	{
		Sprite.SpriteSheet = Library.GetSpriteSheet("leave");
	
		while (m_State == State.Disengage)
		{
			Move();
			if (transform.position.x>8.0f)
			{
				Destroy(gameObject);
			}
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	IEnumerator DieState()
	{
		Drop();
		
		if (m_State == State.Die)
		{
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	private void Move()
	{
		m_Move.x = m_Speed * DeltaTime;
		// Only m_Move.x is written here, and it is passed as the local z distance, so each call
		// advances m_Speed times DeltaTime along local z.
		transform.Translate(m_Move.z, m_Move.y, m_Move.x);
	}
	
	private void Drop()
	{
		Bonus bonus;
		bool newBonus = Cache.Instance(m_DroppedMunition, out bonus);
		bonus.gameObject.layer = LayerMask.NameToLayer("bonus "+Membership.Team.ToString().ToLowerInvariant());
		bonus.transform.position = m_BonusLauncher.transform.position;
		bonus.Membership.Team = Membership.Team;
		
		if (newBonus)
		{
			bonus.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
		}
	}
}
