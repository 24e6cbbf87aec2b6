/*
 * Counts deaths of the ten listed flying unit types, alien or human, but only while the base uses
 * Armor munitions with a weapon whose name starts with "standard-level". Completion comes when the
 * count reaches exactly 30, with no reset in this class.
 */
using System;
using UnityEngine;

namespace Missions
{
    public class MID08 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (unit is Alien_Aircraft || unit is Alien_HelicopterLaser || unit is Alien_HelicopterMissile || unit is Alien_Jetfighter || unit is Alien_Jetpack ||
                unit is Human_Aircraft || unit is Human_Helicopter || unit is Human_HelicopterRpg || unit is Human_Jetfighter || unit is Human_Jetpack)
            {
                if (Base.Instance.MunitionCat == MunitionCategory.Armor && Base.Instance.Weapon.name.StartsWith("standard-level"))
                    counter++;
            }

            if (counter == 30) f_completed = true;
        }
	}
}
