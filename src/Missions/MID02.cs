/*
 * Counts every unit death that happens while the base weapon's name starts with "black-hole", and
 * completes at 100.
 */
using System;
using UnityEngine;

namespace Missions
{
    public class MID02 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (Base.Instance.Weapon.name.StartsWith("black-hole")) counter++;
            if (counter == 100) f_completed = true;
        }
	}
}
