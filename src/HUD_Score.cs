/*
 * Mirrors Score.Instance.NumPoints into the attached UIText. Start seeds the current value, and
 * each points-change event redraws it.
 */
using UnityEngine;

public class HUD_Score : MonoBehaviour {

	private UIText m_UIText;

	private void Awake() {
		m_UIText = GetComponent<UIText>();
	}

	/// <summary>
	/// Awake runs before Start, so m_UIText is set before the handler can fire.
	/// </summary>
	void Start() {
		Score.Instance.OnPointsChange += PointsChangeHandler;
		m_UIText.m_text = string.Format("{0:#,#;0;0}", Score.Instance.NumPoints);
	}
	
	private void PointsChangeHandler(Score score, int numPoints) {
		m_UIText.m_text = string.Format("{0:#,#;0;0}", numPoints);
	}
}
