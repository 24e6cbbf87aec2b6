/*
 * Counts deaths while the base weapon's name starts with "flame-thrower". Because on_battle_begin
 * resets the count to zero, all 25 must fall within one battle.
 */
using System;
using UnityEngine;

namespace Missions
{
    public class MID05 : MissionCounter
    {
        public override void on_battle_begin(Team myteam)
        {
            counter = 0;
        }

        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (Base.Instance.Weapon.name.StartsWith("flame-thrower"))
            {
                counter++;
                if (counter == 25) f_completed = true;
            }
        }
	}
}
