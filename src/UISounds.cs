/*
 * Keeps one UI sound player across scene loads and plays a clip, selected by Snd, as a one-shot on
 * the object's audio source.
 */
using UnityEngine;

public class UISounds : MonoBehaviour {
	private static Weak<UISounds> s_instance;
	public AudioClip m_clic;
	public AudioClip m_open;
	public AudioClip m_close;
	public AudioClip m_money;
	public AudioClip m_fail;
	public AudioClip m_success;
	/// <summary>
	/// Indexed by the Snd values, so its length must cover every enum member.
	/// </summary>
	AudioClip[] m_snd = new AudioClip[6];

    public enum Snd { clic=0, open=1, close=2, money=3, fail=4, success=5 }

	public static UISounds Instance { get { return s_instance; } }

	public void play(Snd snd) {audio.PlayOneShot(m_snd[(int)snd]);}

	void Awake() {
		// The first instance survives scene loads, and later copies destroy their own object.
		if(Instance == null) {s_instance = this; DontDestroyOnLoad(gameObject);}
		else {Destroy(gameObject);}
		// The clips are copied into the table even on a copy being destroyed, since Destroy only
		// takes effect at the end of the frame.
		m_snd[(int)Snd.clic] = m_clic;
		m_snd[(int)Snd.open] = m_open;
		m_snd[(int)Snd.close] = m_close;
		m_snd[(int)Snd.money] = m_money;
		m_snd[(int)Snd.fail] = m_fail;
		m_snd[(int)Snd.success] = m_success;
	}
}
