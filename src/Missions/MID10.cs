/*
 * Completes after 8 deaths in a row of green alien units, judged by unit.Membership rather than by
 * the arguments; any other death or a battle start resets the streak.
 */
namespace Missions
{
    public class MID10 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (unit.Membership.Team == Team.Alien && unit.Membership.Color == UnitColor.Green)
                counter++;
            else counter = 0;

            if (counter == 8) f_completed = true;
        }

        public override void on_battle_begin(Team myteam)
        {
            counter = 0;
        }
	}
}
