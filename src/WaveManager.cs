/*
 * Holds editor-authored unit slots, squads and waves as serialized arrays, and at play time runs
 * one coroutine timeline that drives the game. The timeline picks a wave, spawns each squad's unit
 * entries from the Cache pool with their relative delays, then waits for the field to clear before
 * the next wave. Edits go through Add, Remove and Sort methods that rebuild the arrays, while the
 * public getters hand out copies. All waits count the team's delta time and freeze while any pause
 * cause bit is set. Spawned units are tracked in m_CurrentUnits until their OnUnitDestroy event
 * removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class WaveManager : MonoBehaviour {

	[SerializeField, HideInInspector]
	internal wave.UnitSlot[] m_UnitSlots;

	[SerializeField, HideInInspector]
	internal wave.Squad[] m_Squads;

	[SerializeField, HideInInspector]
	internal wave.Wave[] m_Waves;

	public int m_UiMaxWaveForSliders = 200;

	[SerializeField]
	private Team m_Team;

	protected bool m_IsPlaying;
	/// <summary>
	/// One bit per pause cause (1u &lt;&lt; cause), so causes 0 to 31 can overlap independently.
	/// </summary>
	protected uint m_PauseMask;

	public float m_Speed;
	public float m_SpeedIncreaseRatio;
	public float m_SpeedIncreaseAddition;
	public float m_SpeedIncreaseTooEasy;

	/// <summary>
	/// A wave is a boss wave when the wave counter is a multiple of this. It must be nonzero
	/// because it is used as a modulo divisor.
	/// </summary>
	public int m_BossWavePeriodicity;
	protected int m_WaveCounter;

	public float m_MaxInterSquadTime;
	public float m_MinInterSquadTime;
	public float m_InterSquadTimeMultiplier;

	public float m_FirstWaveDelay;
	public float m_MaxInterWaveTime;
	public float m_MinInterWaveTime;
	public float m_InterWaveTimeMultiplier;
    public float m_InterWaveDelayAfterBoss;

	public bool m_DebugSquadSequence;

	/// <summary>
	/// Evaluated at the wave counter after each wave, and the result is stored in m_Speed.
	/// </summary>
	public AnimationCurve m_SpeedCurve;

	protected float m_InterSquadTime;
	protected float m_InterWaveTime;
	
	protected int m_NumEntries;
	protected int m_CurrentEntryIndex;
	
	protected int m_NumSquads;
	protected int m_CurrentSquadIndex;
	protected wave.Squad m_CurrentSquad;
	protected float m_LastSquadTime;

	protected wave.Wave m_CurrentWave;
	protected float m_LastWaveTime;

	protected float m_Timer;
	
	/// <summary>
	/// Units spawned by Run or passed to Register, removed again by UnitDestroyHandler.
	/// </summary>
	internal ArrayList m_CurrentUnits;

	protected Coroutine m_Timeline;

    internal int m_numLateDeads;
    /// <summary>
    /// Read after every squad to choose fast mode, and halved each time they are read.
    /// </summary>
    internal int m_numEarlyDeads;

	#region events

	public delegate void WaveSpawnDelegate(WaveManager sender, wave.Wave wave);
	public event WaveSpawnDelegate OnWaveSpawn;
	
	public delegate void SquadSpawnDelegate(WaveManager sender, wave.Squad squad);
	public event SquadSpawnDelegate OnSquadSpawn;
	
	public delegate void UnitSpawnDelegate(WaveManager sender, Unit unit);
	public event UnitSpawnDelegate OnUnitSpawn;

	#endregion

	private static Weak<WaveManager> s_instance;

	public static WaveManager Instance {
		get {
			// Cached reference first, then a lookup of the object named "wavemanager".
			WaveManager retour = s_instance;
			if (retour==null)
			{
				try
				{
				retour = GameObject.Find("wavemanager").GetComponent<WaveManager>();
				s_instance = retour;
				}
				catch
				{}
			}
			return retour;
		}
	}

	public Team Team {
		get {
			return m_Team;
		}
		
		set {
			m_Team = value;
		}
	}



	public wave.UnitSlot[] UnitSlots {
		get {
			// With no slots yet an empty array is returned. Otherwise callers get a copy, so
			// changing it does not touch the stored array.
			if (m_UnitSlots == null) {
				return new wave.UnitSlot[0];
			}
			
			wave.UnitSlot[] retour = new wave.UnitSlot[m_UnitSlots.Length];
			Array.Copy(m_UnitSlots, retour, m_UnitSlots.Length);
			
			return retour;
		}
	}

	public int NumUnits {
		get {
			// Unlike UnitSlots, this reads the array directly, so it needs at least one AddUnit
			// first.
			return m_UnitSlots.Length;
		}
	}
	
	public void AddUnit(Unit unit) {
		// Verifie que le unit n'est pas la.
		foreach (wave.UnitSlot us in UnitSlots) {
			if (us.Unit.GetType() == unit.GetType()) {
				return;
			}
		}
		
		wave.UnitSlot newUS = new wave.UnitSlot(unit);
		if (m_UnitSlots == null) {
			m_UnitSlots = new wave.UnitSlot[]{newUS};
		} else {
			Array.Resize(ref m_UnitSlots, m_UnitSlots.Length + 1);
			m_UnitSlots[m_UnitSlots.Length - 1] = newUS;
		}
		
		// Keeps the slots ordered by UnitSlotComparator after every addition.
		SortUnits();
	}
	
	public void SortUnits() {
		Array.Sort(m_UnitSlots, new wave.UnitSlotComparator());
	}
	
	public void RemoveUnitSlot(string id) {
		for (int i = 0; i < m_UnitSlots.Length; ++i) {
			if (m_UnitSlots[i].m_Id.Equals(id)) {
				// Remove US
				wave.UnitSlot[] newUSList = new wave.UnitSlot[m_UnitSlots.Length - 1];
				// Example: 4 slots and a match at i=1 copy slot 0, then slots 2 and 3 into
				// positions 1 and 2.
				Array.Copy(m_UnitSlots, 0, newUSList, 0, i);
				Array.Copy(m_UnitSlots, i + 1, newUSList, i, newUSList.Length - i);
				m_UnitSlots = newUSList;
				
				// Remove les unites en relation dans les entry
				foreach (wave.Squad s in m_Squads) {
					foreach (wave.UnitEntry ue in s.Entries) {
						if (ue.m_UnitId.Equals(id)) {
							s.RemoveEntry(ue);
						}
					}
				}
				
				return;
			}
		}
	}

	/// <summary>
	/// Linear search by id that returns null when no slot matches.
	/// </summary>
	public wave.UnitSlot GetUnitSlot(string id) {
		foreach (wave.UnitSlot us in m_UnitSlots) {
			if (us.Id.Equals(id)) {
				return us;
			}
		}
		return null;
	}

	public wave.Squad[] Squads {
		get {
			if (m_Squads == null) {
				return new wave.Squad[0];
			}
			
			wave.Squad[] retour = new wave.Squad[m_Squads.Length];
			Array.Copy(m_Squads, retour, m_Squads.Length);
			
			return retour;
		}
	}

	public int NumSquads {
		get {
			return m_Squads.Length;
		}
	}
	
	public wave.Squad AddSquad() {
		wave.Squad s = new wave.Squad();
		
		if (m_Squads == null) {
			m_Squads = new wave.Squad[]{s};
		} else {
			Array.Resize(ref m_Squads, m_Squads.Length + 1);
			m_Squads[m_Squads.Length - 1] = s;
		}
		
		return s;
	}

	public void SortSquads() {
		Array.Sort(m_Squads, new wave.SquadComparator());
	}
	
	public void RemoveSquad(wave.Squad squad) {
		if (m_Squads == null) {
			return;
		}
		
		int i = Array.IndexOf(m_Squads, squad);
		if (i >= 0) {
			wave.Squad[] newList = new wave.Squad[m_Squads.Length - 1];
			Array.Copy(m_Squads, 0, newList, 0, i);
			Array.Copy(m_Squads, i + 1, newList, i, newList.Length - i);
			m_Squads = newList;
			
			// Remove les squad dans les Wave
			foreach (wave.Wave w in m_Waves) {
				w.RemoveSquad(squad);
			}
		}
	}

	/// <summary>
	/// Only squads whose WaveFrom to WaveTo range includes the current wave counter, with both ends
	/// inclusive. For example, 3 to 7 applies on waves 3 through 7.
	/// </summary>
	public wave.Squad GetSquadIfApplicable(string id) {
		foreach (wave.Squad squad in m_Squads) {
			if (squad.WaveFrom > m_WaveCounter) {
				continue;
			}
			
			if (squad.WaveTo < m_WaveCounter) {
				continue;
			}
			
			if (squad.Id.Equals(id)) {
				return squad;
			}
		}
		return null;
	}

	/// <summary>
	/// Same search by id with no wave range check.
	/// </summary>
	public wave.Squad GetSquad(string id) {
		foreach (wave.Squad squad in m_Squads) {
			if (squad.Id.Equals(id)) {
				return squad;
			}
		}
		return null;
	}

	public wave.Wave[] Waves {
		get {
			if (m_Waves == null) {
				return new wave.Wave[0];
			}
			
			wave.Wave[] retour = new wave.Wave[m_Waves.Length];
			Array.Copy(m_Waves, retour, m_Waves.Length);
			
			return retour;
		}
	}

	public int NumWaves {
		get {
			return m_Waves.Length;
		}
	}
	
	public wave.Wave AddWave() {
		wave.Wave w = new wave.Wave(this);
		
		if (m_Waves == null) {
			m_Waves = new wave.Wave[]{w};
		} else {
			Array.Resize(ref m_Waves, m_Waves.Length + 1);
			m_Waves[m_Waves.Length - 1] = w;
		}
		
		return w;
	}

	public void SortWaves() {
		Array.Sort(m_Waves, new wave.WaveComparator());
	}
	
	public void RemoveWave(wave.Wave wave) {
		if (m_Waves == null) {
			return;
		}
		
		int i = Array.IndexOf(m_Waves, wave);
		if (i >= 0) {
			// global:: is needed because the parameter named wave hides the wave namespace here.
			global::wave.Wave[] newList = new global::wave.Wave[m_Waves.Length - 1];
			Array.Copy(m_Waves, 0, newList, 0, i);
			Array.Copy(m_Waves, i + 1, newList, i, newList.Length - i);
			m_Waves = newList;
		}
	}

	/// <summary>
	/// The last wave chosen, excluded by the strictest pass so the same wave does not repeat twice
	/// in a row.
	/// </summary>
	private wave.Wave previous_wave;
	/// <summary>
	/// Same relaxation scheme as RandomWave, except that every pass above 0 also requires
	/// UseAsDebug.
	/// </summary>
	private wave.Wave RandomWaveDebug(bool boss)
    {
        List<wave.Wave> onlydebugwaves = new List<wave.Wave>();
        
        for (int trylessrestrictive =5; trylessrestrictive >= 0 && onlydebugwaves.Count==0; trylessrestrictive--)
        {
            foreach (wave.Wave w in m_Waves)
            {
                if (!w.UseAsDebug && trylessrestrictive>=1 )
                    continue;
                
                if (w.WaveFrom > m_WaveCounter && trylessrestrictive >= 2)
                    continue;
                
                if (w.WaveTo < m_WaveCounter && trylessrestrictive >= 3)
                    continue;
                
                if (w.Boss != boss && trylessrestrictive >= 4)
                    continue;
                
                if (w==previous_wave && trylessrestrictive >= 5)
                    continue;

                onlydebugwaves.Add(w);
            }
            if (onlydebugwaves.Count==0)
            {
                Debug.LogError("WaveManager contains ill data, trying less restrictive constraints....");
            }
        }
        int c = onlydebugwaves.Count;
        
        int i = UnityEngine.Random.Range(0, c);
        if (c == 0)
        {
            if (previous_wave.Boss == boss && previous_wave.WaveFrom <= m_WaveCounter && previous_wave.WaveTo >= m_WaveCounter)
            {
                return previous_wave;
            }
            else
            {
                Debug.LogError("WaveManager contains ill data, choosing a random wave to keep game running ....");
                c = m_Waves.Length;
                i = UnityEngine.Random.Range(0, c);
                previous_wave = m_Waves[i];
                return previous_wave;
            }
        }

        previous_wave = onlydebugwaves[i];
        return previous_wave;
    }
	public wave.Wave RandomWave(bool boss) {
        List<wave.Wave> onlyvalidwaves = new List<wave.Wave>();

        // Passes relax step by step and stop at the first one that yields a wave. Pass 5 checks
        // range, boss match and no repeat. Pass 4 allows a repeat. Pass 3 ignores boss. Pass 2
        // keeps only the WaveFrom bound. Passes 1 and 0 accept every wave.
        for (int trylessrestrictive = 5; trylessrestrictive >= 0 && onlyvalidwaves.Count == 0; trylessrestrictive--)
        {
            foreach (wave.Wave w in m_Waves)
            {
                if (w.WaveFrom > m_WaveCounter && trylessrestrictive >= 2)
                    continue;

                if (w.WaveTo < m_WaveCounter && trylessrestrictive >= 3)
                    continue;

                if (w.Boss != boss && trylessrestrictive >= 4)
                    continue;

                if (w == previous_wave && trylessrestrictive >= 5)
                    continue;

                onlyvalidwaves.Add(w);
            }
            if (onlyvalidwaves.Count == 0)
            {
                Debug.LogError("WaveManager contains ill data, trying less restrictive constraints....");
            }
        }
        // Zero only when m_Waves holds no waves at all, since the last passes accept every wave.
        int c = onlyvalidwaves.Count;

        int i = UnityEngine.Random.Range(0, c);
        if (c == 0)
        {
            if (previous_wave.Boss == boss && previous_wave.WaveFrom <= m_WaveCounter && previous_wave.WaveTo >= m_WaveCounter)
            {
                return previous_wave;
            }
            else
            {
                Debug.LogError("WaveManager contains ill data, choosing a random wave to keep game running ....");
                c = m_Waves.Length;
                i = UnityEngine.Random.Range(0, c);
                previous_wave = m_Waves[i];
                return previous_wave;
            }
        }

        previous_wave = onlyvalidwaves[i];
		return previous_wave;
	}

	public bool IsPlaying {
		get {
			return m_IsPlaying;
		}
	}

	public bool IsPause {
		get {
			// True while any cause bit is set.
			return (m_PauseMask != 0);
		}
	}

    public float DeltaTime {
        get {
        	// Elapsed time per frame as kept by Timer for this manager's team; every wait in the
        	// timeline counts down by it.
        	return Timer.get_deltatime(this.Team);
        }
    }

	void Awake() {
		m_CurrentUnits = new ArrayList();
	}
	
	void Start() {
		// The timeline starts by itself as soon as the object is live.
		Play();
	}

	public void Play() {
    	// The guard stops a second Play from starting a parallel timeline. Stop clears it, and a
    	// later Play restarts Run from wave 1.
    	if (m_Timeline == null) {
    		m_IsPlaying = true;
   			m_Timeline = StartCoroutine(Run());
    	}
	}
	
	public void Stop() {
		m_IsPlaying = false;
		// Also kills any pending Wait coroutines, not just the timeline.
		StopAllCoroutines();
		m_Timeline = null;
	}
	
	public void Pause(int cause) {
		// Engines are muted only on the change from unpaused to paused. Example: Pause(0) then
		// Pause(2) sets the mask to 1 then 5 and mutes once; Resume(0) leaves 4 and stays paused;
		// Resume(2) reaches 0 and unmutes.
		if (!IsPause) {
			Debug.Log("wavemanager pause");
			MuteEngines(true);
		}
		m_PauseMask |= 1u << cause;
	}
	
	public void Resume(int cause) {
		m_PauseMask &= ~(1u << cause);
		if (!IsPause) {
			Debug.Log("wavemanager resume");
			MuteEngines(false);
		}
	}
	
	private Coroutine Wait(float time) {
		// Returning the Coroutine lets Run yield on it and resume only when the countdown ends.
		return StartCoroutine(WaitCoroutine(time));
	}
	
	IEnumerator WaitCoroutine(float time) {
		// The loop runs while time is non-negative, so even Wait(0) takes at least one frame. The
		// countdown freezes while paused.
		while (time >= 0) {
			if (!IsPause) {
				time -= DeltaTime;
			}
			yield return null;
		}
	}
	
	IEnumerator Run() {
		// A multiplier of 1 or more starts at the minimum gap, anything lower at the maximum.
		m_InterWaveTime = (m_InterWaveTimeMultiplier >= 1.0f) ? m_MinInterWaveTime : m_MaxInterWaveTime;
		m_InterSquadTime = (m_InterSquadTimeMultiplier >= 1.0f) ? m_MinInterSquadTime : m_MaxInterSquadTime;
		
		m_WaveCounter = 0;
		
		yield return Wait(m_FirstWaveDelay);
		
		bool f_faster = false;
		
		while (m_IsPlaying) {
			// Pre-increment makes the first wave number 1. With a periodicity of 4, waves 4, 8, 12
			// and so on are boss waves.
			bool f_boss = (++m_WaveCounter % m_BossWavePeriodicity) == 0;

			global::wave.Wave wave = RandomWave(f_boss);
			
			if (OnWaveSpawn != null) {
				OnWaveSpawn(this, wave);
			}
			string wavename = "W: " + wave.Name;
			if (wave.Boss)
				wavename+=" (boss)";
			else
				wavename+=string.Empty;

			// Line breaks are stripped so the label stays on one line.
			UI.Item<UIText>("CurrentWave").m_text = wavename.ToUpper().Replace("\n", string.Empty).Replace("\r", string.Empty);
			
			int numSquads = wave.NumSquads;
			int squadIndex = 0;

			MissionCounters.on_new_wave();
			Achievements.start_wave();
			
			while (squadIndex < numSquads) {
				global::wave.Squad squad = wave.GetSquad(squadIndex);
				
				if (squad == null) {
					++squadIndex;
					continue;
				}

				if (OnSquadSpawn != null) {
					OnSquadSpawn(this, squad);
				}

				UI.Item<UIText>("CurrentSquad").m_text = "S: " + squad.Name.ToUpper().Replace("\n", string.Empty).Replace("\r", string.Empty);
				
				squad.SortUnits(this);
				
				int numEntries = squad.NumEntries;
				int entryIndex = 0;

				while (entryIndex < numEntries) {
					// Speed is reapplied before every spawn, so a change to m_Speed takes effect
					// at the next unit.
					Timer.set_speed(Team,m_Speed);
					global::wave.UnitEntry entry = squad.GetEntry(entryIndex);

					global::wave.UnitSlot unitSlot = GetUnitSlot(entry.m_UnitId);

					Unit unit;
					// True means a pooled unit was reused. Start is resent after setup further
					// down, because Unity does not call it again for such objects. The scale is
					// copied from the prefab.
					bool f_start = Cache.Instance<Unit>(unitSlot.Unit,out unit);
					unit.transform.localScale = unitSlot.Unit.transform.localScale;

					unit.m_AutoSpawnPosition = entry.m_AutoSpawnPosition;
					unit.m_SpawnPosition = entry.m_SpawnPosition;
					unit.Membership.Team = Team;

					UnitColor uc = entry.m_Color;
					if (uc == UnitColor.None) {
						// An entry without a color gets Green or Red, each with about even odds.
						uc = UnityEngine.Random.value > 0.5f ? UnitColor.Green : UnitColor.Red;
					}
					unit.Membership.Color = uc;
					m_CurrentUnits.Add(unit);
					// The handler removes the unit from m_CurrentUnits, which is what lets
					// AllUnitDead end the wave.
					unit.OnUnitDestroy += UnitDestroyHandler;

					if (OnUnitSpawn != null) {
						OnUnitSpawn(this, unit);
					}
					if (f_start) {
						unit.SendMessage("Start",SendMessageOptions.DontRequireReceiver);
					}
					
					if (entryIndex < numEntries - 1) {
						global::wave.UnitEntry nextEntry = squad.GetEntry(entryIndex + 1);
						// Entry delays are offsets within the squad, so the wait is the gap to the
						// next entry. Delays 0, 1.5 and 4 give waits of 1.5 then 2.5, or 0.75 then
						// 1.25 in fast mode. The last entry and gaps of zero or less do not wait.
						float interUnitTime = nextEntry.m_Delay - entry.m_Delay;
						if (f_faster) {
							interUnitTime /= 2;
						}
						if (interUnitTime > 0) {
							yield return Wait(interUnitTime);
						}
					}
					
					++entryIndex;
				}

                int totaldeads = m_numLateDeads + m_numEarlyDeads;
                if (totaldeads >= 10)
                {
                    // Once at least 10 deaths are counted, fast mode turns on if late deaths make
                    // up under 10 percent. Example: 1 late and 11 early gives 1/12, about 0.083,
                    // so fast. Halving to 0 and 5 then makes older deaths weigh less.
                    f_faster = ((float)m_numLateDeads / totaldeads) < 0.1f;
                    if (f_faster) Debug.Log("WM : fast mode"); else Debug.Log("WM : normal mode");
                    m_numEarlyDeads /= 2;
                    m_numLateDeads /= 2;
                }

				// Fast mode drops the gap between squads altogether.
				if (!f_faster)
					yield return Wait(m_InterSquadTime);
				
				++squadIndex;
			}
			
			// Sets the speed for the next wave from the curve at the wave just spawned.
			m_Speed = m_SpeedCurve.Evaluate(m_WaveCounter);
			Debug.Log(string.Format("wave {0} speed {1}", m_WaveCounter, m_Speed));

			float t = m_InterWaveTime;
			// The inter-wave countdown keeps running while the field clears. Example: a 5 s gap
			// with the last unit dying after 3 s leaves 2 s to wait, plus
			// m_InterWaveDelayAfterBoss after a boss wave. Fast mode skips what is left.
			while (!AllUnitDead()) {
				yield return null;
				if (!IsPause) {
					t -= DeltaTime;
				}
			}
			
			if (f_boss) {
				t += m_InterWaveDelayAfterBoss;
			}
			
			if (t > 0 && !f_faster)
				yield return Wait(t);
		}
	}

	/// <summary>
	/// Gives units spawned outside the timeline the same tracking and spawn event, so waves also
	/// wait for them.
	/// </summary>
	public void Register(Unit u) {
		m_CurrentUnits.Add(u);
		u.OnUnitDestroy += UnitDestroyHandler;
		
		if (OnUnitSpawn != null) {
			OnUnitSpawn(this, u);
		}
	}

	protected bool AllUnitDead() {
		foreach (Unit unit in m_CurrentUnits) {
			// Unity's null check makes destroyed units count as dead even while they are still in
			// the list.
			if (unit != null) {
				return false;
			}
		}
		return true;
	}
	
	protected void MuteEngines(bool mute) {
		foreach (Unit unit in m_CurrentUnits) {
			// Only looping sources are muted, plus those on every Raid in the scene.
			if (unit != null && unit.audio != null && unit.audio.loop) {
				unit.audio.mute = mute;
			}
		}
		foreach (Raid r in FindObjectsOfType(typeof(Raid))) {
			if (r != null && r.audio != null && r.audio.loop) {
				r.audio.mute = mute;
			}
		}
	}
	
	private void UnitDestroyHandler(Unit unit) {
		m_CurrentUnits.Remove(unit);
	}
	
	public void KillAll() {
		// Kills go through each unit's Damageable rather than destroying the objects directly.
		foreach (Unit unit in m_CurrentUnits) {
			if (unit != null && unit.Damageable != null) {
				unit.Damageable.Kill();
			}
		}
	}

}
