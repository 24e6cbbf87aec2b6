using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// un succes : un titre et un objectif sur un des comptes
/// </summary>
public class AchievementInfo
{
	public string title;
	public string counter;
	public int goal;

	public AchievementInfo(string counter, int goal, string title)
	{
		this.counter = counter;
		this.goal = goal;
		this.title = title;
	}
}

/// <summary>
/// Hooks called through the game. Each counts into s_state, the signed-in account's progress; an
/// achievement whose goal is reached is unlocked once and raises Achieved.
/// </summary>
public static class Achievements
{
	[Serializable]
	public class AchievementState
	{
		public Dictionary<string, int> m_counts = new Dictionary<string, int>();
		public List<string> m_unlocked = new List<string>();
	}

	public delegate void AchievedHandler(AchievementInfo info);
	public static event AchievedHandler Achieved;

	/// <summary>
	/// Set from the account on each sign-in. Until then (null) the hooks count nothing.
	/// </summary>
	public static AchievementState s_state = null;

	static AchievementInfo[] s_table = new AchievementInfo[]
	{
		new AchievementInfo("kills", 100, "100 kills"),
		new AchievementInfo("kills", 1000, "1000 kills"),
		new AchievementInfo("missions", 1, "First mission completed"),
		new AchievementInfo("missions", 10, "10 missions completed"),
		new AchievementInfo("rank", 5, "Rank 5 reached"),
		new AchievementInfo("games", 10, "10 battles fought"),
		new AchievementInfo("waves", 50, "50 waves faced"),
		new AchievementInfo("use_storm", 10, "10 storms"),
		new AchievementInfo("use_raid", 10, "10 airstrikes"),
		new AchievementInfo("use_freeze", 10, "10 freezes"),
		new AchievementInfo("use_repair", 10, "10 repairs"),
		new AchievementInfo("repaired", 1000, "1000 points repaired"),
		new AchievementInfo("purchases", 1, "First purchase"),
	};

	public static void unit_killed(Unit unit) { add("kills", 1); }
	public static void mission_completed(MissionCode code) { add("missions", 1); }
	public static void start_wave() { add("waves", 1); }
	public static void use_item(string item) { add("use_" + item, 1); }
	public static void repair(int points) { add("repaired", points); }
	public static void buy_item(string productcode) { add("purchases", 1); }

	public static void new_rank(int rank)
	{
		if (s_state != null && rank > get("rank")) set("rank", rank);
	}

	/// <summary>
	/// Also counts the account's "game_count", which MenuGift reads (a gift every tenth game).
	/// </summary>
	public static void start_game()
	{
		if (s_state == null) return;
		Stockage.Account account = Game.Instance.m_account;
		account.set_counter("game_count", account.get_counter("game_count") + 1);
		add("games", 1);
	}

	static int get(string counter)
	{
		int value;
		return s_state.m_counts.TryGetValue(counter, out value) ? value : 0;
	}

	static void add(string counter, int num)
	{
		if (s_state != null) set(counter, get(counter) + num);
	}

	static void set(string counter, int value)
	{
		s_state.m_counts[counter] = value;
		Game.Instance.m_account_dirty = true;

		foreach (AchievementInfo info in s_table)
		{
			if (info.counter == counter && value >= info.goal && !s_state.m_unlocked.Contains(info.title))
			{
				s_state.m_unlocked.Add(info.title);
				if (Achieved != null) Achieved(info);
			}
		}
	}
}
