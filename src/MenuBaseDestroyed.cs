/*
 * Base-destroyed screen: offers one revival per match, either by spending an owned "liveup"
 * counter or by buying one, and otherwise counts down three seconds before crediting the match's
 * credits as coins and opening the end-of-game grade page. setup runs on on_enable to restart the
 * countdown and pick which revival image is shown; Update drives the countdown and clicks; revival
 * respawns the base and turns further revivals off.
 */
using UnityEngine;

public class MenuBaseDestroyed : MonoBehaviour
{
	private float m_time = 3.0f;
	/// <summary>
	/// True until a revival succeeds; once false, any later visible frame goes straight to
	/// next_page.
	/// </summary>
	private bool f_allow_revival = true;
	private UIRootItem root;

	void Start()
	{
		root = GetComponent<UIRootItem>();
	}

	void setup()
	{
		m_time = 3.0f;

		if(Game.Instance == null) return;
		if(Game.Instance.m_account == null) return;

		int compte;
		compte = Game.Instance.m_account.get_counter("liveup");
		bool liveup_collected = compte >= 1;

		// One or more liveup counters shows "revival available", none shows "revival buy"; both
		// are hidden once a revival has been used.
		UI.SubItem<UIImage>(this, "revival available").enabled = liveup_collected && f_allow_revival;
		UI.SubItem<UIImage>(this, "revival buy").enabled = !liveup_collected && f_allow_revival;
	}

	void next_page()
	{
		MissionCounters.on_battle_end();

		// Credits become coins, added twice with the marker: 120 credits give 240 coins.
		Game.Instance.m_account.Coins += (uint)Score.Instance.NumCredits;
		if(Game.Instance.m_account.test_marker("idGetCoins00"))	// bonus number 1
		{
			Game.Instance.m_account.Coins += (uint)Score.Instance.NumCredits;
		}

		Game.Instance.m_account_dirty = true;

		UI.GoPage("EcranGradeFinPartie");
	}

	void on_enable()
	{
		setup();
		if(ClickZone.Instance != null) ClickZone.Instance.enabled = false;
	}

	void Update()
	{
		if(!root.Visible) return;

		if(!f_allow_revival)
		{
			next_page();
			return;
		}

		// The countdown only runs while the page has focus, so an open dialog holds it; 2.4
		// seconds left shows "3".
		if(root.HasFocus)
		{
			m_time -= UI.DeltaTime;
			if(m_time <= 0.0f)
			{
				next_page();
				return;
			}

			int compte = Mathf.CeilToInt(m_time);
			UI.SubItem<UIText>(this, "time counter").m_text = compte.ToString();
		}
		
		foreach(UIBaseItem uiitem in root.m_released) switch(uiitem.name)
		{
		case "revival available":
			// On success, returns to the in-game HUD and kills every current wave unit; on failure
			// the screen stays.
			if(revival())
			{ // go to ingame
				ClickZone.Instance.enabled = true;
				UI.GoPage("HUD ingame");
				WaveManager.Instance.KillAll();
			}
			return;
		case "revival buy":
		{
			Catalogue.Good rev_item = Game.Instance.find_good("idEquipment00");
			if (rev_item != null)
			{
				int price = rev_item.price;
				int wallet = (int)Game.Instance.m_account.Coins;
				// Too few coins shows a message; otherwise a confirm dialog runs MenuStoreL.buy,
				// and a confirmed purchase then calls revival, which spends a liveup counter.
				if (price > wallet)
				{
					UIDialog.Instance.ShowMessage("You do not have enough coins&yet to buy it", null);
				}
				else
				{
					UIDialog.Instance.ShowMessage("Do you want to buy& a revival item ?", "Buy", "Cancel",
						(UIDialog.RetButton but) =>
							{
								if (but == UIDialog.RetButton.Left)
								{
									MenuStoreL.buy(rev_item,
									(MenuStoreL.BuyResultCode obj) =>
									{
										switch(obj)
										{
										case MenuStoreL.BuyResultCode.ok:
											UIDialog.Instance.ShowMessage("Buy is confirmed.", null);
											if (revival())
											{ // go to ingame
												ClickZone.Instance.enabled = true;
												UI.GoPage("HUD ingame");
												WaveManager.Instance.KillAll();
											}
											break;
										case MenuStoreL.BuyResultCode.no_cash:
											UIDialog.Instance.ShowMessage("Sorry, you need &more coins to buy it", null);
											break;
										case MenuStoreL.BuyResultCode.cancelled:
											UIDialog.Instance.ShowMessage("Sorry, &paiement has been refused", null);
											break;
										case MenuStoreL.BuyResultCode.already_one:
										case MenuStoreL.BuyResultCode.only_once:
										case MenuStoreL.BuyResultCode.nothing:
											string msg = "Unexpected result:&" + obj.ToString();
											Debug.LogError(msg);
											UIDialog.Instance.ShowMessage(msg, null);
											break;
										}
									});
								}
							}
					);
				}
			}
			return;
		}
		}
	}

	/// <summary>
	/// Spends one liveup counter, respawns the base, enables the repair effect and blocks further
	/// revivals; returns false when dec_counter fails.
	/// </summary>
	bool revival()
	{
		if(Game.Instance.m_account.dec_counter("liveup"))
		{
   			Base.Instance.Damageable.Respawn();
			GameObject.Find("Repairing").GetComponent<Repair>().enabled = true;
			f_allow_revival = false;
			return true;
		}
		return false;
	}
}
