using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MenuDebrief : MonoBehaviour {
    public Texture m_EmptyStar;
    public Texture m_FilledStar;
    public enum LineState { completed, todo, empty, newone }


    /// <summary>
    /// Indexed 0-2 like the items "mission1".."mission3" and "newmission1".."newmission3".
    /// </summary>
    LineState[] m_line_state = new LineState[ 3 ];
    /// <summary>
    /// m_old_missions holds the mission shown in each first line, and m_new_missions holds its
    /// replacement, if any.
    /// </summary>
    Mission[] m_old_missions = new Mission[ 3 ];
    Mission[] m_new_missions = new Mission[ 3 ];
    public bool m_IsBriefing;

    Grades grades = null;


    UIImage star( int idstar ) {
        string s = string.Format( "star{0:00}", idstar );
        return UI.SubItem<UIImage>( gameObject, s );
    }

    void PulseStars( int first, int num ) {
        // Pulses num stars starting at index first; (2, 2) pulses star02 and star03.
        for ( int i = first; i < num + first  ; i++ ) {
            star( i ).pulse_up();
        }
    }




    /// <summary>
    /// Shows OverStars filled stars, then empty ones up to NeededStars, and hides the rest of the
    /// 15 slots.
    /// </summary>
    void FillStars() {
        int nbStars = grades.OverStars;
        int nbMaxStars = grades.NeededStars;
        int i = 0;
        for ( i = 0 ; i < nbStars; i++ ) {
            UIImage img = star( i );
            img.Visible = true;
            img.Image = m_FilledStar;
        }
        for ( ; i < nbMaxStars; i++ ) {
            UIImage img = star( i );
            img.Visible = true;
            img.Image = m_EmptyStar;
        }
        for ( ; i < 15; i++ ) {
            UIImage img = star( i );
            img.Visible = false;
        }
    }

    void FillOldMission( int i, Mission m, bool f_completed ) {
        // The balance is read once, only to decide whether the unlock button looks affordable; the
        // cast truncates it to int.
        int cash = ( int )Game.Instance.m_account.Coins;
        UIBaseItem mLine = UI.SubItem<UIBaseItem>( gameObject, "mission" + ( i + 1 ) );
        UIText desc1txt = UI.SubItem<UIText>( mLine.gameObject, "desc1" );
        UIText desc2txt = UI.SubItem<UIText>( mLine.gameObject, "desc2" );
        UIBaseItem umLine = UI.SubItem<UIBaseItem>( this, "unlock" + ( i + 1 ) );
        UIBaseItem mMk = UI.SubItem<UIBaseItem>( mLine, "mark" );
        UIText ulabel = UI.SubItem<UIText>( umLine, "text" );
        UIImage icon = UI.SubItem<UIImage>( mLine, "icon" );

        if ( m != null ) {
            string[] desc = m.description.Split( new char[] { '&' } );
            mLine.Visible = true;
            desc1txt.m_text = desc[ 0 ];
            desc2txt.m_text = desc.Length > 1 ? desc[ 1 ] : string.Empty;
            // Price reads m_old_missions[i], which FillMissions sets to m before calling here, so
            // it only runs when a mission is present.
            bool f_enough = Price( i ) <= cash;

            // The check mark stays hidden until CheckMission turns it on during st_init.
            mMk.enabled = false;	// show or hide completion and unlock icon
            // The unlock button is shown only for unfinished missions. It takes clicks, and gets
            // the custom label colour instead of gray, only when the player can pay.
            umLine.enabled = !f_completed;
            ulabel.m_color = f_enough ? new Color( 0.4f, 0.13333334f, 0 ) : Color.gray;
            umLine.m_clickable = f_enough;
            icon.Image = m.icon;
        }
        else {
            mLine.Visible = false;
        }
    }

    void CheckMission( int i, bool docheck ) {
        UIBaseItem mLine = UI.SubItem<UIBaseItem>( this, "mission" + ( i + 1 ) );
        UIBaseItem mMk = UI.SubItem<UIBaseItem>( mLine, "mark" );
        mMk.enabled = docheck;
    }

    void FillNewMission( int i, Mission m ) {
        UIBaseItem mLine = UI.SubItem<UIBaseItem>( gameObject, "newmission" + ( i + 1 ) );
        UIText desc1txt = UI.SubItem<UIText>( mLine.gameObject, "desc1" );
        UIText desc2txt = UI.SubItem<UIText>( mLine.gameObject, "desc2" );
        UIImage icon = UI.SubItem<UIImage>( mLine, "icon" );

        if ( m != null ) {
            string[] desc = m.description.Split( new char[] { '&' } );
            mLine.Visible = true;
            desc1txt.m_text = desc[ 0 ];
            desc2txt.m_text = desc.Length > 1 ? desc[ 1 ] : string.Empty;
            icon.Image = m.icon;
        }
        else {
            mLine.Visible = false;
        }
    }

    void FillMissions() {
        int i = 0;

        // Every slot is reset first, so a slot with nothing left ends as empty. A completion wins
        // over a current mission, and the current mission in that slot becomes the replacement.
        for ( i = 0 ; i < 3 ; i++ ) {
            m_old_missions[ i ] = null;
            m_new_missions[ i ] = null;
            m_line_state[ i ] = LineState.empty;

            //< si missionState.finished, elle est a completed
            if ( grades.Completions[ i ] != null ) {
                m_old_missions[ i ] = grades.Completions[ i ];
                m_new_missions[ i ] = grades.Missions[ i ];
                m_line_state[ i ] = LineState.completed;
            }
                //< si missionState.current, elle est a todo
            else if ( grades.Missions[ i ] != null ) {
                m_old_missions[ i ] = grades.Missions[ i ];
                m_line_state[ i ] = LineState.todo;
            }
                // si missionState.failed ou missionState.none, elle est a empty
            else {
                m_line_state[ i ] = LineState.empty;
            }
        }

        // Filling runs after all slots are classified, so the price lookup in FillOldMission sees
        // the new m_old_missions.
        for ( i = 0 ; i < 3 ; i++ ) {
            FillOldMission( i, m_old_missions[ i ], m_line_state[ i ] == LineState.completed );
            FillNewMission( i, m_new_missions[ i ] );
        }
    }

    void FillRank() {
        UI.SubItem<UIText>( gameObject, "grade value" ).m_text = grades.Rank.ToString();
    }

    void GenContents() {
        FillStars();
        FillRank();
        FillMissions();
    }

    void Unlock( int id_line ) {
        if ( m_line_state[ id_line ] != LineState.todo )
            return;
        var mc = MissionCounters.missions[ id_line ];
        mc.f_completed = true;
        grades.Stars += m_old_missions[ id_line ].stars;
        grades.refresh();
        grades.refill_missions();
        m_line_state[ id_line ] = LineState.completed;

        UIAnimation[] anim_old = new UIAnimation[ 3 ];
        UIAnimation[] anim_new = new UIAnimation[ 3 ];

        anim_old[ 0 ] = UI.SubItem<UIAnimation>( this, "mission1" );
        anim_old[ 1 ] = UI.SubItem<UIAnimation>( this, "mission2" );
        anim_old[ 2 ] = UI.SubItem<UIAnimation>( this, "mission3" );

        anim_new[ 0 ] = UI.SubItem<UIAnimation>( this, "newmission1" );
        anim_new[ 1 ] = UI.SubItem<UIAnimation>( this, "newmission2" );
        anim_new[ 2 ] = UI.SubItem<UIAnimation>( this, "newmission3" );

        for ( int i = 0 ; i < 3 ; i++ ) {
            if ( m_line_state[ i ] == LineState.completed || m_line_state[ i ] == LineState.empty ) {
                m_new_missions[ i ] = grades.Missions[ i ];
                anim_old[ i ].deploy( false );
                if ( null != m_new_missions[ i ] ) {
                    m_line_state[ i ] = LineState.newone;
                    FillNewMission( i, m_new_missions[ i ] );
                    anim_new[ i ].deploy( true );
                }
            }
        }
    }

    /// <summary>
    /// Maps the mission's star count to a cost: 1 gives 2000, 2 gives 5000, 3 gives 10000, and any
    /// other count gives 0. Needs a mission in m_old_missions[idline].
    /// </summary>
    int Price( int idline ) {
        Mission m = m_old_missions[ idline ];
        int cost = 0;
		switch (m.stars) {
		case 1:
			cost = 2000;
			break;
		case 2:
			cost = 5000;
			break;
		case 3:
			cost = 10000;
			break;
		}
        return cost;
    }

    void TryUnlock( int idline ) {
        int cost = Price( idline );
        if ( Game.Instance.m_account.Coins < ( uint )cost ) {
            UIDialog.Instance.ShowMessage( "You do not have enough coins.", null );
            return;
        }

        // 10000 is written as "10,000", using the current culture's group separator.
        string mess = string.Format( "It will cost you {0:#,#} coins.&Do you want to unlock it ?", cost );

        UIDialog.Instance.ShowMessage( mess, "Unlock", "Cancel",
                                       ( obj ) => {
                                           // Coins are checked again when the dialog answers,
                                           // because the balance can change while it is open. Only
                                           // the Left ("Unlock") button pays and unlocks.
                                           if ( obj == UIDialog.RetButton.Left
                                              && Game.Instance.m_account.Coins >= ( uint )cost ) {
                                               Game.Instance.m_account.Coins -= ( uint )cost;
                                               Game.Instance.m_account_dirty = true;
                                               Unlock( idline );
                                           }
                                       } );
    }



    void on_enable() {
        // Does nothing while the root item is disabled; otherwise it refetches Grades, redraws
        // everything and starts the reveal coroutine.
        if ( !GetComponent<UIRootItem>().enabled )
            return;

        grades = Game.Instance.GetComponent<Grades>();
        GenContents();
        StartCoroutine( st_init() );
    }


    void OnDestroy() {
        Game.Instance.AccountChanged -= new Game.AccountChangedHandler( HandleGameInstanceAccountChanged );

        grades.changedRank -= new Grades.changedRankDelegate( HandleGradeschangedRank );
        grades.changedStars -= new Grades.changedOverStarsDelegate( HandleGradeschangedStars );

        // Stops st_init if the object is destroyed mid-sequence.
        StopAllCoroutines();
    }



    // Use this for initialization
    void Start() {
        grades = Game.Instance.GetComponent<Grades>();
        Game.Instance.AccountChanged += new Game.AccountChangedHandler( HandleGameInstanceAccountChanged );

        grades.changedRank += new Grades.changedRankDelegate( HandleGradeschangedRank );
        grades.changedStars += new Grades.changedOverStarsDelegate( HandleGradeschangedStars );
    }

    private void HandleGameInstanceAccountChanged( Stockage.Account account ) {
        GenContents();
    }

    private void HandleGradeschangedStars( int from_overstars, int to_overstars ) {

        FillStars();
        // Pulses only the newly gained stars; going from 3 to 5 pulses star03 and star04.
        PulseStars( from_overstars, to_overstars - from_overstars );
    }

    private void HandleGradeschangedRank( int newrank ) {

        FillRank();
    }

    // Update is called once per frame
    void Update() {
        UIRootItem miroot = GetComponent<UIRootItem>();
        // Button input is handled only while the root item is visible.
        if ( !miroot.Visible )
            return;

        Game.Instance.OnApplicationQuit();

        foreach ( UIBaseItem item in miroot.m_released ) {
            switch ( item.name ) {
            case "unlock1":
                TryUnlock( 0 );
                break;
            case "unlock2":
                TryUnlock( 1 );
                break;
            case "unlock3":
                TryUnlock( 2 );
                break;
            case "NextGradeFinPartie":
                // Clears completions and refills missions before opening the game-over page; the
                // return skips any other items released this frame.
                grades.ClearCompletions();
                grades.refill_missions();
                Game.Instance.OnApplicationQuit();
                UI.GoPage( "GameOver Menu" );
                return;
            }
        }

    }
    // anime le deploiement du debrief sur ecran
    IEnumerator st_init() {
        Debug.LogWarning( "lancement de la coroutine INIT" );
        UIAnimation[] anim_old = new UIAnimation[ 3 ];
        UIAnimation[] anim_new = new UIAnimation[ 3 ];


        anim_old[ 0 ] = UI.SubItem<UIAnimation>( this, "mission1" );
        anim_old[ 1 ] = UI.SubItem<UIAnimation>( this, "mission2" );
        anim_old[ 2 ] = UI.SubItem<UIAnimation>( this, "mission3" );

        anim_new[ 0 ] = UI.SubItem<UIAnimation>( this, "newmission1" );
        anim_new[ 1 ] = UI.SubItem<UIAnimation>( this, "newmission2" );
        anim_new[ 2 ] = UI.SubItem<UIAnimation>( this, "newmission3" );

        for ( int i = 0 ; i < 3 ; i++ ) {
            // Old lines slide in and new lines are retracted, which hides the replacement lines
            // that FillMissions has already filled.
            anim_old[ i ].deploy( true );
            anim_new[ i ].deploy( false );
        }

        UIBaseItem next = UI.SubItem<UIBaseItem>( this, "NextGradeFinPartie" );
        // Next stays disabled until the whole sequence has finished.
        next.enabled = false;
        // attend que le deploiement des missions soit fini
        while ( anim_old[ 0 ].IsMoving )
            yield return null;
        // puis lance le remplissage des missions apres un delai de 1 secondes
        float delay = 1f;
        while ( delay > 0 ) {
            // The countdown drops by UI.DeltaTime each frame, so it lasts about one second of UI
            // time.
            delay -= UI.DeltaTime;
            yield return null;
        }

        // Each completed slot adds its mission's stars to Grades, gets its check mark and then
        // waits one second, so two completed slots take about two seconds.
        for ( int i = 0 ; i < 3 ; i++ ) {
            if ( m_line_state[ i ] == LineState.completed ) {
                delay = 1f;
                grades.Stars += m_old_missions[ i ].stars;
                CheckMission( i, true );
                while ( delay > 0 ) {
                    delay -= UI.DeltaTime;
                    yield return null;
                }
            }
        }
        // refresh and refill_missions run once, after all stars are credited; the loop below then
        // reads the refilled grades.Missions.
        grades.refresh();
        grades.refill_missions();
        for ( int i = 0 ; i < 3 ; i++ ) {
            if ( m_line_state[ i ] == LineState.completed || m_line_state[ i ] == LineState.empty ) {
                m_new_missions[ i ] = grades.Missions[ i ];
                anim_old[ i ].deploy( false );
                if ( null != m_new_missions[ i ] ) {
                    m_line_state[ i ] = LineState.newone;
                    FillNewMission( i, m_new_missions[ i ] );
                    anim_new[ i ].deploy( true );
                }
            }
        }
        next.enabled = true;

    }
}
