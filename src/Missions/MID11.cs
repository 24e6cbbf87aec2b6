/*
 * Completes after 8 deaths in a row of red human units, judged by unit.Membership rather than by
 * the arguments; any other death or a battle start resets the streak.
 */
namespace Missions
{
    public class MID11 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (unit.Membership.Team == Team.Human && unit.Membership.Color == UnitColor.Red)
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
