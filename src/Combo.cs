/*
 * Tracks a combo level as an index into m_ComboRatio and exposes the score multiplier at that
 * index. The instance persists across scenes and is created from the "Combo" resource on first
 * access. A good hit advances the index up to the last slot, a bad one resets it to zero, and
 * ComboChange fires only when a good hit changes the multiplier.
 */
using UnityEngine;

public class Combo : MonoBehaviour {
	private int m_ratioIndex;
	public int[] m_ComboRatio;
	
	public delegate void ComboChangeDelegate(int level);
	public event ComboChangeDelegate ComboChange;
	
	static private Weak<Combo> s_instance;
	
	static public Combo Instance {
		get {
			if (!s_instance)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("Combo"));
				s_instance = go.GetComponent<Combo>();
			}
			return s_instance;
		}
	}
	
	private void Awake() {
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		
		Reset();
	}
	
	public void Reset() {
		m_ratioIndex = 0;
	}
	
	public void Set(bool f_good) {
		int previousLevel = Ratio;
		if (f_good) {
			// Example with ratios {1,2,2,4}: index 0 to 1 changes 1 to 2 and fires; 1 to 2 keeps 2
			// and stays silent; at index 3 the index stays put.
			m_ratioIndex = Mathf.Min(m_ratioIndex + 1, m_ComboRatio.Length - 1);
			
			int newLevel = Ratio;
			if (newLevel != previousLevel && ComboChange != null) {
				ComboChange(newLevel);
			}
		} else {
			// A reset raises no ComboChange event.
			m_ratioIndex = 0;
		}
	}
	
	public int Ratio {
		get {
			return m_ComboRatio[m_ratioIndex];
		}
	}
}
