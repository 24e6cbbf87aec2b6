/*
 * Flies a unit along its local z, drops bombs between two x positions, then climbs away and is
 * returned to Cache. Each state is a coroutine that loops once per frame until m_State changes and
 * then calls NextState to start the next one, so one state coroutine runs at a time. Progress is
 * read on world x, so the raid must face with local z toward increasing x.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TeamMember))]
public class Raid: MonoBehaviour {
    public enum State {
        Move, Drop, Disengage, Die
    }

    protected GameObject m_Launcher;
    protected TeamMember m_Membership;
    protected Sprite m_Sprite;

    public State m_State;

    public Bomb m_Bomb;
    public SpawnPoint m_SpawnPoint;
    public int m_NumDrop;
    public float m_Speed;
    public float m_DropFrom;
    public float m_DropTo;

    /// <summary>
    /// Needs a child named launcher and a Sprite below the object.
    /// </summary>
    private void Awake() {
        m_Launcher = transform.FindChild("launcher").gameObject;
        m_Membership = GetComponent<TeamMember>();
        m_Sprite = GetComponentInChildren<Sprite>();

        UnitSpawner spawner = UnitSpawner.GetSpawner(m_SpawnPoint);
        transform.position = spawner.GetPosition(0.5f);
    }

	private void Start () {
        InitDebug();

        // The sheet name comes from the colour, for example idle-red.
        string path = "idle-" + m_Membership.ColorString;
        m_Sprite.SpriteSheet = GetComponent<SpriteLibrary>().GetSpriteSheet(path);

        // Begins in whatever state m_State holds at Start.
        NextState();
    }

    private void NextState() {
        switch (m_State) {
            case State.Move: StartCoroutine(MoveState()); break;
            case State.Drop: StartCoroutine(DropState()); break;
            case State.Disengage: StartCoroutine(DisengageState()); break;
            case State.Die: StartCoroutine(DieState()); break;
        }
    }
    private IEnumerator MoveState() {
        while (m_State == State.Move) {
            Move();
            if (transform.position.x > m_DropFrom) {
                m_State = State.Drop;
            }

            yield return null;
        }
        NextState();
    }
    private IEnumerator DropState() {
        Vector3 pos = transform.position;
        // Spaces m_NumDrop points evenly from the current x toward m_DropTo: from 2 to 8 with
        // three drops they are 2, 4, 6. Each fires once x passes it, at most one bomb per frame;
        // with m_NumDrop 0 nothing drops.
        float dist = (m_DropTo - pos.x) / m_NumDrop;
        float[] dropPoints = new float[m_NumDrop];
        for (int i = 0; i < m_NumDrop; i++) {
            dropPoints[i] = pos.x + dist * i;
        }

        int dropIndex = 0;
        while (m_State == State.Drop) {
            Move();

            pos = transform.position;
            if (dropIndex < m_NumDrop && pos.x > dropPoints[dropIndex]) {
                Bomb bomb;
                // f_start reports a bomb reused from the cache, which is given Start by message once
                // it is set up.
                bool f_start = Cache.Instance<Bomb>(m_Bomb, out bomb);
                
                bomb.name = "bomb_" + dropIndex;
                // The layer name is built from the team in lower case.
                bomb.gameObject.layer = LayerMask.NameToLayer("munition " + m_Membership.Team.ToString().ToLowerInvariant());
                bomb.Membership.Team = m_Membership.Team;
                bomb.transform.position = m_Launcher.transform.position;

                if (f_start) {
                    bomb.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
                }
                dropIndex++;
            }

            if (pos.x > m_DropTo) {
                m_State = State.Disengage;
            }
            yield return null;
        }

        NextState();
    }
    private IEnumerator DisengageState() {
        while (m_State == State.Disengage) {
            // Climbs along local y while moving along z, until x passes 10.
            transform.Translate(0f, m_Speed * Time.deltaTime, m_Speed * Time.deltaTime);
            if (transform.position.x > 10f) {
                Cache.Kill(this);
            }
            yield return null;
        }
        NextState();
    }
    private IEnumerator DieState() {
        // Does nothing until m_State is changed from elsewhere.
        while (m_State == State.Die) {

            yield return null;
        }
        NextState();
    }
    /// <summary>
    /// Uses smoothDeltaTime, unlike the climb, which uses deltaTime.
    /// </summary>
    private void Move() {
        transform.Translate(0f, 0f, m_Speed * Time.smoothDeltaTime);
    }

    private void InitDebug()
    {
        Vector3 position = transform.position;
    }

    private void OnDrawGizmos()
    {
    }
}
