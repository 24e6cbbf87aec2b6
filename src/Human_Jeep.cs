/*
 * Drives a jeep forward to a random stopping x and plays a stop animation. It then fires at the
 * base once per pass of its shoot animation until its state changes. State coroutines loop while
 * m_State holds and call NextState on exit. Health is checked only while driving, where zero
 * health switches to Die.
 */
using System;
using UnityEngine;

public class Human_Jeep : Unit {
  public enum State {
    Idle,
    Stop,
    Shoot,
    Die,
  }
  
  public float m_Speed ; // px/s
  
  public float m_MinTarget ; // px
  public float m_MaxTarget ; // px
  public float m_Target ; // px
  
  public State m_State ; // rw
  
  protected BulletLauncher m_BulletLauncher;
  
  protected override void Awake () {
    base.Awake ();
    // cache
    m_BulletLauncher = GetComponentInChildren<BulletLauncher> ();
    m_BulletLauncher.Membership = Membership;
  }

  protected override void Start () {
    base.Start();
    
    // detirmate target
    m_Target = m_MinTarget + UnityEngine.Random.value * ( m_MaxTarget - m_MinTarget ) ;
    
    // change sprite to ready
    m_State = State.Idle ;
    NextState () ;
  }

  private void NextState () {
    switch ( m_State ) {
    case State.Idle:  StartCoroutine ( IdleState () ) ;  break ;
    case State.Stop:  StartCoroutine ( StopState () ) ;  break ;
    case State.Shoot: StartCoroutine ( ShootState () ) ; break ;
    case State.Die:   StartCoroutine ( DieState () ) ;   break ;
    }
  }

  private System.Collections.IEnumerator IdleState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "move-" + Membership.ColorString ) ;
    
    while ( m_State == State.Idle ) {
      if ( Damageable.m_Health == 0 ) {
        m_State = State.Die ;
      }
      else {
        transform.Translate ( new Vector3 ( 0, 0, m_Speed * DeltaTime ) ) ;
        if ( transform.position.x > m_Target ) {
          m_State = State.Stop ;
        }
      }

      yield return null ;
    }
    
    NextState () ;
  }
  
  private System.Collections.IEnumerator StopState () {
    this.audio.Stop ();
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "stop-" + Membership.ColorString ) ;
    while ( m_State == State.Stop ) {
      if ( Sprite.IsLastFrame )
        m_State = State.Shoot ;
      
      yield return null ;
    }
    
    NextState () ;
  }
  
  private System.Collections.IEnumerator ShootState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "shoot-" + Membership.ColorString ) ;
    
    // Fires on frame 1 or later, once per pass. The last frame resets m_TimeOffset and shot so the
    // next pass fires again, and the else keeps both from happening in the same frame.
    bool shot = false;
    while ( m_State == State.Shoot ) {
      // The time offset help to tune the shoot frame
      if ( !shot  && Sprite.CurrentFrame >= 1 ) {
        shot = true;
        Shoot();
      }
      else if ( Sprite.IsLastFrame ) {
        Sprite.m_TimeOffset = .0f ;
        shot = false;
      }
      
      yield return null ;
    }
    
    NextState () ;
  }

  private System.Collections.IEnumerator DieState () {
    Sprite.SpriteSheet = Library.GetSpriteSheet ( "move-" + Membership.ColorString ) ;

    bool ok = true;
    while ( ok && m_State == State.Die ) {
      // Waits for the last frame, moves the jeep forward one step, then leaves the loop so
      // Cache.Kill runs.
      if ( Sprite.IsLastFrame ) {
        transform.Translate ( new Vector3 ( 0, 0, m_Speed * DeltaTime ) ) ;
        ok = false;
      }
      yield return null ;
    }

    Cache.Kill <Human_Jeep> ( this ) ;
  }

  private void Shoot () {
    m_BulletLauncher.Launch ( Base.Instance.Targettable ) ;
  }
}
