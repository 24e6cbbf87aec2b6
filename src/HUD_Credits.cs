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
		// With the "#,#" format, 0 gives an empty string, which is why Start writes "0" itself.
		m_UIText.m_text = string.Format("{0:#,#}", numCredits);
	}
}
