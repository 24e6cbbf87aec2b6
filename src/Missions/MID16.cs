/*
 * Completes when an item with the same product code is used a second time within one battle;
 * on_battle_begin starts a fresh list of the codes seen.
 */
using System;
using System.Collections.Generic;

namespace Missions
{
    public class MID16 : MissionCounter
    {
        List<string> used_items;

        public override void on_item_use(string item_productcode)
        {
            if (used_items.Contains(item_productcode)) f_completed = true;
            else used_items.Add(item_productcode);
        }

        public override void on_battle_begin(Team myteam)
        {
            used_items = new List<string>();
        }
	}
}
