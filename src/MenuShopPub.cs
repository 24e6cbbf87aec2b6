/*
 * Shows one promoted shop good and sells it on click. choose_item asks ShopPubData for the best
 * item for the team opposing the current wave, and looks up its catalogue good. fillui then copies
 * slogan, price, currency and icon into the child items cached by bindings. After a confirmed,
 * successful purchase a new item is chosen and shown.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MenuShopPub : MonoBehaviour {

    UIText m_title;
    UIText m_price;
    UIImage m_realCurrency;
    UIImage m_coinCurrency;
    UIImage m_itemIcon;
    UIBaseItem m_button;
    
    UIBaseItem m_root;
    UIRootItem m_page;
    UIAnimation m_anim;
    
    ShopPubItem m_itempub;
    Catalogue.Good m_good;
    
    public MenuGift m_GiftBoard;
    
    void Awake() {
        bindings();
    }

    void Update() {
        // Handles at most one buy click per frame, and only while the panel is visible.
        if(m_root.Visible) {
            foreach(UIBaseItem lItem in m_page.m_released) {
                if(lItem == m_button) {
                    UIDialog.Instance.ShowMessage("Do you want to by this item ?","Buy","Cancel",
                                                  (obj) => {
                        if(obj == UIDialog.RetButton.Left) {
                            MenuStoreL.buy(m_good,(code) => {
                                switch(code) {
                                case MenuStoreL.BuyResultCode.ok :
                                    // A successful purchase picks and shows a fresh offer.
                                    choose_item();
                                    fillui();
                                break;
                                case MenuStoreL.BuyResultCode.cancelled :
                                    UIDialog.Instance.ShowMessage("Sorry,&Paiement has been refused.",null);
                                break;
                                case MenuStoreL.BuyResultCode.no_cash :
                                    UIDialog.Instance.ShowMessage("Sorry,&You need more coins.",null);
                                break;
                                default :
                                    UIDialog.Instance.ShowMessage("Unexpected result:" + code.ToString(),null);
                                break;
                                }
                            });
                        }
                    });
                    break;
                }
            }
        }
    }

    void OnEnable() {
        // Nothing is filled until bindings has found the panel's UIBaseItem.
        if(m_root == null) return;
        choose_item();
        fillui();
    }

    void on_display() {
        choose_item();
        fillui();

        // When the gift board shows, the offer panel is left as it is. Otherwise the panel deploys
        // only when a good was found.
        if(m_GiftBoard != null && m_GiftBoard.Show()) return;
        if(m_anim) {
            m_anim.deploy(m_good != null);
        }
        
    }

    void bindings() {
        m_page = transform.root.GetComponent<UIRootItem>();
        m_root = GetComponent<UIBaseItem>();
        m_anim = GetComponent<UIAnimation>();
        m_title = UI.SubItem<UIText>(this,"TextBuyItemMultiScreen");
        m_price = UI.SubItem<UIText>(this,"Text2BuyItemMultiScreen");
        m_realCurrency = UI.SubItem<UIImage>(this,"CurrencyBuyItemMultiScreen");
        m_coinCurrency = UI.SubItem<UIImage>(this,"PieceBuyItemMultiScreen");
        m_itemIcon = UI.SubItem<UIImage>(this,"ImageBuyItemMultiScreen");
        m_button = UI.SubItem<UIImage>(this,"ButtonBuyItemMultiScreen");
    }
    
    void choose_item() {
        ShopPubData catalogue = Game.Instance.GetComponent<ShopPubData>();
        Team oTeam = Team.None;
        // Any team other than Alien, None included, offers Alien goods. Alien offers Human goods.
        if(WaveManager.Instance.Team == Team.Alien) {
            oTeam = Team.Human;
        } else {
            oTeam = Team.Alien;
        }
        // The pause menu is recognised by its root page's name and passed on to the selection.
        bool f_paused = (m_page.name == "Pause Menu");
        ShopPubItem item = catalogue.choose_best(oTeam,f_paused);
        if(item != null) {
            Catalogue.Good good = Game.Instance.find_good(item.m_productcode);
            m_itempub = item;
            m_good = good;
        } else {
            m_itempub = null;
            m_good = null;
        }
    }
    
    void fillui() {
        ShopPubItem item = m_itempub;
        Catalogue.Good good = m_good;
        // An item whose product code has no catalogue good counts as no offer, and all fields are
        // cleared.
        if(item != null && m_good != null) {
            m_title.m_text = item.m_slogan;
            // The price uses group separators, so 1500 shows "Only 1,500". A price of 0 shows
            // "Only " with no digits.
            m_price.m_text = string.Format("Only {0:#,#}",good.price);
            // Exactly one currency icon shows, chosen by currencyPapaya.
            m_realCurrency.enabled = good.currencyPapaya;
            m_coinCurrency.enabled = !good.currencyPapaya;
            m_itemIcon.Image = item.m_image;
        } else {
            m_title.m_text = string.Empty;
            m_price.m_text = string.Empty;
            m_realCurrency.enabled = false;
            m_coinCurrency.enabled = false;
            m_itemIcon.Image = null;
        }
    }
}
