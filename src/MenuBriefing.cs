/*
 * Fills a briefing panel from the game's Grades component with a 15-slot star row, the rank text
 * and up to three mission lines. The panel is rebuilt on Start and again whenever the account
 * changes. Start also pauses the timer and the waves and turns off touch input; the Next button
 * later resumes the waves and opens the in-game HUD page.
 */
using System;

using UnityEngine;

public class MenuBriefing : MonoBehaviour {
    public Texture m_EmptyStar;
    public Texture m_FilledStar;
    int num_filled;
    int num_stars;
    Grades grades = null;

    UIImage star(int idstar) {
        // The index is written with two digits, so 3 looks up the child "star03".
        string s = string.Format( "star{0:00}", idstar );
        return UI.SubItem<UIImage>( gameObject, s );
    }

    /// <summary>
    /// Reads num_filled and num_stars, so GenContents sets them first. With 5 needed and 2 over,
    /// star00-star01 are filled, star02-star04 are empty and star05-star14 are hidden; if
    /// num_filled exceeds num_stars the empty loop is skipped.
    /// </summary>
    void GenStars() {
        int i = 0;
        for ( i = 0 ; i < num_filled; i++ ) {
            UIImage img = star( i );
            img.Visible = true;
            img.Image = m_FilledStar;
        }
        for ( ; i < num_stars; i++ ) {
            UIImage img = star( i );
            img.Visible = true;
            img.Image = m_EmptyStar;
        }
        for ( ; i < 15; i++ ) {
            UIImage img = star( i );
            img.Visible = false;
        }
    }


    void FillToDoMissions() {
        for ( int i = 0 ; i < 3 ; i++ ) {
            UIBaseItem m = UI.SubItem<UIBaseItem>( gameObject, "mission" + ( i + 1 ) );
            UIText desc1txt = UI.SubItem<UIText>( m.gameObject, "desc1" );
            UIText desc2txt = UI.SubItem<UIText>( m.gameObject, "desc2" );
            UIImage icon = UI.SubItem<UIImage>( m, "icon" );

            Mission mission = grades.Missions[i];
            if ( null != mission ) {
                // Text before the first '&' goes to desc1 and the next part goes to desc2; with no
                // '&', desc2 is cleared.
                string[] desc = mission.description.Split( new char[] { '&' } );
                m.Visible = true;
                desc1txt.m_text = desc[ 0 ];
                desc2txt.m_text = desc.Length > 1 ? desc[ 1 ] : string.Empty;
                icon.Image = mission.icon;
            }
            else {
                m.Visible = false;
            }
        }
    }

    void GenContents() {

        num_stars = grades.NeededStars;
        num_filled = grades.OverStars;

        GenStars();
        UI.SubItem<UIText>( gameObject, "grade value" ).m_text = grades.Rank.ToString();
        FillToDoMissions();
    }

    private void HandleGameInstanceAccountChanged( Stockage.Account account ) {
        GenContents();
    }

    void Start() {
        Game.Instance.AccountChanged += new Game.AccountChangedHandler( HandleGameInstanceAccountChanged );

        grades = Game.Instance.GetComponent<Grades>();
        GenContents();

        // Pause the timer by default...
        Timer.Paused = true;
        // and waiting at pre-th1 sign
        WaveManager.Instance.Pause( 2 );

        // touch input disabled.
        ClickZone.Instance.enabled = false;

    }

    void OnDestroy() {
        // Removing a newly built delegate works because delegates with the same target and method
        // compare equal.
        Game.Instance.AccountChanged -= new Game.AccountChangedHandler( HandleGameInstanceAccountChanged );
    }

    // Update is called once per frame
    void Update() {
        var miroot = GetComponent<UIRootItem>();

        foreach ( UIBaseItem item in miroot.m_released ) {
            switch ( item.name ) {
            case "NextGradeFinPartie":
                UI.GoPage( "HUD ingame" );
                WaveManager.Instance.Resume( 2 );
                // Returning here ignores any other items released in the same frame.
                return;
            }
        }
    }
}
