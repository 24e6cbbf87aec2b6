/*
 * Flies a helicopter to a random point in m_TargetZone, where it plays its shoot animation and
 * fires one volley at the base. It then keeps moving to random points in m_TargetZoneMove at
 * m_SpeedBeta and shooting again. Each state coroutine loops while m_State holds and then calls
 * NextState. Move and MoveRandom ease toward their targets and snap onto them within 0.01, which
 * lets the state loops test for exact equality. Die waits one frame and then hands the unit to
 * Cache.Kill.
 */
using System;
using UnityEngine;

public class Human_Helicopter : Unit {
  public enum State {
    Move,
    Shoot,
    MoveR,
    Idle,
    Die,
  }
  
  public State m_State ; // rw
  
  public float m_MinIdleTime ; // s
  public float m_MaxIdleTime ; // s

  public Rect m_TargetZone ; // px
  public Rect m_TargetZoneMove ;
  public float m_Speed ; // px/s
  public float m_SpeedBeta;
  
  // returning target is calculated at random target
  protected Vector3 m_Target;

  protected Vector3 m_Direction;
  protected string m_directionString;
  
  protected BulletLauncher m_BulletLauncher;
  
  protected Vector3 m_LocalTarget;
  protected Vector3 m_LocalTargetRandomMove;
  
  protected override void Awake () {
    base.Awake ();
    
    // cache
    m_BulletLauncher = GetComponentInChildren<BulletLauncher> ();
    // Gives the launcher this unit's Membership before any shot is fired.
    m_BulletLauncher.Membership = Membership;
  }

  protected override void Start () {
    base.Start();
    
    // change sprite to ready
    m_State = State.Move ;
    NextState () ;
  }

  private void NextState () {
    switch ( m_State ) {
    case State.Move:  StartCoroutine ( MoveState () ) ;   break ;
    case State.Shoot: StartCoroutine ( ShootState () ) ;  break ;
      case State.MoveR: StartCoroutine ( MoveStateRandom () ) ;  break ;
    case State.Idle:  StartCoroutine ( IdleState () ) ;   break ;
    case State.Die:   StartCoroutine ( DieState () ) ;    break ;
    }
  }

  private System.Collections.IEnumerator MoveState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "move-" + Membership.ColorString ) ;

    m_LocalTarget.x = UnityEngine.Random.Range ( m_TargetZone.xMin, m_TargetZone.xMax );
    m_LocalTarget.y = UnityEngine.Random.Range ( m_TargetZone.yMin, m_TargetZone.yMax );
    m_LocalTarget.z = transform.position.z;
      
      
    while ( m_State == State.Move ) {
      // Exact equality is reached because Move assigns the target outright once it is within 0.01.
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
  
    private System.Collections.IEnumerator MoveStateRandom () {
        Sprite.SpriteSheet = Library.GetSpriteSheet ( "move-" + Membership.ColorString ) ;
        
        m_LocalTargetRandomMove.x = UnityEngine.Random.Range ( m_TargetZoneMove.xMin, m_TargetZoneMove.xMax );
        m_LocalTargetRandomMove.y = UnityEngine.Random.Range ( m_TargetZoneMove.yMin, m_TargetZoneMove.yMax );
        m_LocalTargetRandomMove.z = transform.position.z;    
        
        while ( m_State == State.MoveR ) {
            
            Vector3 pos = transform.position;
            // no tolerated
            if (pos.Equals (m_LocalTargetRandomMove)){
                m_State = State.Shoot;
            }else{
                MoveRandom();
            }
            
            
            yield return null ;
        }
        
        NextState () ;
    }

  private System.Collections.IEnumerator ShootState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "shoot-" + Membership.ColorString ) ;
    
    // shot makes the launch happen once per pass of the animation, on the first frame past frame
    // 5; the last frame then sends the unit to MoveR.
    bool shot = false;
    while ( m_State == State.Shoot ) {
      // The time offset help to tune the shoot frame
      if ( !shot  && Sprite.CurrentFrame > 5 ) {
        Shoot();
        shot = true;
      }
      
      if ( Sprite.IsLastFrame )
        m_State = State.MoveR ;
      
      yield return null ;
    }
    
    NextState () ;
  }
  
  private System.Collections.IEnumerator IdleState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "move-" + Membership.ColorString ) ;

    float idleTime = UnityEngine.Random.Range ( m_MinIdleTime, m_MaxIdleTime ) ;
    
    // Stays here until m_State is changed from outside.
    while ( m_State == State.Idle ) {
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DieState () {
    // Lets one frame pass while still in Die before handing the unit to Cache.Kill.
    if ( m_State == State.Die )
      yield return null ;

    Cache.Kill <Human_Helicopter> ( this ) ;
  }

  private void MoveRandom () {
      Vector3 pos = transform.position ;
      float distance = Vector3.Distance (pos, m_LocalTargetRandomMove);
      
      if ( distance < 0.01f )
          transform.position = m_LocalTargetRandomMove ;
      else {
          float dds = m_SpeedBeta * DeltaTime ;
          
          Vector3 d = m_LocalTargetRandomMove - pos ;
          d.Normalize () ;
          
          // Inside a radius of m_SpeedBeta/6, the step is m_SpeedBeta*dt*distance/(m_SpeedBeta/6),
          // which is 6*dt of the remaining distance. At 60 fps that is 10% per frame, an
          // ever-slowing approach that the 0.01 snap ends.
          if (distance < m_SpeedBeta / 6){
              // slow down
              float p = distance / ( m_SpeedBeta / 6 );
              d *= dds * p ;
          }else{
              // normal speed
              d *= dds ;
          }
          
          transform.Translate ( d, Space.World ) ;
      }
      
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
      
      // Same easing as MoveRandom but with m_Speed. With m_Speed 3 the radius is 0.5, and at
      // distance 0.25 the step is half the full-speed step.
      if (distance < m_Speed / 6){
        // slow down
        float p = distance / ( m_Speed / 6 );
        d *= dds * p ;
      }else{
        // normal speed
        d *= dds ;
      }
      
      transform.Translate ( d, Space.World ) ;
    }

  }

  private void Shoot () {
    // Aims at the base's Targettable, so Base.Instance must exist when the helicopter shoots.
    m_BulletLauncher.Launch ( Base.Instance.Targettable ) ;
  }
}
