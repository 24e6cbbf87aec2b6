/*
 * Runs the shop screen: it lists the catalogue goods of the selected category, expands the entry
 * the player taps, and buys and equips goods. The account's attribute array holds ownership and
 * stock: a plain product code for each owned good and a "marker=count" entry for each consumable
 * stock. Equipped items are stored as account keys, one per slot. Update reads the released UI
 * items and sends them to buy, equip or entry toggling; each of those paths ends in
 * build_catalogue, which re-creates the entries from the current account state. The static methods
 * are also called by ShopPubData to check ownership and requirements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuStoreL : MonoBehaviour {
    public GameObject m_slider;
    public GameObject m_PrefabEntryShrinked;
    public GameObject m_PrefabEntryDeployed;

    /// <summary>
    /// Product code of the expanded entry, or null when all entries are collapsed. Entries are
    /// named after their product code, so clicked item names compare directly against this field.
    /// </summary>
    protected string            m_opened_product;
    /// <summary>
    /// Only goods of this category are listed, and it also selects the page title.
    /// </summary>
    internal Catalogue.Category m_selectedCategory;
    internal string             m_previous_page;

    /// <summary>
    /// Outcome passed to the feedback callback of buy. Only ok and cancelled get their own message
    /// in reaction.
    /// </summary>
    public enum BuyResultCode {
        ok,
        no_cash,
        cancelled,
        already_one,
        only_once,
        nothing,
        };

    /// <summary>
    /// Grants each zero-price good by recording it as purchased before the first listing, so free
    /// items show as owned and can be equipped. The check_purchased test keeps the attribute array
    /// free of duplicate codes.
    /// </summary>
    void Start() {
        if (Game.Instance != null)
        {
            if (Game.Instance.m_catalogue != null)
            {
                if (Game.Instance.m_catalogue.goods != null)
                {
                    Debug.Log("Registering free items");
                    foreach (Catalogue.Good good in Game.Instance.m_catalogue.goods)
                    {
                        if (good.price == 0)
                        {
                            if (!check_purchased(good))
                            {
                                set_purchased(good);
                            }
                        }
                    }
                }
            }
        }
        build_catalogue();

        UI.SubItem<UIText>(this, "appversion").m_text = "Version " + Game.Instance.m_CurrentVersionString;
    }

    /// <summary>
    /// Rebuilds the listing from the current account state.
    /// </summary>
    void on_enable() {
        build_catalogue();
    }

    /// <summary>
    /// Feedback target for buy. For purchases paid through SocialCandy it runs from that callback,
    /// so it can come later than the click. Every result ends in a rebuild, so prices, coin
    /// balance, check marks and buttons match the account.
    /// </summary>
    void reaction(BuyResultCode code) {
        switch (code) {
            case BuyResultCode.ok:
                UIDialog.Instance.ShowMessage("Buy has been confirmed.", null);
                break;
            case BuyResultCode.cancelled:
                UIDialog.Instance.ShowMessage("Payment has been refused.", null);
                break;
            case BuyResultCode.no_cash:
            case BuyResultCode.already_one:
            case BuyResultCode.only_once:
            case BuyResultCode.nothing:
                // The listing disables the buy button or hides the entry in these situations, so
                // if one of them reaches this point it is reported as unexpected.
                UIDialog.Instance.ShowMessage("Unexpected result:" + code.ToString(), null);
                break;
            default:
                break;
        }

        build_catalogue();
    }

    void Update() {
        // Handles each UI item listed in the root's m_released.
        UIRootItem root = this.gameObject.GetComponent<UIRootItem>();

        foreach (UIBaseItem item in root.m_released) {
            switch (item.name) {
                case "backButtonStoreL":
                    // Returns at once, so no released item after the back button is handled once
                    // the page has been left.
                    UI.GoBack(this);
                    return;
                case "EquipButton":
                    // Equips the expanded entry. A code outside every slot list fails each test in
                    // equip and changes nothing.
                    equip(m_opened_product);
                    build_catalogue();
                    break;
                case "BuyButton":
                    // Looks the good up by code so that buy gets the catalogue record; reaction
                    // then reports the outcome and rebuilds the list.
                    Catalogue.Good good = Game.Instance.find_good(m_opened_product);
                    if (good != null)
                    {
                        buy(good, reaction);
                    }
                    else
                    {
                        Debug.LogError("product unknown :" + m_opened_product);
                    }
                    break;
                default:
                    // Any other released item is an entry named by its product code. Tapping the
                    // expanded entry collapses it, and tapping another entry expands that one
                    // instead, so at most one entry is deployed at a time.
                    if (m_opened_product == item.name)
                    {
                        m_opened_product = null;
                    }
                    else
                    {
                        m_opened_product = item.name;
                    }
                    build_catalogue();
                    break;
            }
        }
    }

    /// <summary>
    /// Maps product code to icon texture and is refilled from Game.Instance.m_icons on every
    /// rebuild. Add throws if two icons share a product name. fill_entry_* index this map, so a
    /// listed good without an icon throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, Texture> m_icon = new Dictionary<string, Texture>();

    /// <summary>
    /// Rebuilds the scrolling list from scratch in three steps: page header, filtering of goods,
    /// then one prefab per kept good, laid out top to bottom. It returns silently while no
    /// catalogue is loaded.
    /// </summary>
    void build_catalogue() {
        if (Game.Instance == null)
            return;

        if (Game.Instance.m_catalogue == null)
            return;

        if (Game.Instance.m_catalogue.goods == null)
            return;
		
        m_icon.Clear();
        foreach ( ProductIcon picon in Game.Instance.m_icons )
        {
            m_icon.Add(picon.productName, picon.icon);
        }

        fill_page_headers();

        // Erase the existing elements
        foreach (Transform t in m_slider.transform)
            GameObject.Destroy(t.gameObject);

        // Destroy only takes effect at the end of the frame, so the old entries are detached here
        // to take them off the slider at once, before the new ones are parented.
        m_slider.transform.DetachChildren();

        UISlidingPanel slider = m_slider.GetComponent<UISlidingPanel>();

        GameObject prefab = m_PrefabEntryShrinked;
        // Lookup by product code of the goods kept so far. Add throws if the category holds two
        // goods with the same code.
        Dictionary<string, Catalogue.Good> name_to_goodtable = new Dictionary<string, Catalogue.Good>();
        List<Catalogue.Good>               goodArray         = new List<Catalogue.Good>();

        List<string> removing = new List<string>();
        foreach ( Catalogue.Good g in Game.Instance.m_catalogue.goods)
		{
            // A good is kept only if all three tests pass: it is in the selected category, its
            // requirements and app-version window are met, and it is not a once-only consumable
            // already bought.
            if (g.category != m_selectedCategory)
                continue;

            if (!requierements_fullfilled(g))
                continue;

            if (g.consommable && g.onlyOnce && check_purchased(g))
                continue;

            name_to_goodtable.Add(g.productcode,g);
            goodArray.Add(g);

            // Required products that can't be equipped are dropped from the list when they are in
            // this same category and shown.
            foreach (string product in g.requiredProducts) {
                if (!can_equip(product))
                    removing.Add (product);
            }
        }

        // Removal runs after the loop, so a required good that comes later in the catalogue is
        // also caught. Codes that are not in the listing are ignored.
        foreach (string product in removing)
            if (name_to_goodtable.ContainsKey(product))
                goodArray.Remove(name_to_goodtable[product]);
        
        // pos is the running y offset and sortId the display order. Each entry starts where the
        // previous one ends; for example, heights 40 and 120 place the entries at 0 and 40.
        float pos = 0;
        int sortId = 0;
        
        foreach (Catalogue.Good each in goodArray)
        {
            GameObject entry = null;

            // Only the product in m_opened_product gets the deployed prefab, which carries the
            // description and buttons.
            if (each.productcode == m_opened_product)
            {
                entry = (GameObject)GameObject.Instantiate(m_PrefabEntryDeployed);

                fill_entry_deployed(entry, each);
            }
            else
            {
                entry = (GameObject)GameObject.Instantiate(m_PrefabEntryShrinked);

                fill_entry_shrinked(entry, each);
            }

            entry.transform.parent = m_slider.transform;

            UIBaseItem item = entry.GetComponent<UIBaseItem>();
            item.m_localCoord.y = pos;
            item.m_SortingId = sortId++;
            pos += item.LocalSize.y;
        }

        // Once the slider has rebuilt its item list, update_positions lays the items out again
        // from that list and sets the content height.
        slider.rebuild_list();
        update_positions();
    }

    /// <summary>
    /// Stacks the slider's sub-items in list order and stores the total height, rounded up, in m_h.
    /// For example, heights 40, 40 and 120.5 give y values 0, 40 and 80, and m_h becomes 201. With
    /// no sub-items, m_h becomes 0.
    /// </summary>
    void update_positions() {
        UISlidingPanel slider = m_slider.GetComponent<UISlidingPanel>();
        float p = 0;

        if (slider.m_subitems != null) {
            foreach (UIBaseItem each in slider.m_subitems) {
                each.m_localCoord.y = p;
                p += each.LocalSize.y;
            }
        }
        slider.m_h = Mathf.CeilToInt(p);
    }

    /// <summary>
    /// A category outside the five listed cases keeps the placeholder "Title".
    /// </summary>
    void fill_page_headers() {
        string title = "Title";
        switch (m_selectedCategory) {
            case Catalogue.Category.Ammo:           title = "AMMO"              ; break;
            case Catalogue.Category.Customization:  title = "CUSTOMIZATION"     ; break;
            case Catalogue.Category.Equipment:      title = "EQUIPMENT"         ; break;
            case Catalogue.Category.GetCoins:       title = "GET COINS"         ; break;
            case Catalogue.Category.SpecialWeapons: title = "SPECIAL WEAPONS"   ; break;

        }
        UI.SubItem<UIText>(this.gameObject, "Shop Title").m_text = title;

        // The format sections are positive;negative;zero. 12345 coins shows with a group
        // separator, for example 12,345 depending on culture, and 0 shows "0" instead of the empty
        // text that "#,#" gives for zero.
        UI.SubItem<UIText>(this.gameObject, "Shop Account Amount").m_text = string.Format("{0:#,#;0;0}", Game.Instance.m_account.Coins);
    }

    /// <summary>
    /// Fills a collapsed entry. Naming it after the product code is what lets Update map a click
    /// back to its good.
    /// </summary>
    void fill_entry_shrinked(GameObject entry, Catalogue.Good good) {
        entry.name = good.productcode;

        // The check mark appears only on equipped non-consumables.
        UI.SubItem<UIBaseItem>(entry, "Check").enabled = !good.consommable && is_equipped(good.productcode);

        UI.SubItem<UIText>(entry, "Entry Name").m_text = good.name.ToUpper();
        
        // Consumables always show their price, while a non-consumable shows MAX once owned. A
        // price of 0 prints FREE through the zero section of the format. A currency icon shows
        // only for a positive price: the papaya icon when currencyPapaya is set, the coin icon
        // otherwise.
        if (good.consommable || !check_purchased(good))
        {
            UI.SubItem<UIText>(entry, "Price").m_text = string.Format("{0:#,#;FREE;FREE}", good.price);
            UI.SubItem<UIImage>(entry, "PapayaIconShop").enabled = good.currencyPapaya && good.price > 0;
            UI.SubItem<UIImage>(entry, "PieceIconShop").enabled = !good.currencyPapaya && good.price > 0;
        }
        else
        {
            UI.SubItem<UIText>(entry, "Price").m_text = "MAX";
            UI.SubItem<UIImage>(entry, "PapayaIconShop").enabled = false;
            UI.SubItem<UIImage>(entry, "PieceIconShop").enabled = false;
        }

        UIImage icon = UI.SubItem<UIImage>(entry, "icon shrinked");
        icon.m_image = m_icon[good.productcode];
    }

    /// <summary>
    /// Fills an expanded entry: the same name, check mark, price and icon as the collapsed form,
    /// plus the description lines and the equip and buy buttons.
    /// </summary>
    void fill_entry_deployed(GameObject entry, Catalogue.Good good) {
        entry.name = good.productcode;

        UI.SubItem<UIText>(entry, "Entry Name").m_text = good.name.ToUpper();

        UIBaseItem item = UI.SubItem<UIBaseItem>(entry, "Check");
        item.enabled = !good.consommable && is_equipped(good.productcode);

        if (good.consommable || !check_purchased(good))
        {
            UI.SubItem<UIText>(entry, "Price").m_text = string.Format("{0:#,#;FREE;FREE}", good.price);
            UI.SubItem<UIImage>(entry, "PapayaIconShop").enabled = good.currencyPapaya && good.price > 0;
            UI.SubItem<UIImage>(entry, "PieceIconShop").enabled = !good.currencyPapaya && good.price > 0;
        }
        else
        {
            UI.SubItem<UIText>(entry, "Price").m_text = "MAX";
            UI.SubItem<UIImage>(entry, "PapayaIconShop").enabled = false;
            UI.SubItem<UIImage>(entry, "PieceIconShop").enabled = false;
        }

        UIImage icon = UI.SubItem<UIImage>(entry, "icon deployed");
        icon.m_image = m_icon[good.productcode];

        string description = good.description;
        // In consumable descriptions, the quoted token "n" is replaced by the stock held for the
        // good's marker. The format prints "no" for zero, so a stock of 0 reads no and a stock of
        // 1500 reads 1,500.
        if (good.consommable) {
            if (description.Contains("\"n\""))
            {
                description = description.Replace("\"n\"", string.Format("{0:#,#;no;no}" ,get_consommable(good.Marker)));
            }
        }
        // Each '&'-separated part goes to Description1, Description2 and so on. The second loop
        // sets the remaining fields up to Description3 to empty text.
        string[] s = description.Split('&');

        int i = 0;
        for (; i < s.Length; i++) {
            string key = string.Format("Description{0}", i + 1);
            UI.SubItem<UIText>(entry, key).m_text = s[i];
        }

        for (; i < 3; i++) {
            string key = string.Format("Description{0}", i + 1);
            UI.SubItem<UIText>(entry, key).m_text = string.Empty;
        }

        // Consumables can never be equipped and can be bought while canbuy allows. An owned
        // non-consumable offers Equip only if it is equippable and not already on; an unowned one
        // offers Buy while canbuy allows.
        if (good.consommable) {
            UI.SubItem<UIBaseItem>(entry, "EquipButton").enabled = false;
            UI.SubItem<UIBaseItem>(entry, "BuyButton").enabled = canbuy(good);
        } else {
            if (check_purchased(good)) {
                UI.SubItem<UIBaseItem>(entry, "EquipButton").enabled = !is_equipped(good.productcode) && can_equip(good.productcode);
                UI.SubItem<UIBaseItem>(entry, "BuyButton").enabled = false;
            } else {
                UI.SubItem<UIBaseItem>(entry, "EquipButton").enabled = false;
                UI.SubItem<UIBaseItem>(entry, "BuyButton").enabled = canbuy(good);
            }
        }
    }



    private static string compose_requiered_string(string[] products) {
        if ((products == null) || (products.Length == 0))
            return string.Empty;

        string result = "Requiered Items: ";
        foreach (string word in products) {
            Catalogue.Good good = Game.Instance.find_good(word);
            result += good.name + ", ";
        }
        result = result.Substring(0, result.Length - 2);
        return result;
    }

    // ----------------------------------
    // buying policy

    private static void apply_good(Catalogue.Good good) {
        // Runs after every successful purchase. It refreshes base defence when a base exists,
        // equips the product (no effect for codes outside the slot lists), refreshes HUD cooldowns
        // when the in-game HUD exists, and reports the purchase to Achievements.
        if (Base.Instance)
            Base.Instance.UpdateDefense();

        equip(good.productcode);

        // update in game hud
        HUD hud = UI.Item<HUD>( "HUD ingame" );
        if ( hud )
        {
            hud.update_cooldowns();
        }
        Achievements.buy_item(good.productcode);
    }

    /// <summary>
    /// Buys good and reports through feedback: synchronously for coin purchases, and from the
    /// SocialCandy callback for papaya purchases. Non-consumables are recorded as purchased.
    /// Consumables add Value to their marker's stock, or to the coin balance when the marker is
    /// "coins", and are recorded as purchased only when onlyOnce.
    /// </summary>
    public static void buy(Catalogue.Good good,
                           Action<BuyResultCode> feedback ) {
        if (good == null) {
            feedback( BuyResultCode.nothing );
            return;
        }

        if ( !good.consommable ) {
            // unique item
            if (check_purchased(good)) {
                feedback( BuyResultCode.already_one );
                return;
            }

            // Papaya payment is handed to SocialCandy. The good is recorded and applied only when
            // the callback reports success.
            if (good.currencyPapaya) {
                SocialCandy.Instance.buy( good,  (bool f_ok, Catalogue.Good gg) => {
                    if ( f_ok )
                    {
                        UISounds.Instance.play( UISounds.Snd.money );

                        MenuStoreL.set_purchased(good);

                        apply_good(good);
                        feedback(BuyResultCode.ok);
                    }
                    else {
                        UISounds.Instance.play( UISounds.Snd.fail );

                        feedback(BuyResultCode.cancelled);
                    }
                });
            }
            else {
                // Coin path example: 500 coins and a price of 200 leave 300; with 150 coins the
                // result is no_cash and nothing changes. The test comes before the subtraction
                // because Coins is unsigned and would wrap below zero.
                uint account_money = Game.Instance.m_account.Coins;
                uint item_price = (uint)good.price;

                if (account_money < item_price)                {
                    UISounds.Instance.play( UISounds.Snd.fail );

                    feedback(BuyResultCode.no_cash);
                    return;
                }

                Game.Instance.m_account.Coins = account_money - item_price;

                MenuStoreL.set_purchased( good );

                apply_good( good );

                UISounds.Instance.play( UISounds.Snd.money );

                feedback(BuyResultCode.ok);
            }
        } else {
            // consommable
            string marker = good.Marker;
            int addval = good.Value;

            // onlyOnce consumables are refused after the first purchase, which set_purchased
            // records further down.
            if (good.onlyOnce && check_purchased(good)) {
                feedback(BuyResultCode.only_once);
                return;
            }

            if (good.currencyPapaya) {
                // Papaya-paid goods with the marker "coins" turn into in-game coins: Value is
                // added to the balance instead of to a stock counter.
                if ( marker == "coins" ) {
                    SocialCandy.Instance.buy(good, (bool f_ok, Catalogue.Good gg) => {
                        if ( f_ok )
                        {
                            Game.Instance.m_account.Coins += (uint)addval;
                            // Disk access
                            Game.Instance.m_account_dirty = true;

                            if (good.onlyOnce)
                                MenuStoreL.set_purchased(good);

                            apply_good(good);

                            UISounds.Instance.play( UISounds.Snd.money );

                            feedback(BuyResultCode.ok);
                        }
                        else {
							UISounds.Instance.play( UISounds.Snd.fail );

							feedback(BuyResultCode.cancelled);
						}
					});
                    // Returns here because the shared tail below runs inside the callback instead.
                    return;
                }
                else {
                    SocialCandy.Instance.buy(good, (bool f_ok, Catalogue.Good gg) => {
                        if (f_ok) {
                            MenuStoreL.set_consommable(marker, addval + MenuStoreL.get_consommable(marker));

                            if (good.onlyOnce)
                                MenuStoreL.set_purchased(good);

                            apply_good(good);

                            UISounds.Instance.play( UISounds.Snd.money );

                            feedback(BuyResultCode.ok);
                        } else {
                            UISounds.Instance.play( UISounds.Snd.fail );

                            feedback(BuyResultCode.cancelled);
                        }
                    });
                    return;
                }
            } else {
                // Coin-paid consumable example: with 500 coins, price 200, Value 10 and a stock of
                // 3, the player is left with 300 coins and a stock of 13.
                if (Game.Instance.m_account.Coins < (uint)good.price) {
                    UISounds.Instance.play( UISounds.Snd.fail );

                    feedback(BuyResultCode.no_cash);
                    return;
                }

                Game.Instance.m_account.Coins -= (uint)good.price;

                MenuStoreL.set_consommable(marker, addval + MenuStoreL.get_consommable(marker));
            }

            // Shared tail, reached only by coin-paid consumables, since the papaya branches
            // returned earlier.
            if (good.onlyOnce)
                MenuStoreL.set_purchased(good);

            apply_good(good);

            UISounds.Instance.play( UISounds.Snd.money );

            feedback(BuyResultCode.ok);
        }
    }

    // ---------------------------
    // no buy policy

    public static bool check_purchased(Catalogue.Good good) {
        // Ownership is an exact match of the product code among the account attributes, found by a
        // linear scan.
        foreach (string att in Game.Instance.m_account.m_attribs) {
            if (att == good.productcode)
                return true;
        }
        return false;
    }

    public static void set_purchased(Catalogue.Good good) {
        // Appends without checking for duplicates, so callers test check_purchased first. The
        // array is replaced by a longer copy, and the dirty flag marks the account for saving.
        List<string> l = new List<string>(Game.Instance.m_account.m_attribs);
        l.Add(good.productcode);
        Game.Instance.m_account.m_attribs = l.ToArray();

        // Disk access
        Game.Instance.m_account_dirty = true;
    }

    /// <summary>
    /// Returns the stock from the marker's "marker=count" attribute, or 0 if there is none; for
    /// example, an entry "m=12" gives 12 for marker "m". Including '=' in the prefix stops marker
    /// "m" from matching "mx=5". int.Parse throws if the count is not a number.
    /// </summary>
    public static int get_consommable(string marker) {
        string prefix = marker + "=";

        foreach (string att in Game.Instance.m_account.m_attribs) {
            if (att.StartsWith(prefix))
                return int.Parse(att.Substring(prefix.Length ));
        }

        return 0;
    }

    /// <summary>
    /// Stores num as the marker's stock. An existing entry is overwritten in place and the account
    /// is flagged dirty. A new entry is appended and the account is saved right away; the dirty
    /// flag then stays set only if that save reported failure.
    /// </summary>
    public static void set_consommable(string marker, int num) {
        string prefix = marker + "=";

        for (int idx = 0; idx < Game.Instance.m_account.m_attribs.Length; idx++) {
            string att = Game.Instance.m_account.m_attribs[idx];
            if (att.StartsWith(prefix)) {
                // found
                Game.Instance.m_account.m_attribs[idx] = prefix + num.ToString();
                Game.Instance.m_account_dirty = true;
                return;
            }
        }

        // not found -> add one
        List<string> l = new List<string>(Game.Instance.m_account.m_attribs);
        l.Add(prefix + num.ToString());
        Game.Instance.m_account.m_attribs = l.ToArray();
        Game.Instance.m_account_dirty = !Stockage.AccountManager.Save(Game.Instance.m_account);
    }

    /// <summary>
    /// A good is available only when two conditions hold. Every required product must exist in the
    /// catalogue and be held: a nonzero stock for consumables, ownership otherwise. The current
    /// version code must also lie within the good's window, where 0 means no bound. For example,
    /// min 5 with max 0 at version 4 hides the good, and an unknown required code logs an error and
    /// hides it.
    /// </summary>
    public static bool requierements_fullfilled(Catalogue.Good good) {
        foreach (string product in good.requiredProducts) {
            Catalogue.Good required = Game.Instance.find_good(product);
            if (required == null) {
                Debug.LogError( String.Format("catalog product {0} requieres unknown product {1}", good.productcode, product ) );
                return false;
            }

            if (required.consommable) {
                if (get_consommable(required.Marker) == 0)
                    return false;
            } else {
                if (!check_purchased(required))
                    return false;
            }
        }

        if ((good.min_app_version != 0) && (good.min_app_version > Game.Instance.m_CurrentVersionCode))
            return false;

        if ((good.max_app_version != 0) && (good.max_app_version < Game.Instance.m_CurrentVersionCode))
            return false;
        
        return true;
    }

    /// <summary>
    /// Buying is allowed for an unowned non-consumable or for any consumable, provided a coin price
    /// fits the balance and the requirements hold. Papaya prices skip the balance test because
    /// SocialCandy handles the payment. onlyOnce is not tested here; build_catalogue already hides
    /// once-only consumables that were bought.
    /// </summary>
    public static bool canbuy(Catalogue.Good good) {
        // not already bought
        if (!good.consommable && check_purchased(good)) {
            // already there
            return false;
        }

        if (!good.currencyPapaya && good.price > Game.Instance.m_account.Coins) {
            // not can pay
            return false;
        }

        if (!requierements_fullfilled(good))
            return false;

        return true;
    }

    /// <summary>
    /// A code can be equipped only if it belongs to one of the slot lists below.
    /// </summary>
    public static bool can_equip(string productcode) {
        return
            is_ammo_alien(productcode) ||
                is_ammo_human(productcode) ||
                is_background(productcode) ||
                is_custom_base(productcode);
    }

    /// <summary>
    /// Each slot compares the code against its account key. While a key is empty, that slot's
    /// default product (idAmmo10, idAmmo03, idCusto00, idCusto09, idCusto08) counts as equipped, so
    /// a new account shows check marks without any call to equip.
    /// </summary>
    public static bool is_equipped(string productcode) {
        if (is_ammo_alien(productcode)) {
            string equipped = Game.Instance.m_account.get_key("ammo_a");

            if (string.IsNullOrEmpty(equipped) && (productcode == "idAmmo10"))
                return true;

            if (productcode == equipped)
                return true;
        }


        if (is_ammo_human(productcode)) {
            string equipped = Game.Instance.m_account.get_key("ammo_h");

            if (string.IsNullOrEmpty(equipped) && (productcode == "idAmmo03"))
                return true;

            if (productcode == equipped)
                return true;
        }

        if (is_background(productcode)) {
            string equipped = Game.Instance.m_account.get_key("background");

            if ((productcode == "idCusto00") && string.IsNullOrEmpty(equipped))
                return true;

            if (productcode == equipped)
                return true;
        }

        if (is_custom_base_alien(productcode)) {
            string equipped = Game.Instance.m_account.get_key("base_a_patch");

            if ((productcode == "idCusto09") && string.IsNullOrEmpty(equipped))
                return true;

            if (productcode == equipped)
                return true;
        }

        if (is_custom_base_human(productcode)) {
            string equipped = Game.Instance.m_account.get_key("base_h_patch");

            if ((productcode == "idCusto08") && string.IsNullOrEmpty(equipped))
                return true;

            if (productcode == equipped)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the code into its slot key, marks the account dirty, and refreshes the live object
    /// that uses that slot when one exists. The background is reloaded by running Start again on
    /// the "_background" object; any exception is swallowed, for example when that object is
    /// absent.
    /// </summary>
    public static void equip(string productcode) {
        if (is_ammo_alien(productcode)) {
            Game.Instance.m_account.set_key("ammo_a", productcode);
            Game.Instance.m_account_dirty = true;
            if (Base.Instance)
                Base.Instance.set_basic_weapon();
        }
        if (is_ammo_human(productcode)) {
            Game.Instance.m_account.set_key("ammo_h", productcode);
            Game.Instance.m_account_dirty = true;
            if (Base.Instance)
                Base.Instance.set_basic_weapon();
        }
        if (is_background(productcode)) {
            Game.Instance.m_account.set_key("background", productcode);
            Game.Instance.m_account_dirty = true;
            try {
                GameObject.Find("_background").SendMessage("Start");
            } catch (Exception) { };
        }
        if (is_custom_base_alien(productcode)) {
            Game.Instance.m_account.set_key("base_a_patch", productcode);
            Game.Instance.m_account_dirty = true;
            if (Base.Instance)
                Base.Instance.UpdateSprite();
        }
        if (is_custom_base_human(productcode)) {
            Game.Instance.m_account.set_key("base_h_patch", productcode);
            Game.Instance.m_account_dirty = true;
            if (Base.Instance)
                Base.Instance.UpdateSprite();
        }
    }

    // -----------------
    // codes

    static bool is_ammo_alien(string pcode) {
        // Product codes are grouped into five equip slots: alien ammo, human ammo, background,
        // alien base patch and human base patch. Each code belongs to at most one slot.
        switch (pcode) {
            case "idAmmo10":
            case "idAmmo11":
            case "idAmmo12":
            case "idAmmo13":
                return true;
        }
        return false;
    }

    static bool is_ammo_human(string pcode) {
        switch (pcode) {
            case "idAmmo03":
            case "idAmmo04":
            case "idAmmo05":
            case "idAmmo06":
                return true;
        }
        return false;
    }

    static bool is_background(string pcode) {
        switch (pcode) {
            case "idCusto00":
            case "idCusto01":
            case "idCusto02":
            case "idCusto03":
            case "idCusto04":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Base patches of either side pass the same can_equip test but keep separate slot keys in
    /// is_equipped and equip.
    /// </summary>
    static bool is_custom_base(string pcode) {
        return
            is_custom_base_alien(pcode) ||
                is_custom_base_human(pcode);
    }

    static bool is_custom_base_human(string pcode) {
        switch (pcode) {
            case "idCusto06":
            case "idCusto08":
                return true;
        }
        return false;
    }

    static bool is_custom_base_alien(string pcode) {
        switch (pcode) {
            case "idCusto07":
            case "idCusto09":
            case "idCusto10":
                return true;
        }
        return false;
    }
}
