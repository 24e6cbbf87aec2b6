/*
 * Runs the game-over screen: score, earned coins counted up to their final value, a score
 * judgement, three mission lines, and buttons for tabs, leaderboard, barracks, replay and quit.
 * on_enable fills the texts from Score, the account and Grades. Update animates the coin count,
 * turns released buttons into a target state and calls stm, a state machine that slides tab panels
 * in and out and then restarts the level or returns to the menu. The tab animations report
 * Deployed and Reduced through callbacks that move the machine to the matching open or closed
 * state.
 */
using System;
using UnityEngine;

[Serializable]
public class ScoreJudgement
{
	/// <summary>
	/// Compared against Score points. JudgementStrings needs at least one entry, and one is picked
	/// at random.
	/// </summary>
	public int MinimalScore;
	public string[] JudgementStrings;
}

public class MenuGameover : MonoBehaviour
{

	public ScoreJudgement[] judgements;
	private bool f_first_display = true;

	/// <summary>
	/// Progress from 0 to 1 of the coin count-up. It is reset only in Start, so re-enabling the
	/// page shows the current progress.
	/// </summary>
	private float m_coins_ratio = 0;
	private int m_game_coins = 0;
	private int m_final_coins = 0;

	private enum State
	{
		init,
		notab,
		tabmission,
		tabscores,
		tabach,
		mission_opening,
		mission_closing,
		scores_opening,
		scores_closing,
		ach_opening,
		ach_closing,
		die_to_game,
		die_to_home
	}
	;

	private State m_state = State.init;
	// menu state machine state
	private State m_target = State.notab;
	/// <summary>
	/// Set by stm(State) and consumed by the next stm() call, which then runs that state's entry
	/// action once.
	/// </summary>
	private bool m_f_enter = false;

	private UIAnimation m_tabscores;
	private UIAnimation m_tabmission;
	private UIAnimation m_tabach;


	void Start ()
	{
		UI.check_loaded ("Barracks Menu");
		UI.check_loaded ("Shop Menu EcransLarges");

		m_coins_ratio = 0;
		m_game_coins = 0;
		m_final_coins = 0;
		UI.GoPage ("EcranGradeDebutPartie");

        SocialCandy.Instance.advert_periodic_update(7);
        if (SocialCandy.Instance.advert_is_now)
            SocialCandy.Instance.advert_cache_full("gameover");
	}

	void on_disable ()
	{
		Game.Instance.m_account.CoinsChanged -= HandleGameInstancem_accountCoinsChanged;
	}

	void on_enable ()
	{
		m_game_coins = Score.Instance.NumCredits;
		// The marker doubles the coins shown, so 150 earned counts up from 150 to 300.
		m_final_coins = Game.Instance.m_account.test_marker ("idGetCoins00") ? 2 * m_game_coins : m_game_coins;

		int nb_coins = (int)Mathf.Lerp (m_game_coins, m_final_coins, m_coins_ratio);
		// In "#,#;0;0", zero prints "0", because "#,#" alone prints nothing for zero.
		UI.Item<UIText> ("Coins Text").m_text = string.Format ("+ {0:#,#;0;0}", nb_coins);
		UI.Item<UIText> ("Score Text").m_text = string.Format ("{0:#,#;0;0}", Score.Instance.NumPoints);
		UI.Item<UIText> ("Coins Total").m_text = string.Format ("{0:#,#;0;0}", Game.Instance.m_account.Coins);

		Game.Instance.m_account.CoinsChanged += HandleGameInstancem_accountCoinsChanged;

		PPY.SetScore (Score.Instance.NumPoints);
		
		string judgement = "YOU ARE FIRED !";

		// Each matching judgement overwrites the previous one, so the last match in array order
		// wins. With thresholds 0, 1000 and 5000 in that order, 2000 points picks from the 1000
		// entry; with no match the default text stays.
		foreach (ScoreJudgement sj in judgements)
		{
			if (Score.Instance.NumPoints >= sj.MinimalScore)
			{
				judgement = sj.JudgementStrings[UnityEngine.Random.Range(0, sj.JudgementStrings.Length)];
			}
		}
		UI.Item<UIText>("Score Judgement").m_text = judgement;


		Grades grds = Game.Instance == null ? null : Game.Instance.GetComponent<Grades> ();
		// With no Game instance or no Grades component, the mission lines are left untouched.
		if (grds) {
			for (int i = 0; i < 3; i++) {
				Mission mission = grds.Missions [i];
				Mission mission_completed = grds.Completions [i];
				// A current mission is shown before a completed one in the same slot. An empty
				// slot gets blank texts and no star badge.
				if (mission != null) {
					mission_filler (i + 1, mission.stars, mission.description, mission.icon, false);
				} else if (mission_completed != null) {
					mission_filler (i + 1, mission_completed.stars, mission_completed.description, mission_completed.icon, true);
				} else {
					mission_filler (i + 1, 0, string.Empty, null, false);
				}
			}
		}
	}


    void on_display() {
        // The full advert plays at most once per component, on the first display at which an
        // advert is due.
        if ( f_first_display && SocialCandy.Instance.advert_is_now ) {
            f_first_display = false;
            SocialCandy.Instance.advert_full( "gameover", null );
        }
    }

	void OnDestroy ()
	{
		Game.Instance.m_account.CoinsChanged -= HandleGameInstancem_accountCoinsChanged;
	}

	void HandleGameInstancem_accountCoinsChanged (uint obj)
	{
		// Unity's == reports a destroyed component as null, so the handler does nothing after
		// destruction.
		if (this == null) {
			return;
		}
		UI.Item<UIText>("Coins Total").m_text = string.Format ("{0:#,#;0;0}", Game.Instance.m_account.Coins);
	}



	void mission_filler (int id_ligne, int num_stars, string description, Texture icone, bool f_completed)
	{


		// A line number of 1 gives "LigneMission01".
		string ligne = string.Format ("LigneMission{0:00}", id_ligne);
		GameObject line = UI.SubItem<UIBaseItem> (this, ligne).gameObject;
		UIText mdesc0 = UI.SubItem<UIText> (line, "description0");
		UIText mdesc1 = UI.SubItem<UIText> (line, "description1");
		// description must be non-null. It is trimmed, then split on '&'; the first part goes to
		// description0 and the second to description1.
		string[] descs = description.Trim ().Split (new char[]{ '&' });
		if (descs != null && descs.Length > 0 && !string.IsNullOrEmpty (descs [0])) {
			mdesc0.m_text = descs [0];
		} else {
			mdesc0.m_text = string.Empty;
		}
		// The second text is shown only when the second part is non-empty.
		if (descs != null && descs.Length > 1 && !string.IsNullOrEmpty (descs [1])) {
			mdesc1.m_text = descs [1];
		} else {
			mdesc1.m_text = string.Empty;
		}
		
		// A null icon leaves the previous image in place.
		if (icone != null) {
			UI.SubItem<UIImage> (line, "Medaillon").Image = icone;
		}
		
		// Exactly one badge is on for 1 to 3 stars; any other count hides all three.
		UI.SubItem<UIBaseItem> (line, "1Etoile").enabled   = ( num_stars == 1 );
		UI.SubItem<UIBaseItem> (line, "2Etoiles").enabled  = ( num_stars == 2 );
		UI.SubItem<UIBaseItem> (line, "3Etoiles").enabled  = ( num_stars == 3 );
		UI.SubItem<UIBaseItem> (line, "mark").enabled = f_completed;
	}


	void Update ()
	{
		UIRootItem miroot = gameObject.GetComponent<UIRootItem> ();


		if (!miroot.enabled) {
			return;
		}

		if (m_coins_ratio < 1)
		{
			// The ratio rises by 0.5 per second of UI time, so the count-up takes two seconds;
			// after one second, 150 to 300 shows 225.
			m_coins_ratio += UI.DeltaTime * 0.5f;
			if (m_coins_ratio > 1)
			{
				m_coins_ratio = 1;
			}
			int nb_coins = (int)Mathf.Lerp (m_game_coins, m_final_coins, m_coins_ratio);
			UI.Item<UIText> ("Coins Text").m_text = string.Format("+ {0:#,#;0;0}", nb_coins);
		}

		foreach( UIBaseItem elem in miroot.m_released ) {
			Debug.Log(
				"clik on -" + elem.name + "-"
				);
			switch( elem.name ) {
			case "MissionsButton03":
				// Tab buttons toggle: pressing the open tab's button targets notab, and any other
				// tab's button targets that tab.
				if (m_target == State.tabmission)
				{
					m_target = State.notab;
				}
				else
				{
					m_target = State.tabmission;
				}
				break;
			case "ScoreButton03":
				// The leaderboard opens through PPY and leaves the tab state unchanged.
				if (SocialCandy.Instance.IsConnected) {
					PPY.ShowSocial(PPY.UI_LEADERBOARD);
				}
                else {
					PPY.ShowSocial(PPY.UI_OFFLINE_LEADERBOARD);
				}
				break;
			case "BarracksButtonBig03":
				UI.GoPage( "Barracks Menu", this );
				// The return skips the remaining released items and the stm call for this frame.
				return;
			case "QuitButton03":
                SocialCandy.Instance.advert_cache_full("gameover->menu");
                m_target = State.die_to_home;
				break;
			case "AchievementsButton03":
				if (m_target == State.tabach)
				{
					m_target = State.notab;
				}
				else
				{
					m_target = State.tabach;
				}
				break;
			case "PlayButton03":
				// back to gameplay
				m_target = State.die_to_game;
				break;
			}
		}

		// state machine follow up
		stm ();
	}

	void stm (State newstate)
	{
		// Only records the new state and flags its entry; the entry action runs on the next stm()
		// call, normally in the next frame's Update.
		m_state  = newstate;
		m_f_enter = true;
	}

	void stm ()
	{
		// The flag is read and cleared first, so each entry action runs once even while the state
		// stays the same.
		bool f_enter = m_f_enter;
		m_f_enter = false;

		switch (m_state) {
		case State.init:
			m_tabscores = UI.SubItem<UIAnimation> (this, "Scores Menu");
			m_tabmission = UI.SubItem<UIAnimation> (this, "Missions Menu03");
			m_tabach = UI.SubItem<UIAnimation> (this, "Achievements Menu");
			// These handlers land the machine on a stable open or closed state when each slide
			// animation ends.
			m_tabmission.Deployed += () => {
				stm(State.tabmission);
			};
			m_tabmission.Reduced += () => {
				stm(State.notab);
			};
			m_tabscores.Deployed += () => {
				stm(State.tabscores);
			};
			m_tabscores.Reduced += () => {
				stm(State.notab);
			};
			
			
			m_tabach.Deployed += () => {
				stm(State.tabach);
			};
			m_tabach.Reduced += () => {
				stm(State.notab);
			};



            SocialCandy.Instance.recommend();

			// init is left at once, so the lookups and subscriptions above run only once.
			stm(State.notab);
			break;
		case State.die_to_game:
			Cache.ForgetAll ();
			Score.Instance.Reset ();
			Game.Instance.load (Application.loadedLevelName);
			break;
		case State.die_to_home:
			// The teardown runs once, and the menu scene loads only in the advert's callback.
			if ( f_enter) {
				Cache.ForgetAll ();
				Score.Instance.Reset ();
				SocialCandy.Instance.advert_full("gameover->menu", () => Application.LoadLevel("Menu_en"));
			}
			break;


		case State.notab:
			// Steps toward the target. For example, with the missions tab open and Quit pressed,
			// tabmission sees a different target and mission_closing retracts the panel; Reduced
			// then sets notab, and notab enters die_to_home.
			switch (m_target) {
			case State.tabmission:
				stm (State.mission_opening);
				break;
			case State.tabscores:
				stm (State.scores_opening);
				break;
			case State.tabach:
				stm (State.ach_opening);
				break;
			case State.die_to_game:
				stm (State.die_to_game);
				break;
			case State.die_to_home:
				stm (State.die_to_home);
				break;
			}
			break;


		case State.tabmission:
			// Any other target, including quitting, closes this panel first.
			if (m_target != m_state) {
				stm (State.mission_closing);
			}
			break;

		case State.tabscores:
			if (m_target != m_state) {
				stm (State.scores_closing);
			}
			break;

		case State.tabach:
			if (m_target != m_state) {
				stm (State.ach_closing);
			}
			break;

		case State.scores_opening:
			// Entry actions only start a slide; the Deployed or Reduced callback is what leaves
			// the state.
			if ( f_enter) {
				m_tabscores.deploy( true );
			}
			break;
		case State.scores_closing:
			if ( f_enter) {
				m_tabscores.deploy( false );
			}
			break;


		case State.mission_opening:
			if ( f_enter) {
				m_tabmission.deploy( true );
			}
			break;
		case State.mission_closing:
			if ( f_enter) {
				m_tabmission.deploy( false );
			}
			break;


		case State.ach_opening:
			if ( f_enter) {
				m_tabach.deploy( true );
			}
			break;
		case State.ach_closing:
			if ( f_enter) {
				m_tabach.deploy( false );
			}
			break;
		}

	}
}
