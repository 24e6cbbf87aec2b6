/*
 * Mission is serializable data describing one mission. MissionCounters keeps the live progress
 * objects in a fixed array of three slots. create turns a MissionCode into a fresh counter
 * subclass, and the caller places it in a slot. Each on_ method then passes the game event to
 * every filled slot in index order, skipping empty ones. Ending a battle also asks the Grades
 * component on the Game object to refresh, after every counter has seen the event.
 */
using System;
using UnityEngine;


/// <summary>
/// classe de description de mission
/// </summary>
[Serializable]
public class Mission
{

	/// <summary>
	/// create maps this key to the counter class that tracks this mission's progress.
	/// </summary>
	public MissionCode code;

	public string description;

	public int stars;

	public MissionAudience audience;

	public Texture icon;
}


/// <summary>
/// regroupe toutes les missions
/// </summary>
public static class MissionCounters
{
	#region Data

	/// <summary>
	/// liste des missions a jour
	/// [0] = facile
	/// [1] = moyen
	/// [2] = difficile
	/// </summary>
	public static Missions.MissionCounter[] missions = new Missions.MissionCounter[3];

	#endregion

	#region MissionCounter instances

	/// <summary>
	/// cree une instance de MissionCounter
	/// en fonction du code
	/// </summary>
	public static Missions.MissionCounter create(MissionCode mc)
	{
		// Each listed MIF, MIM and MID code returns a new instance that starts at counter 0 and
		// not completed. Calling this twice for the same code gives two independent progress
		// objects.
		switch (mc)
		{
			//MissionFacile
		case MissionCode.MIF01: return new Missions.MIF01();
		case MissionCode.MIF02: return new Missions.MIF02();
		case MissionCode.MIF03: return new Missions.MIF03();
		case MissionCode.MIF04: return new Missions.MIF04();
		case MissionCode.MIF05: return new Missions.MIF05();
		case MissionCode.MIF06: return new Missions.MIF06();
		case MissionCode.MIF07: return new Missions.MIF07();
		case MissionCode.MIF08: return new Missions.MIF08();
		case MissionCode.MIF09: return new Missions.MIF09();
		case MissionCode.MIF10: return new Missions.MIF10();
		case MissionCode.MIF11: return new Missions.MIF11();
		case MissionCode.MIF12: return new Missions.MIF12();
		case MissionCode.MIF13: return new Missions.MIF13();
		case MissionCode.MIF14: return new Missions.MIF14();
		case MissionCode.MIF15: return new Missions.MIF15();
		case MissionCode.MIF16: return new Missions.MIF16();
		case MissionCode.MIF17: return new Missions.MIF17();

			//MissionMoyen
		case MissionCode.MIM01: return new Missions.MIM01();
		case MissionCode.MIM02: return new Missions.MIM02();
		case MissionCode.MIM03: return new Missions.MIM03();
		case MissionCode.MIM04: return new Missions.MIM04();
		case MissionCode.MIM05: return new Missions.MIM05();
		case MissionCode.MIM06: return new Missions.MIM06();
		case MissionCode.MIM07: return new Missions.MIM07();
		case MissionCode.MIM08: return new Missions.MIM08();
		case MissionCode.MIM09: return new Missions.MIM09();
		case MissionCode.MIM10: return new Missions.MIM10();
		case MissionCode.MIM11: return new Missions.MIM11();
		case MissionCode.MIM12: return new Missions.MIM12();
		case MissionCode.MIM13: return new Missions.MIM13();
		case MissionCode.MIM14: return new Missions.MIM14();
		case MissionCode.MIM15: return new Missions.MIM15();
		case MissionCode.MIM16: return new Missions.MIM16();
		case MissionCode.MIM17: return new Missions.MIM17();
		case MissionCode.MIM18: return new Missions.MIM18();
		case MissionCode.MIM19: return new Missions.MIM19();
		case MissionCode.MIM20: return new Missions.MIM20();

			//MissionDifficiles
		case MissionCode.MID01: return new Missions.MID01();
		case MissionCode.MID02: return new Missions.MID02();
		case MissionCode.MID03: return new Missions.MID03();
		case MissionCode.MID04: return new Missions.MID04();
		case MissionCode.MID05: return new Missions.MID05();
		case MissionCode.MID06: return new Missions.MID06();
		case MissionCode.MID07: return new Missions.MID07();
		case MissionCode.MID08: return new Missions.MID08();
		case MissionCode.MID09: return new Missions.MID09();
		case MissionCode.MID10: return new Missions.MID10();
		case MissionCode.MID11: return new Missions.MID11();
		case MissionCode.MID12: return new Missions.MID12();
		case MissionCode.MID13: return new Missions.MID13();
		case MissionCode.MID14: return new Missions.MID14();
		case MissionCode.MID15: return new Missions.MID15();
		case MissionCode.MID16: return new Missions.MID16();

		// An unlisted code gives null instead of throwing, and every dispatcher below treats a
		// null slot as empty.
		default: return null;
		}
	}

	#endregion

	#region events
	/// <summary>
	/// Nothing is reset here. Each present counter runs its own init override, which does nothing
	/// in the base class.
	/// </summary>
	public static void init()
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.init();
		}
	}

	/// <summary>
	/// unit, team and color pass through unchanged, and each counter decides which deaths count.
	/// For example, one counter increments only when team is Human.
	/// </summary>
	public static void on_unit_die(Unit unit, Team team, UnitColor color)
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_unit_die(unit, team, color);
		}
	}

	public static void on_munition_fire(Munition munition)
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_munition_fire(munition);
		}
	}
	public static void on_munition_die(Munition munition)
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_munition_die(munition);
		}
	}
	public static void on_munition_away(Munition munition)
	{
		// Only munitions on the same team as the base reach the counters. A munition from any
		// other team returns before the loop, so on_munition_away overrides see only the base's
		// own shots.
		if (munition.Membership.Team != Base.Instance.Membership.Team)
			return;

		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_munition_away(munition);
		}
	}
	public static void on_munition_bounce(Munition munition)
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_munition_bounce(munition);
		}
	}
	/// <summary>
	/// Counters compare the product code as an exact string. For example, one completes only on
	/// "freeze".
	/// </summary>
	public static void on_item_use(string item_productcode)
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_item_use(item_productcode);
		}
	}
	public static void on_building_color_changed()
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_building_color_changed();
		}
	}
	public static void on_new_wave()
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_new_wave();
		}
	}
	/// <summary>
	/// Several counters reset their per-game count here. A streak counter at 3 goes to 4 and
	/// completes when myteam is Human, but drops back to 0 for any other team.
	/// </summary>
	public static void on_battle_begin(Team myteam)
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_battle_begin(myteam);
		}
	}
	/// <summary>
	/// Counters settle their end-of-game results first, such as one that completes only if its
	/// count stayed at 0. Grades is refreshed only afterwards, so it sees the final f_completed
	/// values. Game.Instance loads the Splash scene if no object named Game is found.
	/// </summary>
	public static void on_battle_end()
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_battle_end();
		}

		//on enregistre le compte
		Game.Instance.GetComponent<Grades>().refresh();
	}
	public static void on_building_repair(int points)
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_building_repair(points);
		}
	}
	public static void on_receive_weapon()
	{
		foreach (Missions.MissionCounter m in missions) {
			if (m != null)
				m.on_receive_weapon();
		}
	}

	#endregion

	/// <summary>
	/// refresh missions counts
	/// </summary>
	public static void refresh(string[] _missions)
	{
		for (int i = 0; i < 3; i++)
		{
			if (missions[i] != null && missions[i].f_completed)
			{
			}
		}
	}
}
