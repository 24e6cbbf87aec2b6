/*
 * Adds each battle's credits to the count at battle end and completes at 5000. Every death also
 * checks the running battle's credits on top of the saved total, so completion can happen
 * mid-battle.
 */
namespace Missions
{
    public class MIM17 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (counter + Score.Instance.NumCredits >= 5000) f_completed = true;
        }

        public override void on_battle_end()
        {
            counter += Score.Instance.NumCredits;
            if (counter >= 5000) f_completed = true;
        }
	}
}
