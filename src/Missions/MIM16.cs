/*
 * Adds up building repair points, with no reset in this class, and completes once the total
 * reaches 1000.
 */
namespace Missions
{
    public class MIM16 : MissionCounter
    {
        public override void on_building_repair(int points)
        {
            counter += points;
            if (counter >= 1000) f_completed = true;
        }
	}
}
