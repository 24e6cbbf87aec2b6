/*
 * Counts every death and completes at 20, but each on_munition_away call resets the count to zero,
 * so all 20 must come between two such calls.
 */
namespace Missions
{
    public class MID09 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            counter++;
            if (counter == 20) f_completed = true;
        }

        public override void on_munition_away(Munition munition)
        {
            counter = 0;
        }
	}
}
