/*
 * Holds the player's points and credits in a lazily created plain-class singleton. Added points
 * are multiplied by the current Combo ratio. Removals clamp at zero. Every add or remove raises
 * the matching change event with the new total.
 */
using UnityEngine;

public class Score {
	private static Score s_Instance;

	private int m_NumPoints;
	private int m_NumCredits;
	
	private Score() {
	}
	
	public static Score Instance {
		get {
			// Not a Unity component, so the first access creates it with the private constructor.
			if (s_Instance == null) {
				s_Instance = new Score();
			}
			return s_Instance;
		}
	}
	
	/// <summary>
	/// Raises neither change event, so listeners keep showing the old totals until the next change.
	/// </summary>
	public void Reset() {
		m_NumPoints = 0;
		m_NumCredits = 0;
		
		Combo.Instance.Reset();
	}
	
	public int NumPoints {
		get {
			return m_NumPoints;
		}
	}
	
	public int NumCredits {
		get {
			return m_NumCredits;
		}
	}
	
	public void AddPoints(int points) {
		// Example: 10 points at a combo ratio of 3 adds 30. The multiplier applies only to
		// additions, never to RemovePoints.
		m_NumPoints += points * Combo.Instance.Ratio;
		
		if (OnPointsChange != null) {
			OnPointsChange(this, m_NumPoints);
		}
	}
	
	public void RemovePoints(int points) {
		// Example: 5 points minus 8 gives -3, which is clamped to 0 before the event fires.
		m_NumPoints -= points;
		if (m_NumPoints < 0) {
			m_NumPoints = 0;
		}
		
		if (OnPointsChange != null) {
			OnPointsChange(this, m_NumPoints);
		}
	}
	
	public void AddCredits(int credits) {
		// Credits ignore the combo ratio.
		m_NumCredits += credits;
		

		if (OnCreditsChange != null) {
			OnCreditsChange(this, m_NumCredits);
		}
	}
	
	public void RemoveCredits(int credits) {
		m_NumCredits -= credits;
		// Same zero floor as points: the event always reports a non-negative total.
		if (m_NumCredits < 0) {
			m_NumCredits = 0;
		}
		
		if (OnCreditsChange != null) {
			OnCreditsChange(this, m_NumCredits);
		}
	}
	
	public delegate void PointsChangeDelegate(Score score, int numPoints);
	public event PointsChangeDelegate OnPointsChange;
	
	public delegate void CreditsChangeDelegate(Score score, int numCredits);
	public event CreditsChangeDelegate OnCreditsChange;
}
