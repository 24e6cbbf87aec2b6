/*
 * Counts on_receive_weapon calls, with no reset in this class, and completes at exactly 25.
 */
namespace Missions
{
    public class MIM19 : MissionCounter
    {
        public override void on_receive_weapon()
        {
            counter++;
            if (counter == 25) f_completed = true;
        }
	}
}
