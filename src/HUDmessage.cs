/*
 * Shows achievement titles one at a time in a sliding message. The Achieved event only queues
 * cleaned titles. A chain of coroutines, started once in Start, cycles wait → show → display →
 * hide → wait. Each state ends by starting the next one, so at most one runs at any time.
 * OnDestroy stops the chain and unsubscribes.
 */
using System.Collections;
using UnityEngine;

public class HUDmessage : MonoBehaviour {
	private Queue queue = new Queue();
	private UIAnimation anim;
	private UIText line;
	/// <summary>
	/// Seconds a message stays fully shown, counted after the slide-in ends.
	/// </summary>
	public float m_displayTime = 1.0f;

	public enum State {wait, show, display, hide}
	private State state;

	void Start() {
		var grades = Game.Instance.GetComponent<Grades>();
		Achievements.Achieved += new Achievements.AchievedHandler(HandleAchievementsAchieved);
		anim = GetComponent<UIAnimation>();
		line = UI.SubItem<UIText>(gameObject, "message_line");
		next(State.wait);
	}
	void OnDestroy() {
		StopAllCoroutines();
		var grades = Game.Instance.GetComponent<Grades>();
		Achievements.Achieved -= new Achievements.AchievedHandler(HandleAchievementsAchieved);
	}

	void HandleAchievementsAchieved (AchievementInfo info)
	{
		// Both CR and LF are removed so a multi-line title shows on the single message_line.
		string ach = info.title.Replace("\r", string.Empty);
		ach = ach.Replace("\n", string.Empty);
		queue.Enqueue(ach);
	}

	/// <summary>
	/// Stores the state first, because the no-argument overload picks its coroutine from the stored
	/// state.
	/// </summary>
	void next(State s) {
		state = s;
		next();
	}
	void next() {
		switch(state) {
		case State.wait: StartCoroutine(state_wait()); break;
		case State.show: StartCoroutine(state_show()); break;
		case State.display: StartCoroutine(state_display()); break;
		case State.hide: StartCoroutine(state_hide()); break;
		}
	}

	IEnumerator state_wait() {
		// Polls the queue once per frame. A title that arrives during another state waits here
		// until the cycle comes back.
		while(queue.Count < 1) {
			yield return null;
		}
		line.m_text = (string)queue.Dequeue();
		anim.deploy(true);
		next(State.show);
	}
	IEnumerator state_show() {
		// IsMoving stays true while the deploy animation runs, so display starts only after the
		// slide-in ends.
		while(anim.IsMoving) {
			yield return null;
		}
		next(State.display);
	}
	IEnumerator state_display() {
		UISounds.Instance.play(UISounds.Snd.success);
		yield return new WaitForSeconds(m_displayTime);
		anim.deploy(false);
		next(State.hide);
	}
	IEnumerator state_hide() {
		// Waits for the slide-out to finish so the next title never appears mid-animation.
		while(anim.IsMoving) {
			yield return null;
		}
		next(State.wait);
	}
}
