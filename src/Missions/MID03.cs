/*
 * Counts deaths of human or alien jeeps while the base weapon's name starts with "tractor-beam",
 * and completes when the count reaches 15.
 */
using System;
using UnityEngine;

namespace Missions
{
    public class MID03 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (Base.Instance.Weapon.name.StartsWith("tractor-beam"))
            {
                if (unit is Human_Jeep || unit is Alien_Jeep) counter++;
            }

            if (counter == 15) f_completed = true;
        }
	}
}
