/*
 * Completes when a Bullet or Laser is fired with Slowing munitions while the account's
 * "background" key holds "idCusto04".
 */
using UnityEngine;

namespace Missions
{
    public class MIM12 : MissionCounter
    {
        public override void on_munition_fire(Munition munition)
        {
            if (munition is Bullet || munition is Laser)
            {
                if (Base.Instance.MunitionCat == MunitionCategory.Slowing && Game.Instance.m_account.get_key("background") == "idCusto04")
                    f_completed = true;
            }
        }
	}
}
