using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Popups
{
    // One page of the shop's pager is one card.
    const float CellWidth = 600;

    // The shop and its VIP popup, and a card prefab per shop item type, each with its own buy
    // button name so the player can tell them apart.
    static void ShopPopups()
    {
        GameObject shop = Closable("Shop");
        Shop shopView = Build.Add<Shop>(shop);
        shopView.m_root = Build.Child(shop, "Cells").transform;
        shopView.m_horizontalScrollSnap = Build.Add<HorizontalScrollSnap>(shop);
        shopView.m_horizontalScrollSnap.m_content = shopView.m_root;
        shopView.m_horizontalScrollSnap.m_pageWidth = CellWidth;

        ShopItemDisplay daily = Card("ShopCardDaily", "BuyDaily", "BuyDaily");
        Part<Text>(daily, "Title").text = "Daily offer";
        daily.m_timeLeft = Part<Text>(daily, "m_timeLeft");
        daily.m_gameCurrencyIcon = Build.Child(daily.gameObject, "m_gameCurrencyIcon");
        daily.m_skinSettingDisplay = Build.Fill(Part<SkinSettingDisplay>(daily, "m_skinSettingDisplay"));
        daily.m_powerDisplay = Build.Fill(Part<PowerDisplay>(daily, "m_powerDisplay"));
        daily.m_powerDisplay.m_stars = new List<GameObject>();

        foreach (Rarity rarity in new[] { Rarity.Common, Rarity.Rare, Rarity.Legendary })
        {
            ShopItemDisplay chest = Named(Card("ShopCardReward" + rarity, "BuyChest" + rarity, "BuyProduct"));
            chest.m_gameCurrencyIcon = Build.Child(chest.gameObject, "m_gameCurrencyIcon");
            chest.m_animation = Part<Animation>(chest, "m_animation");
            chest.m_animation.clip = new AnimationClip();
        }

        Named(Card("ShopCardCoins", "BuyCoins", "BuyProduct"));
        Named(Card("ShopCardBundle", "BuyVip", "BuyProduct"));
        Named(Item(Closable("Bundle"), "Buy", "BuyProduct")).m_id = "vip";
    }

    // A page of the pager: a scalable cell with an item display.
    static ShopItemDisplay Card(string p_name, string p_buy, string p_method)
    {
        GameObject root = StandInHost.NewPrefab(p_name);
        ScalableCell cell = Build.Fill(Build.Add<ScalableCell>(root));
        cell.m_cellWidth = CellWidth;
        cell.m_maxScaleDown = 0.8f;
        return Item(root, p_buy, p_method);
    }

    // An item display with its picture, price and buy button.
    static ShopItemDisplay Item(GameObject p_root, string p_buy, string p_method)
    {
        ShopItemDisplay display = Build.Add<ShopItemDisplay>(p_root);
        display.m_image = Part<Image>(display, "m_image");
        display.m_price = Part<Text>(display, "m_price");
        display.m_buttonDisplay = Build.Fill(Build.Add<ButtonDisplay>(Scenes.Button(p_root, p_buy, display, p_method)));
        return display;
    }

    static ShopItemDisplay Named(ShopItemDisplay p_display)
    {
        p_display.m_name = Part<Text>(p_display, "m_name");
        p_display.m_subtitle = Part<Text>(p_display, "m_subtitle");
        return p_display;
    }

    static T Part<T>(Component p_owner, string p_name) where T : Component
    {
        return Build.Add<T>(Build.Child(p_owner.gameObject, p_name));
    }
}
