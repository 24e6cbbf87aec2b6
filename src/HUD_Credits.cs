/*
 * Shows the player's credit count in the attached UIText: 0 at start, then the value from each
 * Score credit-change event.
 */
using UnityEngine;

public class HUD_Credits : MonoBehaviour {

	private UIText m_UIText;

	private void Awake() {
		m_UIText = GetComponent<UIText>();
	}

	void Start() {
		Score.Instance.OnCreditsChange += CreditsChangeHandler;
		m_UIText.m_text = 0.ToString();
	}
	
	private void CreditsChangeHandler(Score score, int numCredits) {
		// Custom format sections are positive;negative;zero. Positive values get group separators,
		// and zero prints "0" instead of the empty text "#,#" gives.
		m_UIText.m_text = string.Format("{0:#,#;0;0}", numCredits);
	}
}
