/*
 * Completes on the ninth new wave counted since battle start or since the last shot fired with a
 * weapon whose name does not start with "standard"; each such shot resets the count.
 */
using System;
using UnityEngine;

namespace Missions
{
    public class MID13 : MissionCounter
    {
        public override void on_munition_fire(Munition munition)
        {
            if (!Base.Instance.Weapon.name.StartsWith("standard")) counter = 0;
        }

        public override void on_new_wave()
        {
            counter++;
            if (counter > 8) f_completed = true;
        }

        public override void on_battle_begin(Team myteam)
        {
            counter = 0;
        }
	}
}
