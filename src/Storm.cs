/*
 * Sweeps each storm across the screen: Go enables the registered storms, and each moves at 12
 * units per second along its forward axis from x of plus or minus 11, pauses at m_StandbyAbscisse,
 * goes on to the mirrored side and disables itself. Enabled storms are tracked as bits in a shared
 * mask keyed by a per-storm id, and StormEnded fires when the last bit clears. The thunder
 * children get colliders only on set sprite frames, and anything they touch that is not on the
 * base's team takes m_Damage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Storm : MonoBehaviour {
    public delegate void StormEndHandler();
    public static event StormEndHandler StormEnded;

    public enum State {
        idle,
        approach,
        stand,
        goaway,
        sleep
    }
    private Sprite m_Sprite;
    private SpriteLibrary m_Library;
    private TriggerController m_TriggerController;
    private Renderer m_Renderer;

    private GameObject m_Thunder1;
    private GameObject m_Thunder2;

    protected Vector3 m_StartPos;

    public Sprite Sprite { 
        get { return m_Sprite; }
    }

    public SpriteLibrary Library { 
        get { return m_Library; }
    }

    public TriggerController TriggerController { 
        get { return m_TriggerController; }
    }

    public int m_Damage = 1000;

    public float m_StandbyAbscisse;
    public float m_StanbyTime;

    private int m_idstorm = -1;
    /// <summary>
    /// Storms that have run Start and are not yet destroyed; used by Go and for picking ids.
    /// </summary>
    private static List<Storm> s_storms = new List<Storm>();
    private static int s_activeStorms = 0;

    private State m_state;
    private float m_dist;
    private float m_time;
    private bool m_f_enter; 

    private static void set_enabled ( int i, bool benabled ) {
        // C# masks an int shift count to five bits, so id 32 would share bit 0.
        int n = 1 << i;
        int was = s_activeStorms;
        if ( benabled ) 
            s_activeStorms |=  n;
        else                      
            s_activeStorms &= ~n;

        // Raised only when this call clears the last active bit.
        if ( was != 0 && s_activeStorms == 0 && StormEnded != null ) StormEnded();
    }

    /// <summary>
    /// Unity calls the first OnEnable before Start, so before an id exists these callbacks do
    /// nothing.
    /// </summary>
    private void OnEnable() {
        if ( m_idstorm >= 0 ) {
            set_enabled(m_idstorm, true);
        }
    }

    private void OnDisable() {
        if ( m_idstorm >= 0 ) {
            set_enabled(m_idstorm, false);
        }
    }
    /// <summary>
    /// Storms turn themselves off at Start, so this is what sets them moving.
    /// </summary>
    public static void Go() {
        foreach ( Storm storm in s_storms ) {
            storm.enabled = true; 
        }
    }

    private void Awake() {
        m_Sprite = GetComponentInChildren<Sprite>();
        m_Library = GetComponent<SpriteLibrary>();
        m_TriggerController = GetComponent<TriggerController>();
        m_Renderer = GetComponentInChildren<Renderer>();
        // animated thunderbolts at character's feet 
        m_Thunder1 = transform.FindChild( "thunder1" ).gameObject;
        m_Thunder2 = transform.FindChild( "thunder2" ).gameObject;

        m_TriggerController.OnTriggerEnterCollected += TriggerEnterHandler;
    }

	private void Start () {

        // The id is the lowest one no registered storm holds; it is cleared on destroy, while
        // other ids keep their values.
        if (m_idstorm == -1) {
            m_idstorm = 0;
            while ( s_storms.Exists ( s => s.m_idstorm == m_idstorm ) ) m_idstorm++;
            s_storms.Add(this);
            Debug.Log ( name + " id=" + m_idstorm.ToString() );
        }

        // A storm placed at x -3 starts at -11; Mathf.Sign gives 1 for 0.
        m_StartPos = transform.position;
        m_StartPos.x = 11f * Mathf.Sign ( m_StartPos.x ); // from right/left depending on initial x pos

        m_Sprite.SpriteSheet = m_Library.GetSpriteSheet("thunder");

        // Triggers OnDisable, which clears a bit that was never set.
        enabled=false;
	}
    private void OnDestroy() {
        s_storms.Remove ( this );
        m_idstorm = -1;

    }
	
    private void Update () {
        // only turn on trees when the frame is closer than the thunder's flash 
        EnableTree(m_Thunder1, m_Sprite.CurrentFrame == 10);
        EnableTree(m_Thunder2, m_Sprite.CurrentFrame ==  3);

        // move storm
        if ( m_state != State.stand ) {
            // Moves in every state but stand.
            transform.position += 12f * transform.forward * Time.smoothDeltaTime ;
        }
        stm();
    }

    #region Finite State Machine
    
    // change storm's state
    private void go_state ( State s ) {
        Debug.Log ( s.ToString() + ":" + this.name );
        m_state = s;
        m_f_enter = true;
    }
    // state machine 
    private void stm () {
        // Reading and clearing the flag first lets a state entered during this tick see f_enter on
        // the next tick.
        bool f_enter = m_f_enter;
        m_f_enter = false;

        switch ( m_state ) {
            case State.idle:
                // Jumps to the start position and switches to approach in the same tick.
                m_dist = float.MaxValue;
                transform.position = m_StartPos;
                go_state ( State.approach );
                break;
            case State.approach:
                float d = Mathf.Abs ( transform.position.x - m_StandbyAbscisse );
                if ( f_enter ) {
                    m_dist = d; 
                    break;
                }
                // Stands the tick after the distance starts growing while the previous one was
                // under 0.5, that is, just after passing the target; a step of at most 1 unit per
                // frame keeps one sample within 0.5.
                if ( d > m_dist && m_dist < 0.5f ) { 
                    go_state ( State.stand );
                }
                m_dist = d;
                break;
            case State.stand:
                // m_time restarts on each entry, so the pause lasts m_StanbyTime seconds of
                // smoothed time.
                if ( f_enter ) { m_time = 0f; }
                if ( m_time < m_StanbyTime ) {
                    m_time += Time.smoothDeltaTime;
                } else {
                    go_state ( State.goaway );
                }
                break;
            case State.goaway:
                // Same pass test against the mirrored start x: a storm starting at 11 stops just
                // after -11.
                d = Mathf.Abs ( transform.position.x + m_StartPos.x );
                if ( f_enter ) { m_dist = d; break; }
                if ( d > m_dist && m_dist < 0.5f ) { 
                    go_state ( State.sleep );
                }
                m_dist = d;
                break;
            case State.sleep:
                // Disabling clears this storm's bit and may raise StormEnded; going to idle lets
                // the next Go start a fresh sweep.
                enabled = false; // ben elle se rendort 
                go_state ( State.idle );
                break;
        }
    }


    // only turn on trees when the frame is closer than the thunder's flash 
    private void EnableTree(GameObject root, bool f_enable) {
        // Every object in the tree needs a collider; an audio source restarts on each enabling
        // call, so it restarts every frame the flash frame shows.
        if ( f_enable && root.audio ) root.audio.Play();
        root.collider.enabled = f_enable;
        foreach (Transform child in root.transform) {
            EnableTree(child.gameObject, f_enable);
        }
    }
    
    private void TriggerEnterHandler(TriggerCollector collector, Collider collider) {
        TeamMember membership = collider.GetComponent<TeamMember>();
        // Damages only colliders with a TeamMember on a team other than the base's and with a
        // Damageable.
        if ((membership != null) && (membership.Team != Base.Instance.Membership.Team)) {
            // Assume we are colliding with a damageable object
            Damageable damageable = collider.GetComponent<Damageable>();
            if(damageable) {
                damageable.Hit(m_Damage, Damageable.HitSource.storm);
            }
        }
    }

    #endregion
}
