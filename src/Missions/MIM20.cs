/*
 * Completes on the fifth item use within one battle; on_battle_begin resets the count.
 */
namespace Missions
{
    public class MIM20 : MissionCounter
    {
        public override void on_item_use(string item_productcode)
        {
            counter++;
            if (counter > 4) f_completed = true;
        }

        public override void on_battle_begin(Team myteam)
        {
            counter = 0;
        }
	}
}
