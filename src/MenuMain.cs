/*
 * Runs the main menu: it restores the saved side, music and sound toggles and the locked or
 * unlocked alien play option. Each frame it turns released buttons into a requested Target and
 * lets state_machine animate a side panel and its mission and achievement sub-panels toward that
 * target. Update only writes target and applies settings directly. state_machine compares target
 * with the current State, moves at most one state per call and runs entry actions on the first
 * call in a new state. Play targets act only from tab_off, so an open panel closes before a level
 * loads. on_display refreshes the alien lock, three mission rows and a new-version prompt.
 */
using UnityEngine;

public class MenuMain : MonoBehaviour
{
    /// <summary>
    /// Current menu state; it starts at tab_off, the enum's first value.
    /// </summary>
    private State state;
    /// <summary>
    /// State seen on the previous state_machine call, used to detect the first call in a new state.
    /// </summary>
    private State old_state;
	
	UIAnimation an_panneau;
	UIAnimation an_tab;
	UIAnimation an_Achievement;
	UIAnimation an_Missions;
	UIBaseItem achievement;
	UIBaseItem missions;
	
	/// <summary>
	/// Requested destination, written by button handling in Update and read by state_machine; notab
	/// means the panel should be closed.
	/// </summary>
	internal Target target = Target.notab;
	

	void Start() 
	{
	    UI.GoPage("Home Menu");
	    UI.Item("OpenPanneauButton").enabled = true;
	    UI.Item("PanneauDroite").enabled = true;
	    UI.Item("BarracksButton").enabled = true;
	    UI.Item("PapayaButton").enabled = true;
	    UI.Item("MissionsButton").enabled = true;
	    UI.Item("AchievementsButton").enabled = true;
	    UI.Item("QuitGameButton").enabled = true;
		// Each on/off pair is set from the same saved account flag with opposite values, so
		// exactly one item of every pair is enabled.
		UI.Item("CanonPointeGauche01").enabled = !Game.Instance.m_account.m_leftside;
		UI.Item("MusicButton01").enabled = !Game.Instance.m_account.m_mute_zik;
        UI.Item("SfxButton01").enabled = !Game.Instance.m_account.m_mute_sfx;
		UI.Item("CanonPointeDroite01").enabled = Game.Instance.m_account.m_leftside;
		UI.Item("MusicButtonOFF01").enabled = Game.Instance.m_account.m_mute_zik;
		UI.Item("SfxButtonOFF01").enabled = Game.Instance.m_account.m_mute_sfx;
		
		achievement = UI.Item("Achievements Menu");
		missions = UI.Item("Missions Menu");
		
		// Sub-panels start hidden; tab_on and the closing states hide them again later.
		achievement.enabled = false;
		missions.enabled = false;

		// Owning the idCusto05 marker unlocks the alien side: the padlock hides and both alien
		// play items become usable.
		bool got_alien = Game.Instance.m_account.test_marker("idCusto05");
		UI.Item("CadenasAlien").enabled = !got_alien;
		UI.Item("PlayAlien").m_clickable = got_alien;
		UI.Item("PlayAlienButton").enabled = got_alien;
		UI.Item("BuyPanel").enabled = false;
		
		// Applies the saved sound setting globally: muted sound sets the listener volume to 0,
		// otherwise 1.
		AudioListener.volume = Game.Instance.m_account.m_mute_sfx ? 0.0f : 1.0f;
		Game.Instance.zik_allow(!Game.Instance.m_account.m_mute_zik);
		Game.Instance.zik(false);
		
		an_panneau = UI.Item<UIAnimation>("PanneauDroite");
		an_tab = UI.Item<UIAnimation>("OpenPanneauButton");
		an_Achievement = UI.Item<UIAnimation>("Achievements Menu");
		an_Missions = UI.Item<UIAnimation>("Missions Menu");

	}

	void on_display()
	{
		// Returns early when the game singleton or its account is absent, leaving the rows
		// untouched.
		if (Game.Instance == null || Game.Instance.m_account == null)
		{
			return;
		}
		bool got_alien = Game.Instance.m_account.test_marker("idCusto05");
		UI.Item("CadenasAlien").enabled = !got_alien;
		UI.Item("PlayAlien").m_clickable = got_alien;
		UI.Item("PlayAlienButton").enabled = got_alien;
		UI.Item("BuyPanel").enabled = false;
		
		Grades grades = Game.Instance == null ? null : Game.Instance.GetComponent<Grades>();
		// A Unity object converts to false when null, so this branch also covers a missing Grades
		// component.
		if (grades)
		{
			// For each of three rows, a mission in slot id_col wins, otherwise a completion in
			// that slot is shown with the completed mark, otherwise the row is cleared; rows are
			// numbered from 1.
			for (int id_col = 0; id_col < 3; id_col++)
			{
				Mission badge = grades.Missions[id_col];
				Mission medaillon = grades.Completions[id_col];
				if (badge != null)
				{
					mission_filler(id_col + 1, badge.stars, badge.description, badge.icon, false);
				}
				else if (medaillon != null)
				{
					mission_filler(id_col + 1, medaillon.stars, medaillon.description, medaillon.icon, true);
				}
				else
				{
					mission_filler(id_col + 1, 0, string.Empty, null, false);
				}
			}
		}
		else
		{
			mission_filler(1, 0, string.Empty, null, false);
			mission_filler(2, 0, string.Empty, null, false);
			mission_filler(3, 0, string.Empty, null, false);
		}

        // When a newer version is reported, the left (Yes) button calls OnApplicationQuit, opens
        // the store page and quits, while No does nothing.
        if (Game.Instance.NewVersionAvailable)
        {
            UIDialog.Instance.ShowMessage(string.Format("Version {0} is available.&Do you want to upgrade now ?", Game.Instance.NewVersionDisplay), "Yes", "No", delegate(UIDialog.RetButton obj) 
            {
                if (obj == UIDialog.RetButton.Left) 
                {
                    Game.Instance.OnApplicationQuit();
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.landarixstudio.avad");
                    Application.Quit();
                }
            });
        }
	}
	
	void mission_filler(int id_ligne, int num_stars, string description, Texture icone, bool f_completed)
	{
		// Builds the row name with two digits: id_ligne 2 gives LigneMission02.
		string nom_ligne = string.Format("LigneMission{0:00}", id_ligne);
		GameObject ligne = UI.Item(nom_ligne).gameObject;
		UIText desc1 = UI.SubItem<UIText>(ligne, "description0");
		UIText desc2 = UI.SubItem<UIText>(ligne, "description1");
		// The trimmed description is split on '&' into two lines: "Kill 10&aliens" gives "Kill 10"
		// and "aliens"; with no '&' the second line is cleared.
		string[] desc = description.Trim().Split('&');
		if (desc != null && desc.Length > 0 && !string.IsNullOrEmpty(desc[0]))
		{
			desc1.m_text = desc[0];
		}
		else
		{
			desc1.m_text = string.Empty;
		}
		if (desc != null && desc.Length > 1 && !string.IsNullOrEmpty(desc[1]))
		{
			desc2.m_text = desc[1];
		}
		else
		{
			desc2.m_text = string.Empty;
		}
		// Without an icon the row keeps its previous image.
		if (icone != null)
		{
			UIImage image = UI.SubItem<UIImage>(ligne, "Medaillon");
			image.Image = icone;
		}
		// Exactly one star item shows for 1 to 3 stars; any other count hides all three.
		UI.SubItem<UIBaseItem>(ligne, "1Etoile").enabled = (num_stars == 1);
		UI.SubItem<UIBaseItem>(ligne, "2Etoiles").enabled = (num_stars == 2);
		UI.SubItem<UIBaseItem>(ligne, "3Etoiles").enabled = (num_stars == 3);
		UI.SubItem<UIBaseItem>(ligne, "mark").enabled = f_completed;
	}
	
    /// <summary>
    /// Each released item only changes target or a setting, and state_machine then acts on the
    /// result, so when several items are released in one frame the last one sets the target.
    /// </summary>
    void Update()
    {
        UIRootItem ri = gameObject.GetComponent<UIRootItem>();
        foreach (var b in ri.m_released)
        {
            Debug.Log("clik on -" + b.name + "-");
            switch (b.name)
            {
                case "PlayHuman":
                    // The play item acts only when the panel is fully closed; pressed in any other
                    // state it asks for the panel to close instead.
                    target = state == State.tab_off ? Target.play_human : Target.notab;
                    break;
                case "PlayHumanButton":
                    target = Target.play_human;
                    break;
                case "PlayAlien":
                    target = state == State.tab_off ? Target.play_alien : Target.notab;
                    break;
                case "PlayAlienButton":
                    target = Target.play_alien;
                    break;
                case "BarracksButton":
                    target = Target.barracks;
                    break;
                case "CreditsButton":
                    // Returning here skips state_machine and any remaining releases for this
                    // frame.
                    UI.GoPage("Credits Menu", this);
                    return;

                case "PapayaLinkButton":
                    // Any exception from the social call is swallowed so the menu keeps running.
                    try
                    {
                        PPY.ShowSocial(PPY.UI_HOME);
                    }
                    catch
                    {
                    }
                    break;

                case "PapayaButton":
                    target = Target.play_tuto;
                    break;

                case "AchievementsButton":
                    // A second press while achievements are the target goes back to the bare
                    // panel; the missions button works the same way.
                    if (target != Target.achievement)
                    {
                        target = Target.achievement;
                    }
                    else
                    {
                        target = Target.tab;
                    }
                    break;

                case "OpenPanneauButton":
                    // Any target other than notab, including an open sub-panel, closes everything.
                    if (target == Target.notab)
                    {
                        target = Target.tab;
                    }
                    else
                    {
                        target = Target.notab;
                    }
                    break;
                case "MissionsButton":
                    if (target != Target.mission)
                    {
                        target = Target.mission;
                    }
                    else
                    {
                        target = Target.tab;
                    }
                    break;
                case "QuitGameButton":
                    // On confirmation the game runs OnApplicationQuit, then the full-screen
                    // advert, and quits only from the advert's completion callback.
                    UI.Dialog("QuitConfirm").Show(delegate(UIDialog.RetButton but) 
                    {
						if (but == UIDialog.RetButton.Left) 
						{
							Game.Instance.OnApplicationQuit();
							SocialCandy.Instance.advert_full("quit from main", 
						        () => 
						    {
							        Application.Quit();
						    });
						}
                    }
						);
                    break;
				// Each settings toggle swaps its visible pair, applies the change and sets
				// m_account_dirty to flag the account as changed.
				case "CanonPointeGauche01":
					UI.Item("CanonPointeGauche01").enabled = false;
					UI.Item("CanonPointeDroite01").enabled = true;
					Game.Instance.m_account.m_leftside = true;
					Game.Instance.m_account_dirty = true;
					break;
				case "CanonPointeDroite01":
					UI.Item("CanonPointeDroite01").enabled = false;
					UI.Item("CanonPointeGauche01").enabled = true;
					Game.Instance.m_account.m_leftside = false;
					Game.Instance.m_account_dirty = true;
					break;
				case "MusicButton01":
					UI.Item("MusicButton01").enabled = false;
					UI.Item("MusicButtonOFF01").enabled = true;
                    Game.Instance.zik_allow(false);
					Game.Instance.m_account.m_mute_zik = true;
					Game.Instance.m_account_dirty = true;
					break;
				case "MusicButtonOFF01":
					UI.Item("MusicButton01").enabled = true;
					UI.Item("MusicButtonOFF01").enabled = false;
                    Game.Instance.zik_allow(true);
                    Game.Instance.zik(false);
					Game.Instance.m_account.m_mute_zik = false;
					Game.Instance.m_account_dirty = true;
					break;
				case "SfxButton01":
					UI.Item("SfxButton01").enabled = false;
					UI.Item("SfxButtonOFF01").enabled = true;
					AudioListener.volume = 0.0f;
					Game.Instance.m_account.m_mute_sfx = true;
					Game.Instance.m_account_dirty = true;
					break;
				case "SfxButtonOFF01":
					UI.Item("SfxButtonOFF01").enabled = false;
					UI.Item("SfxButton01").enabled = true;
					AudioListener.volume = 1.0f;
					Game.Instance.m_account.m_mute_sfx = false;
					Game.Instance.m_account_dirty = true;
					break;
				case "CadenasAlien":
					target = Target.notab;
					// The padlock shows or hides the purchase panel and asks the side panel to
					// close.
					UI.Item("BuyPanel").enabled = ! UI.Item("BuyPanel").enabled;
					break;
				case "BuyAlienButton":
                {
					string productcode = "idCusto05";
					// The purchase starts only if find_good returns a good; otherwise the press
					// does nothing.
					Catalogue.Good later = Game.Instance.find_good(productcode);
					if (later != null)
					{
                        MenuStoreL.buy(later, delegate(MenuStoreL.BuyResultCode obj)
                        {
                            switch (obj)
                            {
                                case MenuStoreL.BuyResultCode.ok:
                                    break;
                                case MenuStoreL.BuyResultCode.cancelled:
                                    UIDialog.Instance.ShowMessage("Paiement has been cancelled." + obj.ToString());
                                    break;
                                case MenuStoreL.BuyResultCode.no_cash:
                                    UIDialog.Instance.ShowMessage("You do not have enough coins !");
                                    break;
                                default:
                                    UIDialog.Instance.ShowMessage("Unexpected result:" + obj.ToString());
                                    break;
                            }
                            // Whatever the result, the lock is re-read from the account marker and
                            // the buy panel hidden, so a successful purchase unlocks the alien
                            // items here.
                            bool got_alien = Game.Instance.m_account.test_marker(productcode);
                            UI.Item("CadenasAlien").enabled = !got_alien;
                            UI.Item("PlayAlien").m_clickable = got_alien;
                            UI.Item("PlayAlienButton").enabled = got_alien;
                            UI.Item("BuyPanel").enabled = false;
                        });
					}
                    break;
                }
                default:
                    break;
            }
        }

        state_machine();
    }

    /// <summary>
    /// Order matters: state_machine treats every value after notab as a request to open the panel,
    /// while the three play targets come before it.
    /// </summary>
    internal enum Target
    {
        play_tuto, play_human, play_alien, notab, barracks, coucou,
		tab, mission, achievement
    }

    /// <summary>
    /// Each panel has a resting state plus opening and closing states that wait for its animation
    /// to stop.
    /// </summary>
    enum State
    {
        tab_off,
        tab_on,
        opening_tab,
        closing_tab,
		
		mission_opened,
		opening_mission,
		closing_mission,
		
		achievement_opened,
		opening_achievement,
		closing_achievement
    }

    /// <summary>
    /// Advances at most one state per call; a new state's entry action runs on the next call, when
    /// f_new_state is true.
    /// </summary>
    void state_machine()
    {
        bool f_new_state = state != old_state;
        old_state = state;

        switch (state)
        {
			case State.tab_off:
		        // For example, target barracks in tab_off opens the panel, while a play target
		        // loads a level directly in the switch below.
		        if (target > Target.notab)
		        {
		            state = State.opening_tab;
		        }
				switch (target)
				{
		            case Target.play_tuto:
		                Game.Instance.m_level_to_load = "Menu_en";
		                Application.LoadLevel("Tutorial_en");
		                break;
		            case Target.play_human:
						Game.Instance.load("Battlefield Alien");
		                break;
		            case Target.play_alien:
						Game.Instance.load("Battlefield Humain");
		                break;
		            case Target.barracks:
					case Target.mission:
					case Target.achievement:
		                state = State.opening_tab;
		                break;
				}
				break;
			
			case State.tab_on:
		        // Entering the bare panel hides both sub-panels, whichever one just closed.
		        if (f_new_state)
		        {
					achievement.enabled = false;
					missions.enabled = false;
		        }
                switch (target)
                {
                    case Target.tab:
                        break;
					case Target.achievement:
						state = State.opening_achievement;
						break;
					case Target.mission:
						state = State.opening_mission;
						break;
                    case Target.play_tuto:
                    case Target.play_human:
                    case Target.play_alien:
                    case Target.notab:
                        state = State.closing_tab;
                        break;
                    case Target.barracks:
                        // Resetting target before changing page means the barracks page is
                        // requested only once, not on every call.
                        target = Target.tab;
                        UI.GoPage("Barracks Menu", this);
                        break;
					case Target.coucou:
						// One second later cache_coucou sets notab, which closes the panel.
						Invoke("cache_coucou", 1);
						break;
                }
				break;
			
			case State.opening_tab:
				if (f_new_state)
				{
					an_tab.deploy(true);
					an_panneau.deploy(true);
				}
				// The close check runs after the arrival check, so a close request made while
				// opening wins; closing_tab does the same for reopen requests.
				if (!an_panneau.IsMoving)
				{
					state = State.tab_on;
				}
                if (target == Target.notab)
                {
                    state = State.closing_tab;
                }
				break;
			
			case State.closing_tab:
				if (f_new_state)
				{
					an_tab.deploy(false);
					an_panneau.deploy(false);
				}
				if (!an_panneau.IsMoving)
				{
					state = State.tab_off;
				}
		        if (target > Target.notab)
		        {
		            state = State.opening_tab;
		        }
				break;

			case State.mission_opened:
				if (target != Target.mission)
				{
					state = State.closing_mission;
				}
				break;

			case State.opening_mission:
				if (f_new_state)
				{
					// The sub-panel is enabled before its animation starts; the achievement states
					// below follow the same pattern.
					missions.enabled = true;
					an_Missions.deploy(true);
				}
				if (!an_Missions.IsMoving)
				{
					state = State.mission_opened;
				}
				if (target != Target.mission)
				{
					state = State.closing_mission;
				}
				break;

			case State.closing_mission:
				if (f_new_state)
				{
					an_Missions.deploy(false);
				}
				// The missions panel is disabled only once its animation has stopped, and control
				// then returns to tab_on.
				if (!an_Missions.IsMoving)
				{
					missions.enabled = false;
					state = State.tab_on;
				}
				if (target == Target.mission)
				{
					state = State.opening_mission;
				}
				break;

			case State.achievement_opened:
				if (target != Target.achievement)
				{
					state = State.closing_achievement;
				}
				break;

			case State.opening_achievement:
				if (f_new_state)
				{
					achievement.enabled = true;
					an_Achievement.deploy(true);
				}
				if (!an_Achievement.IsMoving)
				{
					state = State.achievement_opened;
				}
				if (target != Target.achievement)
				{
					state = State.closing_achievement;
				}
				break;

			case State.closing_achievement:
				if (f_new_state)
				{
					an_Achievement.deploy(false);
				}
				if (!an_Achievement.IsMoving)
				{
					achievement.enabled = false;
					state = State.tab_on;
				}
				if (target == Target.achievement)
				{
					state = State.opening_achievement;
				}
				break;
		}
   }

	/// <summary>
	/// Scheduled by the coucou case in tab_on.
	/// </summary>
	void cache_coucou()
	{
        target = Target.notab;
	}

}
