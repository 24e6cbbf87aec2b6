using UnityEngine;

/// <summary>
/// The promotion panel (MenuShopPub) with its gift board (MenuGift) on a hidden battle page, and the home scene's
/// "QuitConfirm" dialog.
/// </summary>
public static partial class UiKit
{
	/// <summary>A promotion of a product for both sides, with its own image.</summary>
	public static ShopPubItem Pub(string code)
	{
		return new ShopPubItem { m_slogan = "Get " + code, m_productcode = code, m_image = new Texture2D(64, 64), m_team = Team.None };
	}

	static UIImage Panel(Component page, string name, float x, float y)
	{
		UIImage panel = Item<UIImage>(page, name, x, y, 400, 250, false);
		UIAnimation anim = panel.gameObject.AddComponent<UIAnimation>();
		anim.m_ReducedPosition = anim.m_DeployedPosition = panel.m_localCoord;
		return panel;
	}

	/// <summary>The hidden page "GameOver Menu" holding the gift board "Gift Menu" (the given gifts) and the promotion
	/// panel "BuyItemMultiScreen" with its texts, currency icons, item image and buy button; the promotions come from
	/// the "Game"'s ShopPubData, the side from the "wavemanager" (both in place first).</summary>
	public static MenuShopPub Promo(params Gift[] gifts)
	{
		UIRootItem page = Hidden("GameOver Menu");
		UIImage gift = Panel(page, "Gift Menu", 500, 50);
		Text(gift, "GiftMessage", "", 10, 10);
		Text(gift, "GiftName", "", 10, 40);
		Item<UIImage>(gift, "GiftIcon", 10, 80, 32, 32, false);
		MenuGift board = gift.gameObject.AddComponent<MenuGift>();
		board.m_gifts = gifts;

		UIImage panel = Panel(page, "BuyItemMultiScreen", 50, 50);
		Text(panel, "TextBuyItemMultiScreen", "", 10, 10);
		Text(panel, "Text2BuyItemMultiScreen", "", 10, 40);
		foreach (string n in new[] { "CurrencyBuyItemMultiScreen", "PieceBuyItemMultiScreen", "ImageBuyItemMultiScreen" })
			Item<UIImage>(panel, n, 10, 80, 32, 32, false);
		Button(panel, "ButtonBuyItemMultiScreen", 10, 180);
		MenuShopPub promo = panel.gameObject.AddComponent<MenuShopPub>();
		promo.m_GiftBoard = board;
		page.gameObject.active = true;
		return promo;
	}

	/// <summary>The home scene's quit dialog "QuitConfirm" (its own texts; "button left" quits, "button right" stays);
	/// shown as it is made, until the home menu's first page change hides it.</summary>
	public static UIDialog QuitConfirm()
	{
		UIDialog dialog = Page<UIDialog>("QuitConfirm");
		Text(dialog, "message0", "Do you want to quit ?", 280, 200, 20);
		Button(dialog, "button left", 280, 400, label: "Yes");
		Button(dialog, "button right", 560, 400, label: "No");
		return dialog;
	}
}
