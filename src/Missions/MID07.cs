/*
 * Completes on a battle's fourth new wave if no Bullet or Laser has been fired; a shot sets the
 * count to 100, and from there it can never equal 3 again.
 */
namespace Missions
{
    public class MID07 : MissionCounter
    {
        public override void on_battle_begin(Team myteam)
        {
            counter = 0;
        }

        public override void on_new_wave()
        {
            if (counter == 3) f_completed = true;

            counter++;
        }

        public override void on_munition_fire(Munition munition)
        {
            if (munition is Bullet || munition is Laser) counter = 100;
        }
	}
}
