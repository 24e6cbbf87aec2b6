/*
 * Flies a helicopter between random points of m_TargetZone, firing one volley at the base after
 * each arrival, in a Move, Shoot, Move cycle. State coroutines loop while m_State holds and call
 * NextState on exit. Movement eases in over a radius of m_Speed/3 and snaps within 0.01, so the
 * Move loop can test exact equality. Idle, when set from outside, waits a random time and then
 * picks Move or Shoot at random.
 */
using System;
using UnityEngine;

public class Human_HelicopterRpg : Unit {
  public enum State {
    Move,
    Shoot,
    Idle,
    Die,
  }
  
  public State m_State ; // rw
  
  public float m_MinIdleTime ; // s
  public float m_MaxIdleTime ; // s

  public Rect m_TargetZone ; // px
  public float m_Speed ; // px/s
  
  // returning target is calculated at random target
  protected Vector3 m_Target;

  protected Vector3 m_Direction;
  protected string m_directionString;
  
  protected BulletLauncher m_BulletLauncher;
  
  protected Vector3 m_LocalTarget;
  
  protected override void Awake () {
    base.Awake ();
    
    // cache
    m_BulletLauncher = GetComponentInChildren<BulletLauncher> ();
    m_BulletLauncher.Membership = Membership;
  }

  protected override void Start () {
    base.Start();
    
    // calculate random target an initialize random
    m_Target = new Vector3 (
      UnityEngine.Random.Range ( m_TargetZone.xMin, m_TargetZone.xMax ),
      UnityEngine.Random.Range ( m_TargetZone.yMin, m_TargetZone.yMax ),
      transform.position.z
    );
    
    // change sprite to ready
    m_State = State.Move ;
    NextState () ;
  }

  private void NextState () {
    switch ( m_State ) {
    case State.Move:  StartCoroutine ( MoveState () ) ;   break ;
    case State.Shoot: StartCoroutine ( ShootState () ) ;  break ;
    case State.Idle:  StartCoroutine ( IdleState () ) ;   break ;
    case State.Die:   StartCoroutine ( DieState () ) ;    break ;
    }
  }

  private System.Collections.IEnumerator MoveState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "move-" + Membership.ColorString ) ;

    // A new target is drawn each time the state is entered, so every cycle flies to a different
    // point.
    m_LocalTarget.x = UnityEngine.Random.Range ( m_TargetZone.xMin, m_TargetZone.xMax );
    m_LocalTarget.y = UnityEngine.Random.Range ( m_TargetZone.yMin, m_TargetZone.yMax );
    m_LocalTarget.z = transform.position.z;
      
      
    while ( m_State == State.Move ) {
      Vector3 pos = transform.position;
      // no tolerated
      if (pos.Equals (m_LocalTarget)){
        m_State = State.Shoot;
      }else{
        Move();
      }
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator ShootState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "shoot-" + Membership.ColorString ) ;
    
    // shot limits firing to once per animation pass, on the first frame past frame 5; the last
    // frame returns to Move.
    bool shot = false;
    while ( m_State == State.Shoot ) {
      // The time offset help to tune the shoot frame
      if ( !shot  && Sprite.CurrentFrame > 5 ) {
        Shoot();
        shot = true;
      }
      
      if ( Sprite.IsLastFrame )
        m_State = State.Move ;
      
      yield return null ;
    }
    
    NextState () ;
  }
  
  private System.Collections.IEnumerator IdleState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "move-" + Membership.ColorString ) ;

    float idleTime = UnityEngine.Random.Range ( m_MinIdleTime, m_MaxIdleTime ) ;
    
    while ( m_State == State.Idle ) {
      idleTime -= DeltaTime ;
      if ( idleTime < 0 ) {
        // Random.value above 0.5 picks Move and anything else picks Shoot, giving roughly even
        // odds.
        if ( UnityEngine.Random.value > 0.5f )
          m_State = State.Move ;
        else
          m_State = State.Shoot ;
      }
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DieState () {
    // One frame passes while still in Die before Cache.Kill removes the unit.
    if ( m_State == State.Die )
      yield return null ;

    Cache.Kill <Human_HelicopterRpg> ( this ) ;
  }

  private void Move () {

    Vector3 pos = transform.position ;
    float distance = Vector3.Distance (pos, m_LocalTarget);
    
    if ( distance < 0.01f )
      transform.position = m_LocalTarget ;
    else {
      float dds = m_Speed * DeltaTime ;
      
      Vector3 d = m_LocalTarget - pos ;
      d.Normalize () ;
      
      // Inside the radius the step is m_Speed*dt*distance/(m_Speed/3), which is 3*dt*distance. At
      // 60 fps that is 5% of the remaining distance per frame, twice the plain helicopter's radius
      // at half its rate.
      if (distance < m_Speed / 3){
        // slow down
        float p = distance / ( m_Speed / 3 );
        d *= dds * p ;
      }else{
        // normal speed
        d *= dds ;
      }
      
      transform.Translate ( d, Space.World ) ;
    }
  }

  private void Shoot () {
    m_BulletLauncher.Launch ( Base.Instance.Targettable ) ;
  }
}
