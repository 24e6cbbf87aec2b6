/*
 * Holds a unit's team and colour and tells listeners through events when they are set.
 */
using UnityEngine;

public class TeamMember : MonoBehaviour {
    public delegate void ColorChangeDelegate(TeamMember sender, UnitColor color);
    public event ColorChangeDelegate OnColorChange;

    public delegate void TeamChangeDelegate(TeamMember sender, Team team);
    public event TeamChangeDelegate OnTeamChange;

    [SerializeField]
    protected Team m_Team;
    [SerializeField]
    protected UnitColor m_Color;

    public UnitColor Color {
        get { return m_Color; }
        set {
            // The colour event fires only on a real change.
            if(m_Color != value) {
                m_Color = value;

                if(OnColorChange != null) {
                    OnColorChange(this, value);
                }
            }
        }
    }

    public Team Team {
        get { return m_Team; }
        set {
            // Unlike Color, the team event fires on every assignment, even of the same team.
            m_Team = value;

            if(OnTeamChange != null) {
                OnTeamChange(this, value);
            }
        }
    }

    /// <summary>
    /// Lower-case name used in sprite sheet paths; any colour but green or red gives none.
    /// </summary>
    public string ColorString {
        get {
            switch(m_Color) { 
                case UnitColor.Green: return "green";
                case UnitColor.Red: return "red";
                default: return "none";
            }
        }
    }
}
