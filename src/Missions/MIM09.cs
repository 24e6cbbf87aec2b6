/*
 * Completes if a battle ends with between 100 and 200 credits, both bounds included.
 */
using UnityEngine;

namespace Missions
{
    public class MIM09 : MissionCounter
    {
        public override void on_battle_end()
        {
            int credits = Score.Instance.NumCredits;

            if (credits >= 100 && credits <= 200)
                f_completed = true;
        }
	}
}
