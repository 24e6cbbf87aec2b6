/*
 * Counts uses of the "repair" item, with no reset in this class, and completes at exactly three.
 */
using UnityEngine;

namespace Missions
{
    public class MIM13 : MissionCounter
    {
        public override void on_item_use(string item_productcode)
        {
            if (item_productcode == "repair") counter++;
            if (counter == 3) f_completed = true;
        }
	}
}
