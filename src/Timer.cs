using UnityEngine;

public class Timer : MonoBehaviour {
    #region Static
    /// <summary>
    /// Indexed by (int)Team; the arrays hold three entries, so Team values must stay below 3.
    /// </summary>
    private static float[] m_time = new float[3];      // unscaled measured time (s) since launch
    private static float[] m_timespeed = new float[3]; // to slow down or accelerate the timer
    private static float[] m_deltatime = new float[3]; // speed-controlled time step between two frames (s)
    private static bool[] m_freeze = new bool[3];      // frozen: bullet-time, freeze or slow-mo 

    // methods not zero return methods useful to control each timer 
    public static float get_time ( Team team ) { return m_time[(int)team]; }

    public static float get_deltatime ( Team team ) { 
        float dt = m_pause ? 0f : m_deltatime[(int)team];
        // Frozen timers run at 5% of their speed.
        if ( m_freeze[(int)team] ) dt *=0.05f;
        return dt;
    }
    /// <summary>
    /// Takes effect on the next update.
    /// </summary>
    public static void  set_speed     ( Team team, float s ) { m_timespeed[(int)team] = s; }
    public static void  set_freeze    ( Team team, bool f_freeze ) { m_freeze[(int)team] = f_freeze; }

    // method to init static members:  
    public static void  init()   { 
        smooth_deltatime = Time.smoothDeltaTime;
        for ( int i=0; i<3; i++ ) {
            m_time[i] = 0f;
            m_deltatime[i] = smooth_deltatime;
            m_timespeed[i] = 1f;
        }
    }
    
    // method to update timers: 
    public static void update()  {
        if ( m_pause ) return; 

        // Eases toward the frame time by 10% each frame to damp spikes.
        smooth_deltatime = Mathf.Lerp ( smooth_deltatime, Time.deltaTime, 0.1f );
        for ( int i=0; i<3; i++ ) {
            m_deltatime[i] = smooth_deltatime * m_timespeed[i];
            m_time[i] += m_deltatime[i];
        }
    }
    #endregion
    #region Global Timer 
    private static bool m_pause = false;
    private static float smooth_deltatime = 0f;

    public static bool Paused {
        set { 
            if ( value == m_pause ) return;
            if ( value ) {
                // Pausing also stops Unity's own time.
                Time.timeScale = 0f;
            } else {
                Time.timeScale = 1f;
            }
            m_pause = value;
        }
        get { return m_pause; }
    }

    #endregion
}
