/*
 * Counts Alien_Paratrooper deaths while the base weapon's name starts with "explosive", and
 * completes when the total reaches 20.
 */
using System;
using UnityEngine;

namespace Missions
{
    public class MID06 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (Base.Instance.Weapon.name.StartsWith("explosive") && unit is Alien_Paratrooper) counter++;
            if (counter == 20) f_completed = true;
        }
	}
}
