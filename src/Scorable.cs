using UnityEngine;

/// <summary>
/// Points and credits a unit gives when killed.
/// </summary>
public class Scorable : MonoBehaviour
{
    public int m_Points;
    public int m_Credits;

    /// <summary>
    /// Called by Unit on death; the combo is already set, and Score applies its ratio to the points.
    /// </summary>
    public void Scores(bool combo)
    {
        Score.Instance.AddPoints(m_Points);
        Score.Instance.AddCredits(m_Credits);

    } // Scores()

} // class Scorable
