using UnityEngine;

namespace Missions
{
    public class MIM09 : MissionCounter
    {
        /// <summary>
        /// Reads credits, not points; completes when credits end between 100 and 200, both ends
        /// included.
        /// </summary>
        public override void on_battle_end()
        {
            int points = Score.Instance.NumCredits;

            if (points >= 100 && points <= 200)
                f_completed = true;
        }
	}
}
