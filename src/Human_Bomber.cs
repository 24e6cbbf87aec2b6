/*
 * Flies a bomber forward until it passes the fixed m_DropFrom x, then releases m_NumDrop bombs at
 * evenly spaced points up to m_DropTo. After that it climbs away and is removed through Cache.Kill
 * once past x 10. As in the other units, each state coroutine runs while m_State keeps its value
 * and then calls NextState to start the coroutine of the new state.
 */
using System;
using UnityEngine;

public class Human_Bomber : Unit {
  protected GameObject m_Launcher ; // auto

  public enum State {
    Move,
    Drop,
    Disengage,
    Die,
  }
  
  public State m_State ; // rw

  public Bomb m_Bomb ;
  public int m_NumDrop ; // -
  public float m_Speed ; // px/s
  public float m_DropFrom ; // px
  public float m_DropTo ; // px

  protected override void Awake () {
    base.Awake () ;

    // get references
    m_Launcher = transform.FindChild ( "launcher" ).gameObject ;
  }

  protected override void Start () {
    base.Start () ;

    InitDebug () ;
    
    // initial state to ready
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "idle-" + Membership.ColorString ) ;
    
    // change sprite to ready
    m_State = State.Move ;
    NextState () ;
  }

  private void NextState () {
    switch ( m_State ) {
    case State.Move:       StartCoroutine ( MoveState () ) ;        break ;
    case State.Drop:       StartCoroutine ( DropState () ) ;        break ;
    case State.Disengage:  StartCoroutine ( DisengageState () ) ;   break ;
    case State.Die:        StartCoroutine ( DieState () ) ;         break ;
    }
  }

  private System.Collections.IEnumerator MoveState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "idle-" + Membership.ColorString ) ;
    
    while ( m_State == State.Move ) {
      Move () ;
      
      if ( transform.position.x > m_DropFrom )
        m_State = State.Drop ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DropState () {
    Vector3 pos = transform.position ;
    // Points are spaced from the current x. With x = 1, m_DropTo = 4 and m_NumDrop = 3, dist is 1
    // and bombs fall as the bomber passes 1, 2 and 3, at most one per frame.
    float dist = ( m_DropTo - pos.x ) / m_NumDrop ;
    float [] dropPoints = new float [ m_NumDrop ];
    for ( int i = 0; i < m_NumDrop; i++ )
      dropPoints [ i ] = pos.x + dist * i ;

    int dropIndex = 0 ;
    while ( m_State == State.Drop ) {
      Move () ;
      
      pos = transform.position ;
      if ( dropIndex < m_NumDrop && pos.x > dropPoints [ dropIndex ] ) {
        Bomb bomb ;
        bool f_start = Cache.Instance <Bomb> ( m_Bomb, out bomb ) ;
        
        bomb.name = "bomb_" + dropIndex ;
        // The layer name uses the team in lower case. Everything is set before Start is sent
        // below, which happens only when Cache.Instance returned true.
        bomb.gameObject.layer = LayerMask.NameToLayer ( "munition " + Membership.Team.ToString ().ToLowerInvariant () ) ;
        bomb.Membership.Team = Membership.Team ;
        bomb.transform.position = m_Launcher.transform.position ;

        // should be called after all initialisations
        if ( f_start )
          bomb.SendMessage ( "Start", SendMessageOptions.DontRequireReceiver ) ;
        
        dropIndex ++ ;
      }
      
      // when bombs are dropped, disengage the bomber
      if ( pos.x > m_DropTo )
        m_State = State.Disengage ;
      
      yield return null ;
    }
    
    NextState () ;
  }

 private System.Collections.IEnumerator DisengageState () {
    while ( m_State == State.Disengage ) {
      float ds = m_Speed * DeltaTime ;
      // The same step goes to local y and z, so the bomber climbs diagonally as it leaves.
      transform.Translate ( 0, ds, ds ) ;
      
      // off-screen
      if ( transform.position.x > 10.0f )
        Cache.Kill <Human_Bomber> ( this ) ;
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DieState () {
    // Idles while dead and resumes the chain only if m_State is changed from outside.
    while ( m_State == State.Die )
      yield return null ;
    
    NextState () ;
  }

  private void Move () {
    transform.Translate ( 0, 0, m_Speed * DeltaTime ) ;
  }

  //
  // Debug
  //
  private void InitDebug () {
  }
}
