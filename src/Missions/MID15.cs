/*
 * Completes when the score passes 12000 points while the base is on the alien team. It is checked
 * at every death and again at battle end; f_good_team records that a death was seen on that team.
 */
namespace Missions
{
    public class MID15 : MissionCounter
    {
        bool f_good_team;

        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (Base.Instance.Membership.Team == Team.Alien)
            {
                f_good_team = true;
                if (Score.Instance.NumPoints > 12000) f_completed = true;
            }
        }

        public override void on_battle_end()
        {
            if (f_good_team && Score.Instance.NumPoints > 12000) f_completed = true;
        }
	}
}
