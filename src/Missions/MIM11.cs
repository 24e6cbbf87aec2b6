/*
 * Counts every death while the base weapon's name starts with "explosive-level", with no reset in
 * this class, and completes at 80.
 */
using System;
using UnityEngine;

namespace Missions
{
    public class MIM11 : MissionCounter
    {
        public override void on_unit_die(Unit unit, Team team, UnitColor color)
        {
            if (Base.Instance.Weapon.name.StartsWith("explosive-level")) counter++;
            if (counter == 80) f_completed = true;
        }
	}
}
