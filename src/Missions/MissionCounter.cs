using System;
using UnityEngine;


namespace Missions
{
	/// <summary>
	/// classe de base pour un compte de mission
	/// </summary>
	public class MissionCounter
	{
		/// <summary>
		/// mission validee
		/// </summary>
		public bool f_completed = false;

		/// <summary>
		/// compte
		/// </summary>
		public int counter = 0;

		/// <summary>
		/// Base implementations are no-ops. Subclasses override only the events they count.
		/// </summary>
		public virtual void init() { }

		public virtual void on_unit_die(Unit unit, Team team, UnitColor color) { }
		public virtual void on_munition_fire(Munition munition) { }
		public virtual void on_munition_die(Munition munition) { }
		public virtual void on_munition_away(Munition munition) { }
		public virtual void on_munition_bounce(Munition munition) { }
		public virtual void on_item_use(string item_productcode) { }
		public virtual void on_building_color_changed() { }
		public virtual void on_new_wave() { }
		public virtual void on_battle_begin(Team myteam) { }
		public virtual void on_battle_end() { }
		public virtual void on_building_repair(int points) { }
		public virtual void on_receive_weapon() { }
	}


	public class MIF01 : MissionCounter {
		/// <summary>
		/// Kill 50 aliens.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			// Counts deaths of units on the Human team.
			if (team != Team.Human) return;
			counter ++;
			f_completed = (counter >= 50);
			Game.Instance.m_account_dirty = true;
		}
	}
	public class MIF02 : MissionCounter {
		/// <summary>
		/// Destroy 10 helicopters.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			if (unit is Human_Helicopter || unit is Human_HelicopterRpg)
			{
				Game.Instance.m_account_dirty = true;
				counter ++;
				f_completed = (counter >= 10);
			}
		}
	}
	public class MIF03 : MissionCounter {
		/// <summary>
		/// Kill 50 nanobots.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			if (team == Team.Alien)
			{
				Game.Instance.m_account_dirty = true;
				counter ++;
				f_completed = (counter >= 50);
			}
		}
	}
	public class MIF04 : MissionCounter {
		/// <summary>
		/// Destroy 5 super-soldiers.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			// The account is not marked dirty here, unlike MIF01 to MIF03.
			if (unit is Alien_Supersoldier) counter ++;
			f_completed = (counter >= 5);
		}
	}
	public class MIF05 : MissionCounter {
		/// <summary>
		/// Repair your building to remove a scar
		/// </summary>
		public override void on_battle_begin(Team myteam)
		{
			f_completed = (Game.Instance.m_account.get_key("background") == "idCusto02");
		}
	}
	public class MIF06 : MissionCounter {
		/// <summary>
		/// Recycle 50 colored pixels.
		/// Pas besoin de detruire tous les pixels de la meme couleur. Il suffit ici de switch plusieurs fois de couleur de fonctionnement
		/// </summary>
		public override void on_building_color_changed()
		{
			counter ++;
			f_completed = (counter >= 50);
		}
		public override void on_battle_begin(Team myteam)
		{
			// The count resets each battle, so the 50 colour changes must happen within a single
			// game.
			counter = 0;
		}
	}
	public class MIF07 : MissionCounter {
		/// <summary>
		/// Play for humans 4 times in a row
		/// </summary>
		public override void on_battle_begin(Team myteam)
		{
			// Counts consecutive games as Human, and any other team resets the streak. The
			// condition counter > 3 completes on the 4th game in a row.
			if (myteam == Team.Human) counter ++;
			else counter = 0;
			// Re-evaluated every battle, so this mission can also revert to not completed.
			f_completed = (counter > 3);
		}
	}
	public class MIF08 : MissionCounter {
		/// <summary>
		/// Use 30 dollar bills.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			// Checked on every kill as well as at battle end, so completion can be detected
			// mid-game.
			f_completed = (Score.Instance.NumCredits >= 150 && Base.Instance.Membership.Team == Team.Alien);
		}
		public override void on_battle_end()
		{
			f_completed = (Score.Instance.NumCredits >= 150 && Base.Instance.Membership.Team == Team.Alien);
		}
	}
	public class MIF09 : MissionCounter {
		/// <summary>
		/// Have 2000 points with humans.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			f_completed = (Score.Instance.NumPoints >= 2000 && Base.Instance.Membership.Team == Team.Human);
		}
		public override void on_battle_end()
		{
			f_completed = (Score.Instance.NumPoints >= 2000 && Base.Instance.Membership.Team == Team.Human);
		}
	}
	public class MIF10 : MissionCounter {
		/// <summary>
		/// Use the stopwatch.
		/// </summary>
		public override void on_item_use(string item_productcode)
		{
			if (item_productcode == "freeze") f_completed = true;
		}
	}
	public class MIF11 : MissionCounter {
		/// <summary>
		/// Complete a game with no nanobot crossing the bottom line (by fire).
		/// </summary>
		public override void on_munition_fire(Munition munition)
		{
			if (munition is Bullet || munition is Laser)
			{
				//attaque defensive ...
				if (Base.Instance.MunitionCat == MunitionCategory.Basic) counter ++;
			}
		}
		public override void on_battle_begin(Team myteam)
		{
			counter = 0;
		}
		public override void on_battle_end()
		{
			// Completes only if no defensive Bullet or Laser was fired during the battle.
			f_completed = (counter == 0);
		}
	}
	public class MIF12 : MissionCounter {
		/// <summary>
		/// Recycle 80 bugfixes
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			counter ++;
			f_completed = (counter >= 80);
		}
	}
	public class MIF13 : MissionCounter {
		/// <summary>
		/// Earn 250 dollar bills.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			f_completed = (Score.Instance.NumCredits >= 250);
		}
		public override void on_battle_end()
		{
			f_completed = (Score.Instance.NumCredits >= 250);
		}
	}
	public class MIF14 : MissionCounter {
		/// <summary>
		/// Win 3 consecutive waves.
		/// </summary>
		public override void on_new_wave()
		{
			counter ++;
			// Uses ==, so f_completed is set once and stays true even as the count keeps rising.
			if (counter == 3) f_completed = true;
		}
		public override void on_battle_begin(Team myteam)
		{
			counter = 0;
		}
	}
	public class MIF15 : MissionCounter {
		/// <summary>
		/// Play 5 games.
		/// </summary>
		public override void on_battle_begin(Team myteam)
		{
			counter ++;
			if (counter == 5) f_completed = true;
		}
	}
	public class MIF16 : MissionCounter {
		/// <summary>
		/// Repair your building to remove a second scar.
		/// </summary>
		public override void on_battle_begin(Team myteam)
		{
			f_completed = (Game.Instance.m_account.get_key("background") == "idCusto03");
		}
	}
	public class MIF17 : MissionCounter {
		/// <summary>
		/// Use all buildings replicas.
		/// </summary>
		public override void on_battle_begin(Team myteam)
		{
			f_completed = (Game.Instance.m_account.get_key("background") == "idCusto04");
		}
	}


	public class MIM01 : MissionCounter {
		/// <summary>
		/// Destroy 30 pests
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			if (unit is Human_Jeep) ++ counter;
			// Uses ==, so completion triggers only at exactly 30. It is never reset here
			// afterwards.
			if (counter == 30) f_completed = true;
		}
	}
	public class MIM02 : MissionCounter {
		/// <summary>
		/// The tractor beam was used 20 times.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			// Counts any kill made while the base's weapon name starts with "tractor-beam".
			if (Base.Instance.Weapon.name.StartsWith("tractor-beam")) ++counter;
			if (counter == 20) f_completed = true;
		}
	}
	public class MIM03 : MissionCounter {
		/// <summary>
		/// Repel 50 bullets.
		/// </summary>
		public override void on_munition_bounce(Munition munition)
		{
			++counter;
			if (counter == 50) f_completed = true;
		}
	}
	public class MIM04 : MissionCounter {
		/// <summary>
		/// Destroy 60 beetles.
		/// </summary>
		public override void on_unit_die(Unit unit, Team team, UnitColor color)
		{
			if (unit is Alien_Soldier) ++counter;
			if (counter == 60) f_completed = true;
		}
	}
}
