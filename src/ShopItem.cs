using System;
using UnityEngine;

[Serializable]
public class ShopItem
{
    public ShopItemType m_type;
    public string m_itemId;
    public GameObject m_prefab;
    public Sprite m_sprite;
    public Rarity m_rarity;
    public int m_gameCurrencyPrice;
    public int m_amount;

    /// <summary>
    /// The store's price text for this product; empty until the store is initialised.
    /// </summary>
    public string Price
    {
        get { return IAPSystem.Price(m_itemId); }
    }
}
