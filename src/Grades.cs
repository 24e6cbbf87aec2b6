/*
 * Tracks the player's star total and rank, and runs three mission lines. Stars map to ranks 1 to
 * 100 through cumulative thresholds built from m_StarsToNext, and the Stars setter pays the rank
 * bonus and raises the rank and star events. Missions are drawn at random from a pool filtered by
 * rank and audience; each line is paired with a counter in MissionCounters.missions at the same
 * index. Once init has run, Update calls refresh every frame, which turns finished counters into
 * completions and saves to the account's m_grade when anything changed; load restores that
 * snapshot, and refill_missions fills lines left empty.
 */
using UnityEngine;
using System;
using Missions;
using System.Collections.Generic;
using Stockage;

public class Grades : MonoBehaviour
{
    [Serializable]
    public class GradeSaveData
    {
        /// <summary>
        /// Total stars; rank is not stored and is recomputed from this total on load.
        /// </summary>
        public int m_stars;
        // missions *courantes*
        public MissionCode[] m_missions;
        // avancement des missions *courantes*
        public int[] m_states;
        // missions *a venir*
        public MissionCode[] m_pool;
    }

    /// <summary>
    /// Every mission that can be drawn; it refills the pool, and on load it maps saved codes back
    /// to missions.
    /// </summary>
    public Mission[] mission_def;
    /// <summary>
    /// Coins paid when the player leaves a rank, indexed by the rank being left.
    /// </summary>
    public int[] m_BonusToNext;
    /// <summary>
    /// Stars needed to climb from rank i to i+1; it is read for every i from 1 to 100, so it needs
    /// at least 101 entries.
    /// </summary>
    public int[] m_StarsToNext;

    /// <summary>
    /// m_threshold[r] is the star total at which rank r starts; index 0 holds int.MinValue.
    /// </summary>
    int[] m_threshold = new int[101];
    int acquiered_stars;
    /// <summary>
    /// Rank last reported. The Stars setter compares Rank with it to detect a change, and OverStars
    /// measures from its threshold.
    /// </summary>
    int current_rank = 1;
    /// <summary>
    /// Active mission on each line; null means the line is empty.
    /// </summary>
    Mission[] m_lines = new Mission[3];
    /// <summary>
    /// Missions completed since ClearCompletions, each kept at the index of the line it came from.
    /// </summary>
    Mission[] m_completions = new Mission[3];
    /// <summary>
    /// Missions not yet drawn; get_new_mission removes whatever it hands out.
    /// </summary>
    List<Mission> missions_pool;
    bool f_init_done;

    public delegate void completedDelegate(Mission m);
    public event completedDelegate completed;

    public delegate void changedRankDelegate(int newrank);
    public event changedRankDelegate changedRank;

    public delegate void changedOverStarsDelegate(int from_overstars, int to_overstars);
    public event changedOverStarsDelegate changedStars;

    /// <summary>
    /// Example: with m_StarsToNext[1]=5 and m_StarsToNext[2]=10, thresholds become 0, 5 and 15 for
    /// ranks 1, 2 and 3.
    /// </summary>
    private void compose_thresholds()
    {
        int base_stars = 0;
        m_threshold[0] = int.MinValue;
        for (int i = 1; i <= 100; i++)
        {
            m_threshold[i] = base_stars;
            base_stars += m_StarsToNext[i];
        }
    }

    /// <summary>
    /// Returns the highest rank whose threshold is at most stars, capped at 100. Example: with
    /// thresholds 0, 5, 15 and 7 stars, rank 1 passes because 5&lt;=7, and rank 2 stops because
    /// 15&gt;7, so the result is 2.
    /// </summary>
    int get_rank(int stars)
    {
        int rank = 1;
        for (; rank < 100; rank++)
        {
            if (m_threshold[rank + 1] <= stars) { }
            else return rank;
        }
        return rank;
    }

    /// <summary>
    /// Moves a mission from its line into m_completions, reports it to Achievements and raises
    /// completed; a mission that is on no line is ignored.
    /// </summary>
    void completion(Mission mission)
    {
        int r = -1;
        if (mission == null) return;
        for (int i = 0; i < 3; i++)
        {
            if (m_lines[i] == mission) r = i;
        }

        if (r == -1) return;

        m_completions[r] = mission;
        m_lines[r] = null;
        Achievements.mission_completed(mission.code);
        Debug.Log(mission.code);
        if (completed != null) completed(mission);
    }

    public enum RefillRetcode
    {
        done,
        pool_is_empty,
        not_needed,
    }

    /// <summary>
    /// Fills one empty line from the pool and creates that line's counter at the same index.
    /// </summary>
    RefillRetcode refill_line(int id_line)
    {
        if (m_lines[id_line] != null) return RefillRetcode.not_needed;
        Mission m = get_new_mission();
        if (m == null) return RefillRetcode.pool_is_empty;
        m_lines[id_line] = m;
        MissionCounters.missions[id_line] = MissionCounters.create(m.code);
        return RefillRetcode.done;
    }

    /// <summary>
    /// True only when all three lines are empty and the pool offers nothing for the current rank
    /// and audience.
    /// </summary>
    bool pool_needs_refill()
    {
        int count = 0;

        for (int i = 0; i < 3; i++)
        {
            if (m_lines[i] == null) count++;
        }
        if (count < 3) return false;

        return get_possible_missions().Count == 0;
    }

    public void refill_missions()
    {
        bool has_done = false;
        // Each pass fills every empty line. If that still leaves all three lines empty and nothing
        // fits, the pool is reloaded from mission_def and the pass repeats; otherwise the loop
        // stops.
        while (true)
        {
            for (int i = 0; i < 3; i++)
            {
                switch (refill_line(i))
                {
                    case RefillRetcode.done: has_done = true; break;
                    case RefillRetcode.not_needed: break;
                    case RefillRetcode.pool_is_empty: break;
                }
            }

            if (pool_needs_refill()) missions_pool = new List<Mission>(mission_def);
            else break;
        }

        // Saves only if at least one line was filled.
        if (has_done) save();
    }

    List<Mission> get_possible_missions()
    {
        int lv_min = 1;
        int lv_max = 3;
        MissionAudience audience = MissionAudience.all;
        // Below rank 10, ranks 1–2 draw only 1-star missions, ranks 3–6 draw up to 2 stars and
        // ranks 7–9 up to 3. The audience is limited to aliens unless the account has the marker
        // "idCusto05". From rank 10 on, any audience and 1 to 3 stars qualify.
        if (Rank < 10)
        {
            if (!Game.Instance.m_account.test_marker("idCusto05")) audience = MissionAudience.aliens;
            switch (Rank)
            {
                case 1:
                case 2:
                    lv_min = 1; lv_max = 1; break;
                case 3:
                case 4:
                case 5:
                case 6:
                    lv_min = 1; lv_max = 2; break;
                default:
                    lv_min = 1; lv_max = 3; break;
            }
        }

        List<Mission> list_p = new List<Mission>();
        foreach (Mission p in missions_pool)
        {
            if (p.stars < lv_min) continue;
            if (p.stars > lv_max) continue;
            // A mission passes when either the filter or the mission's audience is all, or when
            // the two audiences match.
            if (audience != MissionAudience.all && p.audience != MissionAudience.all && p.audience != audience) continue;
            list_p.Add(p);
        }

        return list_p;
    }

    private Mission get_new_mission()
    {
        if (missions_pool.Count == 0) return null;

        List<Mission> list_p = get_possible_missions();
        if (list_p.Count == 0) return null;

        // Random.Range with int bounds excludes the upper bound, so the result is always a valid
        // index of list_p.
        Mission m = list_p[UnityEngine.Random.Range(0, list_p.Count)];
        missions_pool.Remove(m);
        return m;
    }

    public int Stars
    {
        get { return acquiered_stars; }
        set
        {
            // Measured with the old rank, before the star total changes.
            int old_overstars = this.OverStars;
            acquiered_stars = value;

            int new_rank = Rank;
            bool changed_rank = (new_rank != current_rank);
            if (changed_rank)
            {
                // The bonus belongs to the rank being left and is paid once per change, whatever
                // the number of ranks crossed; the account is then flagged dirty.
                Game.Instance.m_account.Coins += (uint)m_BonusToNext[current_rank];
                Game.Instance.m_account_dirty = true;

                current_rank = new_rank;
                if (changedRank != null) changedRank(current_rank);
                Achievements.new_rank(current_rank);
            }

            int new_overstars = this.OverStars;
            bool changed_overstars = (new_overstars != old_overstars) || changed_rank;
            if (changed_overstars && changedStars != null)
            {
                // After a rank change the event reports a starting value of 0, because
                // old_overstars was measured from the previous rank's threshold.
                changedStars(changed_rank ? 0 : old_overstars, new_overstars);
            }
        }
    }

    public int Rank { get { return get_rank(acquiered_stars); } }
    public int OverStars { get { return (acquiered_stars - m_threshold[current_rank]); } }
    /// <summary>
    /// Stars from the current rank's threshold to the next one. At rank 100 the index is clamped to
    /// 100, so the result is 0.
    /// </summary>
    public int NeededStars { get { return m_threshold[Mathf.Min(100, current_rank + 1)] - m_threshold[current_rank]; } }
    public Mission[] Missions { get { return m_lines; } }
    public Mission[] Completions { get { return m_completions; } }
    public bool HasCompletions { get { for (int i = 0; i < 3; i++) if (m_completions[i] != null) return true; return false; } }
    public void ClearCompletions() { for (int i = 0; i < 3; i++) m_completions[i] = null; }

    public void load()
    {
        // With no saved grade, the state built by init is stored instead and loading stops.
        GradeSaveData data = Game.Instance.m_account.m_grade;
        if (data == null)
        {
            save();
            return;
        }

        Dictionary<MissionCode, Mission> dico = new Dictionary<MissionCode, Mission>();
        // Dictionary.Add throws on a duplicate code in mission_def, and the lookups below throw if
        // a saved code is no longer defined.
        foreach (Mission m in mission_def) dico.Add(m.code, m);

        acquiered_stars = data.m_stars;
        // Rank is assigned directly, so no bonus is paid and no events fire. Rank reads
        // m_threshold, which init fills.
        current_rank = Rank;
        missions_pool = new List<Mission>();
        foreach (MissionCode k in data.m_pool) missions_pool.Add(dico[k]);
        for (int i = 0; i < data.m_missions.Length; i++)
        {
            MissionCode mc = data.m_missions[i];
            int mi = data.m_states[i];
            m_lines[i] = dico[mc];
            MissionCounters.missions[i] = MissionCounters.create(mc);
            // create can return null for a code, and in that case the saved progress for the line
            // is dropped.
            if (MissionCounters.missions[i] != null) MissionCounters.missions[i].counter = mi;
        }
        // Lines past the saved ones were empty when saved.
        for (int i = data.m_missions.Length; i < 3; i++) { m_lines[i] = null; MissionCounters.missions[i] = null; }
    }

    public void save()
    {
        GradeSaveData data = new GradeSaveData();
        List<MissionCode> mission_codes = new List<MissionCode>();
        List<int> states = new List<int>();

        // Only non-empty lines are written, which keeps m_missions and m_states parallel. An empty
        // line in the middle is skipped, so later missions move to lower lines on load.
        for (int i = 0; i < 3; i++)
        {
            Mission m = m_lines[i];
            MissionCounter c = MissionCounters.missions[i];
            if (m != null)
            {
                mission_codes.Add(m.code);
                // A mission line with no counter is saved with a progress of 0.
                states.Add(c != null ? c.counter : 0);
            }
        }
        List<MissionCode> remain_codes = new List<MissionCode>();
        foreach (Mission m in missions_pool) remain_codes.Add(m.code);

        data.m_stars = acquiered_stars;
        data.m_missions = mission_codes.ToArray();
        data.m_states = states.ToArray();
        data.m_pool = remain_codes.ToArray();
        Game.Instance.m_account.m_grade = data;
        Game.Instance.m_account_dirty = true;
    }

    /// <summary>
    /// Saves only when a counter has finished or its value differs from the saved snapshot.
    /// </summary>
    public void refresh()
    {
        bool diff = false;
        for (int i = 0; i < 3; i++)
        {
            MissionCounter c = MissionCounters.missions[i];
            if (c != null && c.f_completed)
            {
                // The counter is cleared before completion runs, so the same finish is not handled
                // again on the next frame.
                MissionCounters.missions[i] = null;
                completion(m_lines[i]);
                diff = true;
            }
            else if (c != null)
            {
                MissionCode mc = m_lines[i].code;
                GradeSaveData data = Game.Instance.m_account.m_grade;
                // A line beyond the saved ones counts as a change.
                if (data.m_states.Length <= i || data.m_missions[i] != mc || data.m_states[i] != c.counter) diff = true;
            }
        }

        if (diff) save();
    }

    public void init()
    {
        compose_thresholds();
        // A new user starts from no star at rank 1; set directly, so no rank bonus is paid.
        acquiered_stars = 0;
        current_rank = 1;
        missions_pool = new List<Mission>(mission_def);
        for (int i = 0; i < 3; i++)
        {
            // Rank is 1 at this point, so only 1-star missions can be drawn; if none fits, the
            // line stays empty and has no counter.
            Mission m = get_new_mission();
            MissionCounter c = m != null ? MissionCounters.create(m.code) : null;
            m_lines[i] = m;
            MissionCounters.missions[i] = c;
        }
        f_init_done = true;
    }

    void Update()
    {
        if (f_init_done) refresh();
    }
}
