/*
 * Offers a random gift after every tenth game. Show picks one of m_gifts, increments that gift's
 * counter in the account and slides the panel in; otherwise it slides the panel out and returns
 * false.
 */
using System;
using UnityEngine;

[Serializable]
public class Gift {
    public string description;
    public Texture image;
    public string marker;
}
public class MenuGift : MonoBehaviour {
    public Gift[] m_gifts;
    UIText m_title, m_name;
    UIImage m_itemIcon;
    UIAnimation m_anim;
    /// <summary>
    /// Allows at most one gift per component instance.
    /// </summary>
    bool f_first = true;
    void Awake() {
        f_first = true;
        bindings();
    }

    void bindings() {
        m_anim = GetComponent<UIAnimation>();
        m_title = UI.SubItem<UIText>( this, "GiftMessage" );
        m_name = UI.SubItem<UIText>( this, "GiftName" );
        m_itemIcon = UI.SubItem<UIImage>( this, "GiftIcon" );
    }

    public bool Show() {
        int cnt = Game.Instance.m_account.get_counter( "game_count" );
        // A game_count of 20 gives a gift, while 25 or 0 does not.
        if ( cnt > 0 && cnt % 10 == 0 && f_first ) {
            // The integer Range excludes its upper bound, so the index is always valid; m_gifts
            // must not be empty.
            int idx = UnityEngine.Random.Range( 0, m_gifts.Length );
            Gift g = m_gifts[ idx ];
            int gift_count = Game.Instance.m_account.get_counter( g.marker );
            Game.Instance.m_account.set_counter( g.marker, gift_count + 1 );
            Game.Instance.m_account_dirty = true;
            m_name.m_text = g.description;
            m_itemIcon.Image = g.image;
            m_anim.deploy( true );
            f_first = false;
            return true;
        } else {
            m_anim.deploy( false );
            return false;
        }
    }
}
