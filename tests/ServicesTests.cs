using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The game's code through the outside-service stand-ins: billing (SocialCandy) and the promotion picker.</summary>
public class ServicesTests
{
	/// <summary>The first scene's "Game" signed in (Battlefield.Boot), given this catalogue, and the UISounds the store plays.</summary>
	static Stockage.Account SignIn(params Catalogue.Good[] goods)
	{
		Game game = Battlefield.Boot();
		GameObject sounds = new GameObject("UISounds");
		sounds.AddComponent<AudioSource>();
		sounds.AddComponent<UISounds>();
		game.m_catalogue = new Catalogue.Catalogue { goods = goods };
		Assert.NotNull(game.m_account);
		return game.m_account;
	}

	static Catalogue.Good Good(string code, int price, bool papaya = false, string marker = null, params string[] required)
	{
		return new Catalogue.Good { productcode = code, name = code, price = price, currencyPapaya = papaya,
			consommable = marker != null, markerName = marker, requiredProducts = required };
	}

	static ShopPubItem Pub(string code, Team team)
	{
		return new ShopPubItem { m_productcode = code, m_team = team };
	}

	[Fact]
	public void RealMoneyPurchaseIsRefusedByBillingAndLeavesAccountUnchanged()
	{
		Catalogue.Good kit = Good("idEquipment10", 5, true);
		Catalogue.Good coins = Good("idGetCoins01", 2, true, "coins=500");
		Stockage.Account account = SignIn(kit, coins);
		account.Coins = 1000;
		string[] attribs = (string[])account.m_attribs.Clone();

		List<MenuStoreL.BuyResultCode> codes = new List<MenuStoreL.BuyResultCode>();
		MenuStoreL.buy(kit, codes.Add);
		MenuStoreL.buy(coins, codes.Add);

		Assert.Equal(new[] { MenuStoreL.BuyResultCode.cancelled, MenuStoreL.BuyResultCode.cancelled }, codes);
		Assert.Equal(1000u, account.Coins);
		Assert.Equal(attribs, account.m_attribs);

		// Once the billing answers paid, the same purchase credits the coins.
		SocialCandy.Instance.m_pay = true;
		MenuStoreL.buy(coins, codes.Add);
		Assert.Equal(MenuStoreL.BuyResultCode.ok, codes[2]);
		Assert.Equal(1500u, account.Coins);
	}

	[Fact]
	public void ChooseBestPicksAmongKeptCandidatesFavouringLowScores()
	{
		Stockage.Account account = SignIn(Good("idEquipment10", 900), Good("idEquipment07", 900),
			Good("idEquipment04", 900), Good("idAmmo04", 1000), Good("idAmmo05", 3000), Good("idLives", 1000, false, "liveup=1"),
			Good("idAmmo11", 1000), Good("idAmmo00", 1000), Good("idAmmo06", 1000, false, null, "idEquipment04"));
		account.Coins = 1000;
		ShopPubData pub = Game.Instance.GetComponent<ShopPubData>();
		ShopPubItem near = Pub("idAmmo04", Team.Human), far = Pub("idAmmo05", Team.None), stocked = Pub("idLives", Team.Human);
		pub.m_items = new[] { stocked, Pub("idAmmo11", Team.Alien), far, Pub("idAmmo00", Team.Human),
			Pub("idAmmo06", Team.Human), Pub("idUnknown", Team.Human), near };

		// Kept, by score: the price nearest the coins, then the farther one, then the consumable
		// already in stock (liveup=3). Dropped: the other team, owned, unmet requirement, unknown.
		ShopPubItem[] order = { near, far, stocked };
		for (int seed = 0; seed < 20; seed++)
		{
			Random.seed = seed;
			float pick = Random.value;
			Random.seed = seed;
			Assert.Same(order[Mathf.Clamp((int)(3 * Mathf.Pow(pick, 2f)), 0, 2)], pub.choose_best(Team.Human, false));
		}
	}
}
