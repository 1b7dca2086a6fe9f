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
    /// The store's price text for its products (empty until the store is initialised); chests,
    /// which the store doesn't sell, show their coin price.
    /// </summary>
    public string Price
    {
        get { return m_type == ShopItemType.Reward ? Bloop.Utils.FormatNumber(m_gameCurrencyPrice) : IAPSystem.Price(m_itemId); }
    }
}
