/*
 * Completes on a battle's second new wave if no Bullet or Laser has been fired before it; a shot
 * sets the count to 100, and from there it can never equal 1 again.
 */
using UnityEngine;

namespace Missions
{
    public class MIM06 : MissionCounter
    {
        public override void on_battle_begin(Team myteam)
        {
            counter = 0;
        }

        public override void on_new_wave()
        {
            if (counter == 1) f_completed = true;

            counter++;
        }

        public override void on_munition_fire(Munition munition)
        {
            if (munition is Bullet || munition is Laser) counter = 100;
        }
	}
}
