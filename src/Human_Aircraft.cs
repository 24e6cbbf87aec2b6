/*
 * Flies a transport across the screen that opens at a random x and drops m_NumDrop paratroopers at
 * evenly spaced points up to a random end x. It then closes and climbs away until Cache.Kill
 * removes it. Each state coroutine loops while m_State is unchanged and then calls NextState to
 * start the next one. The aircraft is also killed as soon as its InvisibleDispatcher reports it
 * invisible.
 */
using System;
using UnityEngine;

public class Human_Aircraft : Unit {
  protected GameObject m_Launcher ; // auto

  public enum State {
    Move,
    Open,
    Drop,
    Close,
    Disengage,
    Die,
  }
  
  public State m_State ; // rw

  public Human_Paratrooper m_Paratrooper ;
  public float m_DropFromMin ; // px
  public float m_DropFromMax ; // px
  public float m_DropToMin ; // px
  public float m_DropToMax ; // px
  public int m_NumDrop ; // -
  public float m_Speed ; // px/s

  // the drop positon should remain random
  protected float m_DropFrom ;
  protected float m_DropTo ;
  
  protected Vector3 m_MoveTarget ; // cache

  // the target should remain randomised
  protected Vector3 m_Target ;

  // generate name
  static int instance_counter = 0 ;
  /// <summary>
  /// The static counter is shared by all aircraft, so each instance gets a distinct number for its
  /// own name and for its paratroopers' names.
  /// </summary>
  private int instance_id ;

  protected override void Awake () {
    base.Awake () ;

    // get references
    m_Launcher = transform.FindChild ( "launcher" ).gameObject ;

    // generate name
    instance_id = instance_counter ++ ;
    name = String.Format ( "human_aircraft_{0}", instance_id ) ;
  }

  protected override void Start () {
    base.Start () ;

    InvisibleDispatcher idisp = GetComponentInChildren <InvisibleDispatcher> () ;
    // The handler removes itself before calling Cache.Kill, so it runs once for each subscription
    // made here.
    idisp.OnInvisible += OnInvisibleHandler ;
    
    // determinate position
    m_DropFrom = UnityEngine.Random.Range ( m_DropFromMin, m_DropFromMax ) ;
    // Both points are redrawn on each Start within the inspector ranges. MoveState opens at
    // m_DropFrom, and DropState closes once the aircraft is past m_DropTo.
    m_DropTo   = UnityEngine.Random.Range ( m_DropToMin,   m_DropToMax ) ;
    
    // change sprite to ready
    m_State = State.Move ;
    NextState () ;
  }

  private void NextState () {
    switch ( m_State ) {
    case State.Move:       StartCoroutine ( MoveState () ) ;       break ;
    case State.Open:       StartCoroutine ( OpenState () ) ;       break ;
    case State.Drop:       StartCoroutine ( DropState () ) ;       break ;
    case State.Close:      StartCoroutine ( CloseState () ) ;      break ;
    case State.Disengage:  StartCoroutine ( DisengageState () ) ;  break ;
    case State.Die:        StartCoroutine ( DieState () ) ;        break ;
    }
  }
  
  private System.Collections.IEnumerator MoveState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "idle-" + Membership.ColorString ) ;
    
    while ( m_State == State.Move ) {
      Move () ;
      
      if ( transform.position.x > m_DropFrom )
        m_State = State.Open ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator OpenState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "open-" + Membership.ColorString ) ;
    
    while ( m_State == State.Open ) {
      Move () ;
      
      if ( Sprite.IsLastFrame )
        m_State = State.Drop ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DropState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "idle-open-" + Membership.ColorString ) ;
    
    Vector3 pos = transform.position ;
    // Spacing starts at the current x, not at m_DropFrom. With x = 2, m_DropTo = 6 and m_NumDrop =
    // 4, dist is 1 and the points are 2, 3, 4 and 5, so the first paratrooper falls on the first
    // frame that moves past 2.
    float dist = ( m_DropTo - pos.x ) / m_NumDrop ;
    float [] dropPoints = new float[m_NumDrop] ;
    for ( int i = 0; i < m_NumDrop; i++ ) {
      dropPoints [ i ] = pos.x + dist * i ;
    }

    int dropIndex = 0 ;
    
    while ( m_State == State.Drop ) {
      Move () ;
      
      pos = transform.position ;
      // At most one paratrooper leaves per frame, and the bounds check keeps dropIndex inside the
      // array once all of them have dropped.
      if ( dropIndex < m_NumDrop && pos.x > dropPoints [ dropIndex ] ) {
        Human_Paratrooper paratrooper ;
        bool f_start = Cache.Instance <Human_Paratrooper> ( m_Paratrooper, out paratrooper ) ;
        
        // Each paratrooper gets this aircraft's team, colour and launcher pose, a spawn slot, and
        // WaveManager registration before Start is sent, so Start sees the final values.
        paratrooper.transform.localScale = m_Paratrooper.transform.localScale ;
        paratrooper.name = String.Format ( "paratrooper {0} {1}", instance_id, dropIndex ) ;
        paratrooper.Membership.Team = Membership.Team ;
        paratrooper.Membership.Color = Membership.Color ;
        paratrooper.transform.position = m_Launcher.transform.position ;
        paratrooper.transform.rotation = m_Launcher.transform.rotation ;

        // Slots are spread over 0 to 1, so with 3 drops they are 0, 0.5 and 1. A single drop keeps
        // automatic positioning, which also avoids dividing by zero.
        if ( m_NumDrop != 1 ) {
          paratrooper.m_AutoSpawnPosition = false ;
          paratrooper.m_SpawnPosition = (float) dropIndex / (float) ( m_NumDrop - 1 ) ;
        }
        
        WaveManager.Instance.Register ( paratrooper ) ;

        // should be called after all initialisations
        if ( f_start )
          paratrooper.SendMessage ( "Start", SendMessageOptions.DontRequireReceiver ) ;
        
        dropIndex ++ ;
      }
      
      // when paratrooper are dropped, close the aircraft
      if ( pos.x > m_DropTo )
        m_State = State.Close ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator CloseState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "close-" + Membership.ColorString ) ;
    
    while ( m_State == State.Close ) {
      Move () ;
      
      if ( Sprite.IsLastFrame )
        m_State = State.Disengage ;
      
      yield return null ;
    }
    
    NextState () ;
  }

 private System.Collections.IEnumerator DisengageState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "idle-" + Membership.ColorString ) ;
    
    while ( m_State == State.Disengage ) {
      // Climbs along local y while still moving forward, using the same per-frame step for both.
      transform.Translate ( 0, m_Speed * DeltaTime, m_Speed * DeltaTime ) ;
      
      // off-screen
      if ( transform.position.x > 10.0f )
        Cache.Kill <Human_Aircraft> ( this ) ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DieState () {
    // Waits as long as the state stays Die; if m_State is changed from outside, the chain resumes
    // with that state.
    while ( m_State == State.Die )
      yield return null ;
    
    NextState () ;
  }
  
  private void Move () {
    transform.Translate ( 0, 0, m_Speed * DeltaTime ) ;
  }
  
  private void OnInvisibleHandler ( InvisibleDispatcher sender ) {
    sender.OnInvisible -= OnInvisibleHandler ;
    Cache.Kill <Human_Aircraft> ( this ) ;
  }
}
