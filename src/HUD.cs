/*
 * Drives the in-game heads-up display: five ability buttons, score and credit labels, base health
 * gauges, and the combo and boss-wave banners. Awake builds the buttons and listens for account
 * changes; Start hooks the base, score, combo, wave and storm events and resets both team timers.
 * On visible frames, Update first turns presses into abilities, then refreshes every button's
 * charge gauge, the combo and ultimate countdowns and the combo ratio label. Storm and stop
 * buttons are locked while their effect runs, so their charge stays empty until the storm-ended
 * event or the freeze timeout unlocks them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUD : MonoBehaviour
{
	public enum ButtonType
	{
		storm,
		stop,
		raid,
		repair
	}

	/// <summary>
	/// One ability button. Its charge runs from 0 to 1 and refills over m_cooldown seconds. It is
	/// clickable only when fully charged, unlocked, and with uses left, where uses are the smaller
	/// of its own activations and the account counter named by m_marker.
	/// </summary>
	public class Bouton
	{
		private UIBaseItem m_cadre;
		private UIBaseItem m_icon;

		private UIText m_number;
		private UIBaseItem m_jauge;
		private UIImage m_level;

		/// <summary>
		/// Name of the account counter that limits uses; null means only m_activations limits them.
		/// </summary>
		private string m_marker;
		private float m_cooldown;
		private float m_charge;
		private int m_activations;

		private bool m_locked;
		public bool Locked {
			get { return m_locked; }
			set { m_locked = value; }
		}
		public int Activations {
			get { return m_activations; }
			set { m_activations = value; }
		}
		
		public float CoolDown {
			get { return m_cooldown; }
			set { m_cooldown = value; }
		}
		
		/// <summary>
		/// For name "ItemRaid" this binds frame "CaseItemRaid", icon "ItemRaid" and label
		/// "NbItemRaid", plus the frame's "jauge" and "jauge level" children; the "Case" frame name
		/// is what HUD.Update matches presses against.
		/// </summary>
		private void link(string name)
		{
			m_cadre = UI.Item("Case" + name);
			m_icon = UI.Item(name);
			
			m_number = UI.Item<UIText>("Nb" + name);

			m_jauge = UI.SubItem<UIBaseItem>(m_cadre, "jauge");
			m_level = UI.SubItem<UIImage>(m_cadre, "jauge level");
		}

		/// <summary>
		/// Counter-limited button with no cooldown: update forces its charge back to full every
		/// frame, so only the use count gates it.
		/// </summary>
		public void init(string uiname, string marker, int num_activation)
		{
			link(uiname);
			m_marker = marker;
			m_cooldown = 0.0f;
			m_charge = 1.0f;
			m_activations = num_activation;
		}

		/// <summary>
		/// Cooldown button with unlimited activations; update_cooldowns may later replace the
		/// cooldown or set activations to 0.
		/// </summary>
		public void init(string uiname, float cooldown)
		{
			link(uiname);
			m_marker = null;
			m_cooldown = cooldown;
			m_charge = 1.0f;
			m_activations = int.MaxValue;
		}

		/// <summary>
		/// Empties the charge so update starts refilling it; activations stop at 0 and never go
		/// negative.
		/// </summary>
		public void push()
		{
			m_charge = 0.0f;
			if(m_activations > 0) m_activations--;
		}

		public void update()
		{
			if(Game.Instance.m_account == null) return;

			// Example raid button: activations 1 and an airstrike counter of 3 give num_tot 1;
			// after one push activations is 0, so num_tot is 0 and the button stays off even with
			// counters left.
			int num_uses = m_marker != null ? Game.Instance.m_account.get_counter(m_marker) : int.MaxValue;
			int num_tot = Mathf.Min(m_activations, num_uses);

			// A zero or negative cooldown means always full, which also keeps the division below
			// from using a zero cooldown.
			if(m_cooldown <= 0.0f) m_charge = 1.0f;

			if(m_charge < 1.0f)
			{
				if (!Locked)
				{
					// Each step adds delta / cooldown, so with cooldown 40 the charge is full
					// after 40 seconds of Timer time; while Locked the charge holds where it is.
					m_charge = Mathf.Min(1.0f, m_charge + Timer.get_deltatime(Team.None) / m_cooldown);
				}
				m_cadre.m_clickable = false;
				m_icon.enabled = false;
				if(m_number) m_number.m_text = num_uses.ToString();

				if(m_jauge)
				{
					// The gauge grows with charge: at 0.5 the level image is 29 wide and its y is
					// 16.
					int width = (int)(58 * m_charge);
					int y = (int)(32 * m_charge);

					m_jauge.enabled = true;
					m_level.m_imageRect.y = y;
					m_level.m_imageRect.width = width;

					m_level.SetDirtyContent(false);
				}
			}
			else if(num_tot > 0 && !Locked)
			{
				m_cadre.m_clickable = true;
				m_icon.enabled = true;
				if(m_number) m_number.m_text = num_uses.ToString();
				if(m_jauge) m_jauge.enabled = false;
			}
			else
			{
				m_cadre.m_clickable = false;
				m_icon.enabled = false;
				if(m_number) m_number.m_text = num_uses.ToString();
				if(m_jauge) m_jauge.enabled = false;
			}
		}
	}

	/// <summary>
	/// Indices 0 to 3 follow ButtonType; index 4 is the right repair button, reached as repair + 1.
	/// </summary>
	Bouton[] m_boutons;

	UIImage[] m_guicombo = new UIImage[3];
	UIBaseItem m_ultimate;
	float m_ultimate_cntdn;
	float m_combo_count_down;
	UIText m_combo;

	void bindings()
	{
		m_boutons = new Bouton[5];
		for(int i = 0; i < 5; i++)
		{
			m_boutons[i] = new Bouton();
		}

		m_boutons[0].init("ItemOrage", 35.0f);
		m_boutons[1].init("ItemStop", 40.0f);
		m_boutons[2].init("ItemRaid", "airstrike", 1);
		m_boutons[3].init("ItemReparationGauche", 40.0f);
		m_boutons[4].init("ItemReparationDroite", 40.0f);
		// With an account loaded, this overrides the cooldowns given to init for the stop, storm
		// and both repair buttons.
		update_cooldowns();

		m_ultimate = UI.SubItem<UIBaseItem>(this, "UltimateAffichage");
		m_ultimate.enabled = false;
	}

	/// <summary>
	/// Picks each button's cooldown from the best owned equipment tier, checking the highest tier
	/// first. With no tier owned, activations drop to 0 so the button stays disabled. Called again
	/// when the account changes.
	/// </summary>
	public void update_cooldowns()
	{
		Stockage.Account player_account = Game.Instance.m_account;
		if(player_account == null) return;

		Bouton b = m_boutons[(int)ButtonType.stop];

		b.Activations = int.MaxValue;
		if(player_account.test_marker("idEquipment06")) b.CoolDown = 30.0f;
		else if(player_account.test_marker("idEquipment05")) b.CoolDown = 35.0f;
		else if(player_account.test_marker("idEquipment04")) b.CoolDown = 40.0f;
		else b.Activations = 0;

		b = m_boutons[(int)ButtonType.storm];
		b.Activations = int.MaxValue;
		if(player_account.test_marker("idEquipment09")) b.CoolDown = 25.0f;
		else if(player_account.test_marker("idEquipment08")) b.CoolDown = 30.0f;
		else if(player_account.test_marker("idEquipment07")) b.CoolDown = 35.0f;
		else b.Activations = 0;

		b = m_boutons[(int)ButtonType.repair];	// left repair
		b.Activations = int.MaxValue;
		if(player_account.test_marker("idEquipment12")) b.CoolDown = 30.0f;
		else if(player_account.test_marker("idEquipment11")) b.CoolDown = 35.0f;
		else if(player_account.test_marker("idEquipment10")) b.CoolDown = 40.0f;
		else b.Activations = 0;

		// Uses the same equipment markers as the left repair, so both sides get the same cooldown
		// and availability.
		b = m_boutons[4];	// right repair
		b.Activations = int.MaxValue;
		if(player_account.test_marker("idEquipment12")) b.CoolDown = 30.0f;
		else if(player_account.test_marker("idEquipment11")) b.CoolDown = 35.0f;
		else if(player_account.test_marker("idEquipment10")) b.CoolDown = 40.0f;
		else b.Activations = 0;
	}

	/// <summary>
	/// Pushing repair also pushes index 4, so both repair buttons empty together whichever side was
	/// pressed.
	/// </summary>
	void push_button(ButtonType b)
	{
		int index = (int)b;
		m_boutons[index].push();

		if(b == ButtonType.repair) push_button(ButtonType.repair + 1);
	}

	void update_button(ButtonType b)
	{
		int index = (int)b;
		m_boutons[index].update();

		if(b == ButtonType.repair) update_button(ButtonType.repair + 1);
	}
	
	void lock_button(ButtonType b, bool tolock)
	{
		int index = (int)b;
		m_boutons[index].Locked = tolock;
	}
	
	void update_buttons()
	{
		// Returns when bindings has not yet built the buttons.
		if(m_boutons == null) return;

		foreach(Bouton b in m_boutons) b.update();
	}

	void update_items()
	{ 
		update_buttons();

		// score and credits
		if(Score.Instance != null)
		{
			// Format "{0:#,#;0;0}" groups thousands for positives, e.g. 12345 as "12,345", and
			// shows "0" for zero or negative values.
			UI.Item<UIText>("Score").m_text = string.Format("{0:#,#;0;0}", Score.Instance.NumPoints);
			UI.Item<UIText>("Credits").m_text = string.Format("{0:#,#;0;0}", Score.Instance.NumCredits);
		}
	}

	/// <summary>
	/// Counts down the boss banner set by the wave handler, showing it while time remains and
	/// hiding it once it reaches 0.
	/// </summary>
	void update_ultimate()
	{
		if(m_ultimate_cntdn > 0.0f)
		{
			float deltatime = Timer.get_deltatime(Team.None);
			m_ultimate_cntdn -= deltatime;
			if(m_ultimate_cntdn <= 0.0f)
			{
				m_ultimate_cntdn = 0.0f;
				m_ultimate.enabled = false;
			}
			else if(!m_ultimate.Visible) m_ultimate.enabled = true;
		}
	}

	void Awake()
	{
		bindings();

		// Removed again in OnDestroy.
		Game.Instance.AccountChanged += HandleAccountChanged;
	}

	void Start()
	{
		UI.SubItem<UIBaseItem>(this, "DebugInfo").enabled = false;
		
		update_items();
		ApplySide();
		Game.Instance.zik(true);

		Storm.StormEnded += HandleStormStormEnded;

		Base.Instance.Damageable.OnDie += HandleBaseInstanceDamageableOnDie;
		Base.Instance.Damageable.OnHeal += HandleBaseInstanceDamageableOnHeal;
		// Hit and respawn reuse the heal handler, so every health change redraws the base gauges.
		Base.Instance.Damageable.OnHit += HandleBaseInstanceDamageableOnHeal;
		Base.Instance.Damageable.OnRespawn += HandleBaseInstanceDamageableOnHeal;

		Score.Instance.OnCreditsChange += HandleScoreInstanceOnCreditsChange;
		Score.Instance.OnPointsChange += HandleScoreInstanceOnPointsChange;

		Combo.Instance.ComboChange += HandleComboInstanceComboChange;

		WaveManager.Instance.OnWaveSpawn += HandleWaveManagerInstanceOnWaveSpawn;

		Achievements.start_game();

		// Unfreezes both teams and resets their speed to 1 so the match starts at normal pace.
		Timer.set_freeze(Team.Alien, false);
		Timer.set_freeze(Team.Human, false);
		Timer.set_speed(Team.Alien, 1.0f);
		Timer.set_speed(Team.Human, 1.0f);

		init_combo();
	}

	void HandleWaveManagerInstanceOnWaveSpawn (WaveManager sender, wave.Wave wave)
	{
		if (wave.Boss)
		{
			// A boss wave shows the ultimate banner for 1 second of Timer time.
			m_ultimate_cntdn = 1.0f;
		}
	}
	
	void init_combo()
	{
		m_guicombo[0] = UI.Item<UIImage>("Combo1Affichage");
		m_guicombo[1] = UI.Item<UIImage>("Combo2Affichage");
		m_guicombo[2] = UI.Item<UIImage>("Combo3Affichage");

		m_guicombo[0].enabled = false;
		m_guicombo[1].enabled = false;
		m_guicombo[2].enabled = false;
	}
	
	/// <summary>
	/// Counts down with Unity's frame time, not Timer, and hides all three combo images when it
	/// reaches 0.
	/// </summary>
	void update_combo()
	{
		if(m_combo_count_down > 0.0f)
		{
			m_combo_count_down -= Time.deltaTime;

			if(m_combo_count_down <= 0.0f)
			{
				m_combo_count_down = 0.0f;
				m_guicombo[0].enabled = false;
				m_guicombo[1].enabled = false;
				m_guicombo[2].enabled = false;
			}
		}
	}

	/// <summary>
	/// Level 1 to 3 selects image index 0 to 2, since the array has three slots; level 0 or below
	/// changes nothing. The shown image is hidden 2 seconds later by update_combo.
	/// </summary>
	void HandleComboInstanceComboChange (int level)
	{
		if(level > 0)
		{
			m_guicombo[0].enabled = false;
			m_guicombo[1].enabled = false;
			m_guicombo[2].enabled = false;

			m_guicombo[level - 1].enabled = true;

			m_combo_count_down = 2.0f;
		}
	}
	
	/// <summary>
	/// Refreshes cooldowns from the new account's equipment, the labels and the left/right layout.
	/// </summary>
	void HandleAccountChanged (Stockage.Account account)
	{
		update_cooldowns();
		update_items();
		ApplySide();
	}

	/// <summary>
	/// The bonus amount is ignored; the gauges are redrawn from current health.
	/// </summary>
	void HandleBaseInstanceDamageableOnHeal (Damageable sender, int bonus)
	{
		HandleBaseInstanceDamageableOnDie(sender);
	}

	void HandleBaseInstanceDamageableOnDie (Damageable sender)
	{
		// Example: health 50 of 200 gives 25, so y is 8 and width is 25 on both side gauges.
		float health_100 = 100.0f * sender.m_Health/sender.m_MaxHealth;
		int y = (int)(health_100 * 32.0f / 100.0f);
		UIImage jaugeleft = UI.Item<UIImage>("jauge level left");
		UIImage jauge = UI.Item<UIImage>("jauge level right");

		jaugeleft.m_imageRect.y = y;
		jaugeleft.m_imageRect.width = health_100;
		jaugeleft.SetDirtyContent(false);

		jauge.m_imageRect.y = y;
		jauge.m_imageRect.width = health_100;
		jauge.SetDirtyContent(false);
	}

	void HandleScoreInstanceOnPointsChange (Score score, int numPoints)
	{
		UI.Item<UIText>("Score").m_text = string.Format("{0:#,#;0;0}", numPoints);
		
		// A points change can end a running freeze early when no enemy remains on screen.
		UpdateFreezeTimeOut();
	}

	void HandleScoreInstanceOnCreditsChange (Score score, int numCredits)
	{
		UI.Item<UIText>("Credits").m_text = string.Format("{0:#,#;0;0}", numCredits);
	}

	void HandleStormStormEnded ()
	{
		// Lets the storm button recharge once the storm is over.
		lock_button(ButtonType.storm, false);
	}

	void OnDestroy()
	{
		Storm.StormEnded -= HandleStormStormEnded;
		// Base and WaveManager are checked for null before unhooking; the other singletons are
		// used directly.
		if(Base.Instance != null)
		{
			Base.Instance.Damageable.OnDie -= HandleBaseInstanceDamageableOnDie;
			Base.Instance.Damageable.OnHeal -= HandleBaseInstanceDamageableOnHeal;
			Base.Instance.Damageable.OnHit -= HandleBaseInstanceDamageableOnHeal;
			Base.Instance.Damageable.OnRespawn -= HandleBaseInstanceDamageableOnHeal;
		}
		if(WaveManager.Instance != null)
		{
			WaveManager.Instance.OnWaveSpawn -= HandleWaveManagerInstanceOnWaveSpawn;
		}
		Score.Instance.OnCreditsChange -= HandleScoreInstanceOnCreditsChange;
		Score.Instance.OnPointsChange -= HandleScoreInstanceOnPointsChange;
		Combo.Instance.ComboChange -= HandleComboInstanceComboChange;
		Game.Instance.AccountChanged -= HandleAccountChanged;
	}
	
	/// <summary>
	/// Resumes the timer, waves and click zone, refreshes the labels and marks the game as playing.
	/// </summary>
	void on_enable()
	{
		if(ClickZone.Instance) ClickZone.Instance.enabled = true;

		Timer.Paused = false;
		WaveManager.Instance.Resume(0);
		update_items();

		if(SocialCandy.Instance != null)
		{
			SocialCandy.Instance.GameIsPlaying = true;
		}
	}
	
	void on_disable()
	{
		ClickZone.Instance.enabled = false;

		Timer.Paused = true;
		WaveManager.Instance.Pause(0);
		if(SocialCandy.Instance != null)
		{
			SocialCandy.Instance.GameIsPlaying = false;
		}
	}

	void Update()
	{
		UIRootItem ui = gameObject.GetComponent<UIRootItem>();

		if(!ui.Visible) return;

		// Releases are handled before presses; releasing "PauseHUD" opens the pause page and skips
		// the rest of the frame.
		foreach(UIBaseItem item in ui.m_released)	switch(item.name)
		{
		case "PauseHUD":	UI.GoPage("Pause Menu", this);	return;
		}

		foreach(UIBaseItem item in ui.m_just_pressed) switch(item.name)
		{
		case "CaseItemOrage":
			// Locked before the push so the emptied charge cannot refill until the storm ends.
			lock_button(ButtonType.storm, true);
			push_button(ButtonType.storm);
			Storm.Go();
			MissionCounters.on_item_use("storm");
			Achievements.use_item("storm");
			break;
		case "CaseItemRaid":
		{
			// Uses one airstrike counter, flags the account as changed and launches the first
			// special weapon named "bomber".
			Game.Instance.m_account.dec_counter("airstrike");
			Game.Instance.m_account_dirty = true;
			push_button(ButtonType.raid);
			
			foreach(GameObject icon in Base.Instance.m_SpecialWeapons)
			{
				if(icon.name == "bomber")
				{
					StartCoroutine(air_strike(icon, 0.5f, 3));
					// This break only leaves the weapon search; the outer switch case continues.
					break;
				}
			}
			MissionCounters.on_item_use("raid");
			Achievements.use_item("raid");
			break;
		}
		case "CaseItemStop":
			// Freezes the opposing team for 5 seconds; the button stays locked until
			// FreezeTimeOut.
			lock_button(ButtonType.stop, true);
			push_button(ButtonType.stop);
			if(Base.Instance.Membership.Team == Team.Human) Timer.set_freeze(Team.Alien, true);
			else Timer.set_freeze(Team.Human, true);
			Invoke("FreezeTimeOut", 5.0f);
			MissionCounters.on_item_use("freeze");
			Achievements.use_item("freeze");
			break;
		// Either side's frame pushes both repair buttons through push_button.
		case "CaseItemReparationDroite":
		case "CaseItemReparationGauche":
			push_button(ButtonType.repair);
			GameObject.Find("Repairing").GetComponent<Repair>().enabled = true;
			MissionCounters.on_item_use("repair");
			Achievements.use_item("repair");
			break;
		case "clic gauche":
		case "clic droit":
			// Returns so buttons, combo and ultimate are not updated on this frame.
			Base.Instance.ToggleColor();
			return;
		}

		update_buttons();
		update_combo();
		update_ultimate();
		// The combo label is looked up once and cached.
		if(m_combo == null) m_combo = UI.Item<UIText>("combo");
		string newtext = "x" + Combo.Instance.Ratio;
		// The text is only assigned when it changes.
		if(m_combo.m_text != newtext) m_combo.m_text = newtext;
	}

	/// <summary>
	/// Unfreezes the team opposite the base's team and lets the stop button recharge.
	/// </summary>
	void FreezeTimeOut()
	{
		if(Base.Instance.Membership.Team == Team.Human) Timer.set_freeze(Team.Alien, false);
		else Timer.set_freeze(Team.Human, false);

		lock_button(ButtonType.stop, false);
	}

	void UpdateFreezeTimeOut()
	{
		// Only acts while the stop button is locked, which is while the freeze runs.
		if(!m_boutons[(int)ButtonType.stop].Locked) return;

		int num_alive = 0;
		foreach (Unit ennemy in WaveManager.Instance.m_CurrentUnits)
		{
			if(!ennemy.gameObject.active) continue;
			if(ennemy.Damageable == null)	continue;
			if(ennemy.Damageable.Dead)	continue;
			if(!ennemy.Sprite.IsOnScreen)	continue;
			num_alive++;
		}
		// No active, living, on-screen enemy is left, so the pending timeout is cancelled and the
		// freeze ends now.
		if(num_alive == 0)
		{
			CancelInvoke("FreezeTimeOut");
			FreezeTimeOut();
		}
	}

	public void ApplySide()
	{
		if(Game.Instance.m_account == null) return;

		// A left-side account shows the left gauge, left repair frame and left click zone and
		// hides the right ones; otherwise the reverse.
		UI.Item("jauge base left").enabled = Game.Instance.m_account.m_leftside;
		UI.Item("jauge base right").enabled = ! (Game.Instance.m_account.m_leftside);

		UI.Item("CaseItemReparationDroite").enabled = ! (Game.Instance.m_account.m_leftside);
		UI.Item("CaseItemReparationGauche").enabled = (Game.Instance.m_account.m_leftside);

		UI.Item("clic gauche").enabled = Game.Instance.m_account.m_leftside;
		UI.Item("clic droit").enabled = ! (Game.Instance.m_account.m_leftside);

		Game.Instance.apply_camera_side();
	}

	IEnumerator air_strike(GameObject template, float waittime, int num)
	{
		// With waittime 0.5 and num 3, copies appear at 0, 0.5 and 1.0 seconds.
		for(int i = 0 ; i < num ; i++)
		{
			Instantiate(template);
			yield return new WaitForSeconds(waittime);
		}
	}
}
