/*
 * Picks a product to advertise from m_items. choose_best first returns the first unowned of three
 * fixed equipment codes. Otherwise it scores each eligible item: known, not tied to the opposite
 * team, not owned unless consumable, with requirements met, and consumable when f_onlyconso is
 * set. The scores are collected in a sorted multi-value dictionary, and one candidate is drawn at
 * random with a bias toward the front of that order.
 */
using System.Collections.Generic;
using KoderHack.Collections;
using UnityEngine;

[System.Serializable]
public class ShopPubItem {
    public string            m_slogan;
    public string            m_productcode;
    public Texture           m_image;
    public Team              m_team;
};

public class ShopPubData : MonoBehaviour {
    public ShopPubItem[] m_items;

    /// <summary>
    /// Returns the pub item for productcode only while that product is not owned, otherwise null.
    /// </summary>
    ShopPubItem check(string productcode) {
        Catalogue.Good good = Game.Instance.find_good( productcode );
        if (!MenuStoreL.check_purchased(good))
        {            
            for (int i = 0; i < m_items.Length; i++)
            {
                if (m_items[i].m_productcode == productcode )
                    return m_items[i];
            }
        }
        return null;
    }

    public ShopPubItem choose_best(Team team, bool f_onlyconso) {
        // ALWAYS CHANGE THIS CODE WHEN YOU CHANGE THE CATALOGUE.
        ShopPubItem result = 
            check( "idEquipment10" ) ??
            check( "idEquipment07" ) ??
            check( "idEquipment04" );

        if (result != null)
            return result;

        MultiValueSortedDictionary<float, ShopPubItem> sorteddictionary
            = new MultiValueSortedDictionary<float, ShopPubItem>();
        foreach (ShopPubItem each in m_items) {
            Catalogue.Good good = Game.Instance.find_good(each.m_productcode);

            if ((good == null)
                || (f_onlyconso && !good.consommable)
                || (each.m_team == Team.Alien && team == Team.Human)
                || (each.m_team == Team.Human && team == Team.Alien)
                || (!good.consommable && MenuStoreL.check_purchased(good))
                || (!MenuStoreL.requierements_fullfilled(good)))
                continue;

            float score = -1;

            // Consumable score is stock times price divided by Value: stock 2, price 50 and Value
            // 100 give 1, and no stock gives 0. Without f_onlyconso, the score is the gap between
            // price and balance, plus 1000000 times that ratio for consumables already held.
            if (f_onlyconso) {
                if (good.consommable) {
                    // 1 = essentiel & nul, 0 = inutile & trop
                    score = (MenuStoreL.get_consommable(good.Marker) * good.price) / (float)good.Value;
                }
            } else {
                // score le plus faible parmi ceux disponibles
                score = Mathf.Abs(good.price - Game.Instance.m_account.Coins);

                if (good.consommable) {
                    // tres peu désirable si on en a déjà
                    score += 1000000 * ((MenuStoreL.get_consommable(good.Marker) * good.price) / (float)good.Value);
                }
            }

            sorteddictionary.Add( score, each );
        }
        
        if (sorteddictionary.Count > 0) {
            List<ShopPubItem> candidates = new List<ShopPubItem>(sorteddictionary.Values);

            int nbCandidates = candidates.Count;
            
            float pick = Random.value;
            // Squaring a uniform pick favours low indices. With 4 candidates, a pick of 0.5 gives
            // index 1 and a pick of 0.9 gives 3.24, so index 3; index 0 comes up half the time.
            // The clamp covers a pick of exactly 1, which would give index 4.
            float idx = nbCandidates * Mathf.Pow( pick, 2f );
            int i = Mathf.Clamp((int)idx, 0, nbCandidates - 1);
            return candidates[i];
        }
        return null;
    }
}
