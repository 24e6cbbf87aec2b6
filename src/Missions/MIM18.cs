/*
 * Completes when a battle's points reach 6666, checked at every death and again at battle end.
 */
namespace Missions
{
    public class MIM18 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (Score.Instance.NumPoints >= 6666) f_completed = true;
        }

        public override void on_battle_end()
        {
            if (Score.Instance.NumPoints >= 6666) f_completed = true;
        }
	}
}
