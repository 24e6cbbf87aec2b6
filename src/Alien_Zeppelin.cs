/*
 * Drives a unit that flies forward until it passes a target x and hovers for m_WaitTime seconds.
 * It then releases one bonus from its launcher, flies on and destroys itself off-screen. Each
 * state is a coroutine that loops while m_State keeps its value and then calls NextState, which
 * starts the coroutine for the new state. Setting m_State from outside, for example to Die, ends
 * the running loop on its next frame and hands control over.
 */
using System;
using UnityEngine;

public class Alien_Zeppelin : Unit {
  protected GameObject m_BonusLauncher ; // auto

  public float m_Speed ; // px/s
  protected Vector3 m_Move ; // cache

  public float m_WaitTime ; // s

  public enum State {
    Move,
    Wait,
    Drop,
    Disengage,
    Die
  }
  
  public State m_State ; // rw

  /// <summary>
  /// World x taken from the base in Start, or 5.5 when there is no base; MoveState switches to Wait
  /// once the unit passes it.
  /// </summary>
  protected float m_Target ; // px
  public Bonus m_DroppedMunition ;
  
  protected override void Awake () {
    base.Awake () ;

    // get references
    m_BonusLauncher = transform.FindChild ( "bonus_launcher" ).gameObject ;
  }

  protected override void Start () {
    base.Start () ;

    // determinate direction
    Base _base = Base.Instance ;
    if ( _base != null )
      m_Target = _base.transform.position.x ;
    else
      m_Target = 5.5f ;
    
    // change sprite to ready
    NextState () ;
  }

  private void NextState () {
    switch ( m_State ) {
    case State.Move:       StartCoroutine ( MoveState () ) ;       break ;
    case State.Wait:       StartCoroutine ( WaitState () ) ;       break ;
    case State.Drop:       StartCoroutine ( DropState () ) ;       break ;
    case State.Disengage:  StartCoroutine ( DisengageState () ) ;  break ;
    case State.Die:        StartCoroutine ( DieState () ) ;        break ;
    }
  }
  
  private System.Collections.IEnumerator MoveState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "idle" ) ;
    
    while ( m_State == State.Move ) {
      Move () ;
      
      if ( transform.position.x > m_Target )
        m_State = State.Wait ;
      
      yield return null ;
    }
    
    NextState () ;
  }
  
  private System.Collections.IEnumerator WaitState () {
    float wait = m_WaitTime ;
    
    while ( m_State == State.Wait ) {
      wait -= DeltaTime ;
      
      // after waitting, the zeppelin drop a bonus
      if ( wait < 0 )
        m_State = State.Drop ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DropState () {
    Drop () ;
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "drop" ) ;
    
    while ( m_State == State.Drop ) {
      if ( Sprite.IsLastFrame )
        m_State = State.Disengage ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DisengageState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "idle-no-ball" ) ;
    
    while ( m_State == State.Disengage ) {
      Move () ;
      
      if ( transform.position.x > 8.0f )
        Destroy ( gameObject ) ;
      
      yield return null ;
    }
    
    Destroy ( gameObject ) ;
  }

 private System.Collections.IEnumerator DieState () {
    // Dying still releases the bonus, and the object is destroyed one frame later.
    Drop () ;
    
    if ( m_State == State.Die )
      yield return null ;

    Destroy ( gameObject ) ;
 }

  private void Move () {
    // The per-frame step is stored in x but passed as the third Translate argument, so the unit
    // moves along its local z axis while progress is checked in world x.
    m_Move.x = m_Speed * DeltaTime ;
    transform.Translate ( m_Move.z, m_Move.y, m_Move.x ) ;
  }

  private void Drop () {
    Bonus drop ;
    bool f_start = Cache.Instance <Bonus> ( m_DroppedMunition, out drop ) ;
    drop.gameObject.layer = LayerMask.NameToLayer ( "bonus " + Membership.Team.ToString ().ToLowerInvariant () ) ;
    
    drop.transform.position = m_BonusLauncher.transform.position ;
    // Layer, position and team are all set before the Start message below, so Start sees a fully
    // set-up bonus; Start is sent only when Cache.Instance returned true.
    drop.Membership.Team = Membership.Team ;

    // should be call after all initialisation
    if ( f_start )
      drop.SendMessage ( "Start", SendMessageOptions.DontRequireReceiver ) ;
  }
}
