/*
 * Completes if a battle ends with between 300 and 500 points, both bounds included.
 */
using UnityEngine;

namespace Missions
{
    public class MIM08 : MissionCounter
    {
        public override void on_battle_end()
        {
            int points = Score.Instance.NumPoints;

            if (points >= 300 && points <= 500)
                f_completed = true;
        }
	}
}
