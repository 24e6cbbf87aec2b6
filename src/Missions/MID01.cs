/*
 * Counts Human_Supersoldier deaths, with no reset in this class, and completes when the count
 * reaches exactly 25.
 */
namespace Missions
{
    public class MID01 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (unit is Human_Supersoldier) counter++;
            if (counter == 25) f_completed = true;
        }
    }
}
