/*
 * Runs the in-game pause menu. Start sets which toggle buttons show from the player's account
 * settings, and on_enable fills in the score and three mission rows from the Grades component.
 * Update handles each button released this frame: it navigates, restarts or quits, or flips the
 * cannon side, music or sound, saving the choice on the account and marking it dirty. The two
 * mission_filler overloads split the work: the parameterless one decides what each row shows, and
 * the other writes one row.
 */
using System;
using UnityEngine;

public class MenuPause : MonoBehaviour {
    void Start() {
        UI.Item("PauseTextEn").enabled = true;
        UI.Item("ScoreDisplay").enabled = true;
        UI.Item("PanneauDroite02").enabled = true;
        UI.Item("BarracksButton02").enabled = true;
        UI.Item("MissionsButton02").enabled = true;
        UI.Item("ResumeButton02").enabled = true;
        UI.Item("RestartButton02").enabled = true;
        UI.Item("QuitButton02").enabled = true;
        // Each setting has an on and an off button, and exactly one of each pair is shown. With no
        // account, all six keep whatever state they already had.
        if(Game.Instance.m_account != null) {
            UI.Item("CanonPointeGauche02").enabled = !Game.Instance.m_account.m_leftside;
            UI.Item("MusicButton02").enabled = !Game.Instance.m_account.m_mute_zik;
            UI.Item("SfxButton02").enabled = !Game.Instance.m_account.m_mute_sfx;
            UI.Item("CanonPointeDroite02").enabled = Game.Instance.m_account.m_leftside;
            UI.Item("MusicButtonOFF02").enabled = Game.Instance.m_account.m_mute_zik;
            UI.Item("SfxButtonOFF02").enabled = Game.Instance.m_account.m_mute_sfx;
        }
        UIAnimation anim = UI.Item<UIAnimation>("PanneauDroite02");
        // Deploying to the opposite of m_DeployIsAim toggles the right-hand panel. The mission
        // list always starts collapsed.
        anim.deploy(!anim.m_DeployIsAim);
        UI.Item<UIAnimation>("Missions Pause").deploy(false);
    }
    
    void on_enable() {
        if(Score.Instance != null) {
            // The format's zero section makes a score of 0 show "0" rather than an empty string,
            // and 12345 shows as "12,345".
            UI.Item<UIText>("ScoreNumber").m_text = string.Format("{0:#,#;0;0}", Score.Instance.NumPoints);
        }
        mission_filler();
    }

    /// <summary>
    /// Writes one mission row, LigneMission01 to LigneMission03 for id_ligne 1 to 3. The
    /// description is split on '&amp;' into two text lines, so "Kill 10&amp;aliens" gives "Kill 10"
    /// and "aliens". Any text after a second '&amp;' is dropped.
    /// </summary>
    void mission_filler(int id_ligne,int num_stars,string description,Texture icone,bool f_completed) {
        string ligne_name = string.Format("LigneMission{0:00}",id_ligne);
        GameObject ligne = UI.SubItem<UIBaseItem>(this,ligne_name).gameObject;
        UIText desc0 = UI.SubItem<UIText>(ligne,"description0");
        UIText desc1 = UI.SubItem<UIText>(ligne,"description1");
        // Only the whole string is trimmed, not each part. Split always returns at least one
        // element.
        string[] parts = description.Trim().Split('&');
        if(parts != null && parts.Length > 0 && !string.IsNullOrEmpty(parts[0])) {
            desc0.m_text = parts[0];
        } else {
            desc0.m_text = string.Empty;
        }
        // The second line is cleared when the second part is empty.
        if(parts != null && parts.Length > 1 && !string.IsNullOrEmpty(parts[1])) {
            desc1.m_text = parts[1];
        } else {
            desc1.m_text = string.Empty;
        }
        // A null icon leaves the row's previous medallion image in place.
        if(icone != null) {
            UI.SubItem<UIImage>(ligne,"Medaillon").Image = icone;
        }
        // Exactly one star group shows for 1 to 3 stars. A count of 0, or any other value, hides
        // all three.
        UI.SubItem<UIBaseItem>(ligne,"1Etoile").enabled = (num_stars == 1);
        UI.SubItem<UIBaseItem>(ligne,"2Etoiles").enabled = (num_stars == 2);
        UI.SubItem<UIBaseItem>(ligne,"3Etoiles").enabled = (num_stars == 3);
        UI.SubItem<UIBaseItem>(ligne,"mark").enabled = f_completed;
    }
        
    void mission_filler() {
        // If there is no Game instance or no Grades component, the rows are not touched at all.
        Grades grades = (Game.Instance == null) ? null : Game.Instance.GetComponent<Grades>();
        if(grades) {
            // Reads index 0 to 2 of both Missions and Completions, so each list needs at least
            // three entries. An active mission takes priority and shows without the check mark. A
            // completed one shows with it, and an empty slot clears the row.
            for(int ligne = 0 ; ligne < 3 ; ++ligne) {
                Mission mission = grades.Missions[ligne];
                Mission completion = grades.Completions[ligne];
                
                if(mission != null) {
                    mission_filler(ligne + 1,mission.stars,mission.description,mission.icon,false);
                } else if(completion != null) {
                    mission_filler(ligne + 1,completion.stars,completion.description,completion.icon,true);
                } else {
                    mission_filler(ligne + 1,0,string.Empty,null,false);
                }
            }
        }
    }    

    void on_display() {
        SocialCandy.Instance.advert_cache_full("pause->menu");
    }
    
    void Update() {
        
        UIRootItem lRootItem = this.gameObject.GetComponent<UIRootItem>();
        // Cases that leave the page return at once, so any other items released in the same frame
        // are ignored. Toggle cases break and go on to the next item.
        foreach(UIBaseItem lItem in lRootItem.m_released) {
            Debug.Log("clik on -" + lItem.name + "-");
            switch(lItem.name) {
            case "BarracksButton02" :
                // Both pages are checked as loaded before going to the barracks page.
                UI.check_loaded("Barracks Menu");
                UI.check_loaded("Shop Menu EcransLarges");
                UI.GoPage("Barracks Menu",this);
                return;
            case "MissionsButton02" :
                UIAnimation anim = UI.Item<UIAnimation>("Missions Pause");
                anim.deploy(!anim.m_DeployIsAim);
                break;
            case "ResumeButton02" :
                UI.GoBack(this);
                return;
            case "RestartButton02" :
                Cache.ForgetAll();
                Score.Instance.Reset();
                // Reloads the current scene after clearing the cache and resetting the score.
                Application.LoadLevel(Application.loadedLevelName);
                return;
            case "QuitButton02" :
                Cache.ForgetAll();
                // The menu scene loads only from the advert callback.
                SocialCandy.Instance.advert_full("pause->menu",() => {
                    Application.LoadLevel("Menu_en");
                });
                return;
            case "CanonPointeGauche02" :
                UI.Item("CanonPointeGauche02").enabled = false;
                UI.Item("CanonPointeDroite02").enabled = true;
                // Choosing the left cannon shows the right-side button. The HUD page then
                // reapplies the side at once.
                Game.Instance.m_account.m_leftside = true;
                Game.Instance.m_account_dirty = true;
                UI.Page("HUD ingame").GetComponent<HUD>().ApplySide();
                break;
            case "CanonPointeDroite02" :
                UI.Item("CanonPointeDroite02").enabled = false;
                UI.Item("CanonPointeGauche02").enabled = true;
                Game.Instance.m_account.m_leftside = false;
                Game.Instance.m_account_dirty = true;
                UI.Page("HUD ingame").GetComponent<HUD>().ApplySide();
                break;
            case "MusicButton02" :
                UI.Item("MusicButton02").enabled = false;
                UI.Item("MusicButtonOFF02").enabled = true;
                Game.Instance.zik_allow(false);
                Game.Instance.m_account.m_mute_zik = true;
                Game.Instance.m_account_dirty = true;
                break;
            case "MusicButtonOFF02" :
                UI.Item("MusicButton02").enabled = true;
                UI.Item("MusicButtonOFF02").enabled = false;
                Game.Instance.zik_allow(true);
                // Turning music back on both allows music and starts it again, while turning it
                // off only disallows it.
                Game.Instance.zik(true);
                Game.Instance.m_account.m_mute_zik = false;
                Game.Instance.m_account_dirty = true;
                break;
            case "SfxButton02" :
                UI.Item("SfxButton02").enabled = false;
                UI.Item("SfxButtonOFF02").enabled = true;
                // The sound setting works through the global AudioListener volume, so it acts on
                // all audio that goes through the listener.
                AudioListener.volume = 0.0f;
                Game.Instance.m_account.m_mute_sfx = true;
                Game.Instance.m_account_dirty = true;
                break;
            case "SfxButtonOFF02" :
                UI.Item("SfxButtonOFF02").enabled = false;
                UI.Item("SfxButton02").enabled = true;
                AudioListener.volume = 1.0f;
                Game.Instance.m_account.m_mute_sfx = false;
                Game.Instance.m_account_dirty = true;
                break;    
                default :
                	break;            	
            }
        }
    }
}
