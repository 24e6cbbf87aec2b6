/*
 * Barracks menu page: Start shows its title, back button, category boxes and the version label,
 * and Update sends a released box to the shop page with that box's category already selected, or
 * goes back.
 */
using UnityEngine;

public class MenuBarracks : MonoBehaviour
{
	void Start()
	{
		UI.Item("BackButton").enabled = true;
		UI.Item("TitleBarracks").enabled = true;
		UI.Item("GetIcons").enabled = true;
		UI.Item("Customization").enabled = true;	UI.Item("Box5").enabled = true;
		UI.Item("Ammo").enabled = true;				UI.Item("Box1").enabled = true;
		UI.Item("SpecialGuns").enabled = true;		UI.Item("Box2").enabled = true;
		UI.Item("Equipment").enabled = true;		UI.Item("Box3").enabled = true;
		UI.Item("Box4").enabled = true;
	
		UI.SubItem<UIText>(this, "appversion").m_text = "Version " + Game.Instance.m_CurrentVersionString;
	}

	void Update()
	{
		UIRootItem ui = gameObject.GetComponent<UIRootItem>();

		// Aspect 1.55 or more picks the wide-screen shop page: 1920x1080 gives 1.78 and is wide,
		// 1024x768 gives 1.33 and is narrow.
		bool wideScreen = ((float)Screen.width / (float)Screen.height >= 1.55f);
		string page_name = wideScreen ? "Shop Menu EcransLarges" : "Shop Menu EcransEtroits";
		MenuStoreL menu_shop = GameObject.Find(page_name).GetComponent<MenuStoreL>();
		// If the shop component is missing, an error is logged and no clicks are handled this
		// frame.
		if(menu_shop == null)
		{
			Debug.LogError(string.Format("Le menu {0} est absent", page_name));
			return;
		}

		foreach(UIBaseItem item in ui.m_released)
		{
			Debug.Log("clik on -" + item.name + "-");
			switch(item.name)
			{
			case "BackButton":
				item.audio.Play();
				UI.GoBack(this);
				return;
			// Box1 to Box5 map to Ammo, SpecialWeapons, GetCoins, Equipment and Customization; the
			// category is set before the page switch, and the first handled release ends the
			// frame.
			case "Box1":
				menu_shop.m_selectedCategory = Catalogue.Category.Ammo;
				UI.GoPage(page_name, this);
				return;
			case "Box2":
				menu_shop.m_selectedCategory = Catalogue.Category.SpecialWeapons;
				UI.GoPage(page_name, this);
				return;
			case "Box3":
				menu_shop.m_selectedCategory = Catalogue.Category.GetCoins;
				UI.GoPage(page_name, this);
				return;
			case "Box4":
				menu_shop.m_selectedCategory = Catalogue.Category.Equipment;
				UI.GoPage(page_name, this);
				return;
			case "Box5":
				menu_shop.m_selectedCategory = Catalogue.Category.Customization;
				UI.GoPage(page_name, this);
				return;
			}
		}
	}
}
