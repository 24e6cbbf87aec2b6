using UnityEngine;
using System.Collections;

/// <summary>
/// Alien_Aircraft.
/// </summary>
public class Alien_Aircraft : Unit
{
    protected GameObject m_Launcher;

    /// <summary>
    /// Internal states.
    /// </summary>
    public enum State
    {
        Move,
        Open,
        Drop,
        Close,
        Disengage,
        Die
    }

    public State m_State ;

    /// <summary>
    /// Gets the type of the paratrooper.
    /// </summary>
    /// <value>The type of the paratrooper.</value>
    public Alien_Paratrooper m_Paratrooper;

    /// <summary>
    /// The min drop from.
    /// </summary>
    public float m_DropFromMin;

    /// <summary>
    /// The max drop from.
    /// </summary>
    public float m_DropFromMax;

    /// <summary>
    /// The min dropping to.
    /// </summary>
    public float m_DropToMin;

    /// <summary>
    /// The max dropping to.
    /// </summary>
    public float m_DropToMax;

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
    protected float m_DropFrom;

    /// <summary>
    /// The drop to.
    /// </summary>
    protected float m_DropTo;

    protected Vector3 m_MoveTarget ;
    protected Vector3 m_Target ;

    /// <summary>
    /// Inits this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Launcher = transform.FindChild("launcher").gameObject;
        InvisibleDispatcher visible = GetComponentInChildren<InvisibleDispatcher>();
        // Leaving the camera moves the state machine to Die, whatever the current state.
        visible.OnInvisible += OnInvisibleHandler;
    }

    /// <summary>
    /// Subscribes to the target's visibility management and
    /// initializes attributes.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Drop start and end are chosen once per spawn; DropState assumes the end lies past the
        // point where dropping starts.
        m_DropFrom = Random.Range(m_DropFromMin, m_DropFromMax);
        m_DropTo = Random.Range(m_DropToMin, m_DropToMax);
        m_State = State.Move;
        // Each state coroutine starts the next one when it ends, so only one runs at a time.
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

    /// <summary>
    /// In this state, the target aircraft moves toward the drop point.
    /// </summary>
    private IEnumerator MoveState()
    {
        // Sheet names are built from the team colour, e.g. "idle-" plus ColorString; the library
        // needs one for each colour.
        Sprite.SpriteSheet = Library.GetSpriteSheet ("idle-" + Membership.ColorString);
        while (m_State == State.Move)
        {
            Move();
            Vector3 pos = transform.position;
            // Units move toward positive x, so crossing thresholds are tested with '>'.
            if (pos.x > m_DropFrom )
            {
                m_State = State.Open;
            }
            yield return null;
        }
        NextState();
    }

    /// <summary>
    /// In this state, target is flagged as drop location but
    /// no paratrooper is still instanciated.
    /// </summary>
    private IEnumerator OpenState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("open-" + Membership.ColorString);
        while (m_State == State.Open)
        {
            Move();
            // Stays open only until the opening animation finishes playing.
            if (Sprite.IsLastFrame)
            {
                m_State = State.Drop;
            }

            yield return null;
        }
        NextState();
    }

    /// <summary>
    /// This state is when paratrooper are created and placed
    /// to their respective launching position.
    /// </summary>
    private IEnumerator DropState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("idle-open-" + Membership.ColorString);

        // Save location
        Vector3 pos = transform.position;

        // Compute the location where paratroopers will be created.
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
            // At most one paratrooper drops per frame, even if several points were crossed in one
            // step.
            if (dropIndex < m_NumDrop && pos.x > dropPoints[dropIndex] )
            {
                Alien_Paratrooper paratrooper ;
                // f_start is true when the cache created a new object; it is re-started by hand
                // because Unity would not run Start again on a reused one.
                bool f_start = Cache.Instance<Alien_Paratrooper>(m_Paratrooper, out paratrooper);
                // A cached object may hold another scale, so the prefab scale is copied back.
                paratrooper.transform.localScale = m_Paratrooper.transform.localScale;
                paratrooper.name = "alien_para_" +  dropIndex;
                paratrooper.Membership.Team = Membership.Team;
                paratrooper.Membership.Color = Membership.Color;
                paratrooper.transform.position = m_Launcher.transform.position;
                paratrooper.transform.rotation = m_Launcher.transform.rotation;
                if (m_NumDrop != 1)
                {
                    paratrooper.m_AutoSpawnPosition = false;
                    // Paratroopers get evenly spread spawn fractions from 0 to 1, e.g. 3 drops
                    // gives 0, 0.5 and 1; a single drop keeps its prefab settings and avoids
                    // dividing by zero.
                    paratrooper.m_SpawnPosition = (float)dropIndex / (float)(m_NumDrop - 1);

                }

                WaveManager.Instance.Register(paratrooper);
                if(f_start)
                {
                    paratrooper.SendMessage("Start",SendMessageOptions.DontRequireReceiver);
                }

                dropIndex ++;
            }

            // Drop ends when m_DropTo is passed, even if some points were not reached.
            if (pos.x > m_DropTo )
            {
                m_State = State.Close;
            }

            yield return null;
        }
        NextState();
    }

    /// <summary>
    /// In this state, drop process is finish and paratroopers
    /// are open aircraft is closed.
    /// </summary>
    private IEnumerator CloseState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("close-" + Membership.ColorString);
        while (m_State == State.Close)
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

    /// <summary>
    /// In this state, aircraft is now engaged and
    /// literally fly away without any controle.
    /// </summary>
    private IEnumerator DisengageState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("idle-" + Membership.ColorString);
        while (m_State == State.Disengage)
        {
            // Climbs in local Y while still moving forward.
            transform.Translate(0.0f, m_Speed * DeltaTime, m_Speed * DeltaTime);
            Vector3 pos = transform.position;
            // Past x = 10 the aircraft is taken as off screen.
            if (pos.x > 10.0f)
            {
                m_State = State.Die;
            }
            yield return null;
        }

        NextState();
    }

    /// <summary>
    /// When reached, killed. For now, only because it went outside
    /// the camera area.
    /// </summary>
    private IEnumerator DieState()
    {
        while (m_State == State.Die)
        {
            // Kill is called again every frame for as long as the state stays Die.
            Cache.Kill(this);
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

    private void OnInvisibleHandler(InvisibleDispatcher sender)
    {
        sender.OnInvisible -= OnInvisibleHandler;
        m_State = State.Die;
    }

}
