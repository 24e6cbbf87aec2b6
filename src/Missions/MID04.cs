/*
 * Counts deaths of the five listed alien flying unit types, whatever weapon the base uses, and
 * completes once the count reaches 50.
 */
using UnityEngine;

namespace Missions
{
    public class MID04 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (unit is Alien_Aircraft || unit is Alien_HelicopterLaser || unit is Alien_HelicopterMissile ||
                unit is Alien_Jetfighter || unit is Alien_Jetpack) counter++;

            if (counter == 50) f_completed = true;
        }
	}
}
