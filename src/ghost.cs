/*
 * Moves a unit along its local z until its x passes a random drop start, opens, and releases
 * m_NumDrop paratroopers from its launcher child at evenly spaced x points up to a random drop
 * end. It then closes, moves away, and is handed to Cache.Kill. Each state is a coroutine that
 * loops per frame while m_State matches, then calls NextState to start the next one. An
 * invisibility event from a child InvisibleDispatcher forces the Die state from any state.
 */
using UnityEngine;
using System.Collections;

public class ghost : Unit
{
	public enum State
	{
		Move,
		Open,
		Drop,
		Close,
		Disengage,
		Die,
	}
	
	protected GameObject m_Launcher;
	
	public State m_State;
	
	public Alien_Paratrooper m_Paratrooper;
	
	public float m_DropFromMin;
	
	public float m_DropFromMax;
	
	public float m_DropToMin;
	
	public float m_DropToMax;
	
	public int  m_NumDrop;
	
	public float m_Speed;
	
	protected float m_DropFrom;
	
	protected float m_DropTo;
	
	protected Vector3 m_MoveTarget;
	
	protected Vector3 m_Target;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_Launcher = transform.FindChild("launcher").gameObject;
		
		InvisibleDispatcher idisp = GetComponentInChildren<InvisibleDispatcher>();
		idisp.OnInvisible += OnInvisibleHandler;
	}
	
	protected override void Start()
	{
		base.Start();
		
		// The drop window is drawn once per Start; for example, ranges 2 to 4 and 6 to 8 might
		// give a start of 3 and an end of 7.
		m_DropFrom = Random.Range(m_DropFromMin, m_DropFromMax);
		m_DropTo = Random.Range(m_DropToMin, m_DropToMax);
		
		m_State = State.Move;
		NextState();
	}
	
	private void NextState()
	{
		switch (m_State)
		{
			case State.Move:
				StartCoroutine(MoveState());
				break;
			case State.Open:
				StartCoroutine(OpenState());
				break;
			case State.Drop:
				StartCoroutine(DropState());
				break;
			case State.Close:
				StartCoroutine(CloseState());
				break;
			case State.Disengage:
				StartCoroutine(DisengageState());
				break;
			case State.Die:
				StartCoroutine(DieState());
				break;
		}
	}
	
	IEnumerator MoveState()
	{
		Sprite.SpriteSheet = Library.GetSpriteSheet("idle-"+Membership.ColorString);
		
		while (m_State==State.Move)
		{
			Move();
			
			if (transform.position.x>m_DropFrom)
			{
				m_State = State.Open;
			}
		
			yield return null;
		}
		
		NextState();
	}
	
	IEnumerator OpenState()
	{
		Sprite.SpriteSheet = Library.GetSpriteSheet("open-"+Membership.ColorString);
		
		while (m_State==State.Open)
		{
			Move();
			
			if (Sprite.IsLastFrame)
			{
				m_State = State.Drop;
			}
		
			yield return null;
		}
		
		NextState();
	}
	
	IEnumerator DropState()
	{
		Sprite.SpriteSheet = Library.GetSpriteSheet("idle-open-"+Membership.ColorString);
	
		Vector3 pos = transform.position;
		// With m_DropTo 7, current x 3 and 4 drops, dist is 1 and the drop points are 3, 4, 5 and
		// 6. With m_NumDrop 0 the array is empty and the index check below keeps anything from
		// dropping.
		float dist = (m_DropTo-pos.x) / m_NumDrop;
		float[] dropPoints = new float[m_NumDrop];
		
		for (int i=0; i<m_NumDrop; i++)
		{
			dropPoints[i] = pos.x + dist*i;
		}
		
		int dropIndex = 0;
	
		while (m_State==State.Drop)
		{
			Move();
		
			pos = transform.position;
			// At most one paratrooper leaves per frame, so points passed during the same frame are
			// released on the following frames.
			if (dropIndex<m_NumDrop && pos.x>dropPoints[dropIndex])
			{
				Alien_Paratrooper paratrooper;
				bool reused = Cache.Instance(m_Paratrooper, out paratrooper);
				// Scale, team, color, position and rotation are set on every drop, so none of them
				// carries over from an earlier use of a reused instance.
				paratrooper.transform.localScale = m_Paratrooper.transform.localScale;
				paratrooper.name = "alien_para_"+dropIndex;
				paratrooper.Membership.Team = Membership.Team;
				paratrooper.Membership.Color = Membership.Color;
				paratrooper.transform.position = m_Launcher.transform.position;
				paratrooper.transform.rotation = m_Launcher.transform.rotation;
				if (m_NumDrop!=1)
				{
					paratrooper.m_AutoSpawnPosition = false;
					// Spawn positions spread from 0 for the first drop to 1 for the last; with 4
					// drops they are 0, 1/3, 2/3 and 1. A single drop leaves the instance's own
					// spawn settings untouched.
					paratrooper.m_SpawnPosition = (float)(dropIndex) / (float)(m_NumDrop-1);
				}
				// Only a reused instance needs Start sent by hand; the engine starts a fresh one.
				if (reused)
				{
					paratrooper.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
				}

				dropIndex++;
			}
			
			// Passing m_DropTo switches to Close even if a drop point was passed on this same
			// frame and is still pending.
			if (pos.x>m_DropTo)
			{
				m_State = State.Close;
			}
		
			yield return null;
		}
		
		NextState();
	}
	
	IEnumerator CloseState()
	{
		Sprite.SpriteSheet = Library.GetSpriteSheet("close-"+Membership.ColorString);
		
		while (m_State==State.Close)
		{
			Move();
			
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
		Sprite.SpriteSheet = Library.GetSpriteSheet("idle-"+Membership.ColorString);
		
		while (m_State==State.Disengage)
		{
			// Disengaging moves equally along local y and z, unlike Move, which moves along z
			// alone.
			transform.Translate(0.0f, m_Speed*DeltaTime, m_Speed*DeltaTime);
			
			if (transform.position.x>10.0f)
			{
				m_State = State.Die;
			}
		
			yield return null;
		}
		
		NextState();
	}
	
	IEnumerator DieState()
	{
		while (m_State == State.Die)
		{
			// Cache.Kill is called again on each frame for as long as the state stays Die.
			Cache.Kill(this);
			yield return null;
		}
		
		NextState();
	}
	
	private void Move()
	{
		transform.Translate(0.0f, 0.0f, m_Speed*DeltaTime);
	}
	
	private void OnInvisibleHandler(InvisibleDispatcher sender)
	{
		// Unsubscribing first keeps later invisibility events from this dispatcher from reaching
		// the handler again.
		sender.OnInvisible -= OnInvisibleHandler;
			
		m_State = State.Die;	
	}
}
