using UnityEngine;
using System.Collections;

/// <summary>
/// Alien_Bomber.
/// </summary>
public class Alien_Bomber : Unit
{
    protected GameObject m_Launcher;

    /// <summary>
    /// Internal states.
    /// </summary>
    public enum State
    {
        Move,
        Drop,
        Disengage,
        Die
    }

    public State m_State ;

    /// <summary>
    /// The bomb to drop.
    /// </summary>
    public Bomb m_Bomb;

    /// <summary>
    /// The number drop.
    /// </summary>
    public int m_NumDrop;

    /// <summary>
    /// The speed.
    /// </summary>
    public float m_Speed;

    /// <summary>
    /// The drop from.
    /// </summary>
    public float m_DropFrom;

    /// <summary>
    /// The drop to.
    /// </summary>
    public float m_DropTo;

    /// <summary>
    /// Inits this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Launcher = transform.FindChild("launcher").gameObject;
    }

    /// <summary>
    /// Initializes the sprite and starts the state machine.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        InitDebug();
        Sprite.SpriteSheet = Library.GetSpriteSheet ("idle-" + Membership.ColorString);
        // A bomber taken back from the cache starts over from Move, as a new one does.
        m_State = State.Move;
        NextState();
    }

    /// <summary>
    /// Raises the inner state event to the proper process.
    /// </summary>
    private void NextState()
    {
        switch (m_State)
        {
            case State.Move:
                StartCoroutine( MoveState());
                break;
            case State.Drop:
                StartCoroutine(DropState());
                break;
            case State.Disengage:
                StartCoroutine(DisengageState());
                break;
            case State.Die:
                StartCoroutine(DieState());
                break;
        }
    }

    /// <summary>
    /// In this state, bomber moves toward the drop point.
    /// </summary>
    private IEnumerator MoveState()
    {
        while (m_State == State.Move)
        {
            Move();
            Vector3 pos = transform.position;
            if (pos.x > m_DropFrom )
            {
                m_State = State.Drop;
            }
            yield return null;
        }
        NextState();
    }

    /// <summary>
    /// This state is when bombs are created and placed
    /// to their respective launching position.
    /// </summary>
    private IEnumerator DropState()
    {
        // Save location
        Vector3 pos = transform.position;

        // Compute the location where bombs will be created.
        float dist = (m_DropTo - pos.x) / m_NumDrop;
        float [] dropPoints = new float[m_NumDrop];
        for (int i = 0; i < m_NumDrop; i++)
        {
            dropPoints[i] = pos.x + (dist * i);
        }

        int dropIndex = 0;

        // Drop state process
        while (m_State == State.Drop)
        {
            Move();
            pos = transform.position;
            // At most one bomb is released per frame.
            if (dropIndex < m_NumDrop && pos.x > dropPoints[dropIndex] )
            {
                Bomb bomb ;
                bool f_start = Cache.Instance<Bomb>(m_Bomb, out bomb);
                bomb.name = "bomb_" +  dropIndex;
                // Bombs are placed on the munition layer of their own team, e.g. "munition " plus
                // the lower-case team name; that layer must exist.
                bomb.gameObject.layer = LayerMask.NameToLayer("munition " + Membership.Team.ToString().ToLowerInvariant() );
                bomb.Membership.Team = Membership.Team;
                bomb.transform.position = m_Launcher.transform.position;
                if(f_start)
                {
                    // Reused cache objects need Start sent again, because Unity runs it only once
                    // per object.
                    bomb.SendMessage("Start",SendMessageOptions.DontRequireReceiver);
                }

                dropIndex ++;
            }

            if (pos.x > m_DropTo )
            {
                m_State = State.Disengage;
            }

            yield return null;
        }
        NextState();
    }

    /// <summary>
    /// In this state, aircraft is now engaged and
    /// literally fly away without any controle.
    /// </summary>
    private IEnumerator DisengageState()
    {
        while (m_State == State.Disengage)
        {
            float ds = m_Speed * DeltaTime;
            transform.Translate(0.0f, ds, ds);
            Vector3 pos = transform.position;
            if (pos.x > 10.0f)
            {
                // The state never changes here, so this loop keeps running, and calling Kill,
                // until the object is disabled.
                Cache.Kill(this);
            }
            yield return null;
        }

        NextState();
    }

    /// <summary>
    /// Waits while the bomber is in the die state.
    /// </summary>
    private IEnumerator DieState()
    {
        while (m_State == State.Die)
        {
            yield return null;
        }
        NextState();
    }

    /// <summary>
    /// Move the target aircraft forward.
    /// </summary>
    private void Move()
    {
        transform.Translate(0.0f, 0.0f, m_Speed * DeltaTime);
    }

    private void InitDebug()
    {
    }

}
