/*
 * Tests the shop popup opened from the menu: the cards it lists with and without VIP, buying a
 * chest with coins, jumping to the coin cards when coins run short, failed and paid store
 * purchases, and the once-per-block daily offer. xUnit builds a new instance for each test, so the
 * constructor gives every test its own fresh save and three seconds of menu. StandInStore.PayNext
 * and NetworkSystem.TimeDiffMinutes are static switches, and each test that changes them puts them
 * back in a finally block.
 */
using System.Linq;
using Bloop;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    public ShopTests()
    {
        Session.Start();
        Session.Run("wait 3");
    }

    /// <summary>
    /// Returns the first component of type T on an object active in the hierarchy. First throws
    /// when there is none, so the test fails here if the popup is not open.
    /// </summary>
    static T Find<T>() where T : Component
    {
        return StandInHost.SceneObjects.Select(g => g.GetComponent<T>()).First(c => c != null && c.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Gives the child names in sibling order with the clone suffix removed, so they compare
    /// directly with prefab names.
    /// </summary>
    static string[] Cards()
    {
        Transform root = Find<Shop>().m_root;
        return Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).name.Replace("(Clone)", string.Empty)).ToArray();
    }

    static ShopItemDisplay DailyCard()
    {
        return Find<Shop>().m_root.GetComponentsInChildren<ShopItemDisplay>().First(d => d.name.StartsWith("ShopCardDaily"));
    }

    // What a daily display shows: the rolled skin's picture, or the rolled token's skin name.
    static string Shown(ShopItemDisplay p_display)
    {
        return p_display.m_skinSettingDisplay.gameObject.activeSelf ? p_display.m_skinSettingDisplay.m_image.sprite.name : p_display.m_powerDisplay.m_skinName.text;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ShopButtonListsCards(bool p_vip)
    {
        Game.User.m_vip = p_vip;
        // With the last daily check zeroed, one frame is enough for the menu's daily alert to come
        // on.
        Game.m_lastDailyCheck = 0;
        GameObject alert = Find<MenuController>().m_dailyAlert;
        Session.Run("wait 0.1");
        Assert.True(alert.activeSelf);

        string output = Session.Run("click Shop", "wait 0.6", "screen");

        Assert.Contains("popups: Shop", output);
        string[] cards = { "ShopCardBundle", "ShopCardDaily", "ShopCardRewardCommon", "ShopCardRewardRare", "ShopCardRewardLegendary", "ShopCardCoins", "ShopCardCoins", "ShopCardCoins", "ShopCardCoins" };
        // With VIP the bundle, which is the first card, is gone and the other eight keep their
        // order.
        Assert.Equal(p_vip ? cards.Skip(1) : cards, Cards());
        Assert.Equal(!p_vip, output.Contains("ShopCardBundle(Clone)/m_name: VIP PASS"));
        Assert.Contains("ShopCardRewardRare(Clone)/m_name: Rare chest", output);
        Assert.Contains("ShopCardRewardRare(Clone)/m_price: 300", output);
        Assert.Contains("ShopCardCoins(Clone)/m_name: 1,200", output);
        Assert.Contains("Title: Daily offer", output);
        // Seen this block: the menu's alert goes off.
        Assert.False(alert.activeSelf);
    }

    [Fact]
    public void ChestBoughtWithCoinsOpensItself()
    {
        Game.User.AddCurrency(1000);

        string output = Session.Run("click Shop", "wait 0.5", "click BuyChestCommon", "wait 0.1");

        Assert.Contains("popups: Shop, Reward", output);
        // The shop already hid the privacy button.
        Assert.DoesNotContain("Exception", output);
        // The common chest costs 100, so 1000 − 100 = 900.
        Assert.Equal(900, Game.User.m_currency);
        Session.Run("wait 3");
        Assert.Equal(1, Game.User.m_rewardCounter);
        // After the chest opens, the reward counter counts it and the shop's pager is on its first
        // page.
        Assert.Equal(0, Find<Shop>().m_horizontalScrollSnap.CurrentPage);
    }

    [Fact]
    public void TooFewCoinsJumpsToCoinPage()
    {
        string output = Session.Run("click Shop", "wait 0.5", "click BuyChestCommon", "wait 1");

        HorizontalScrollSnap pager = Find<Shop>().m_horizontalScrollSnap;
        // With the bundle listed first, cards 5 to 8 are coins, so page 6 lands on the second coin
        // card.
        Assert.Equal(6, pager.CurrentPage);
        Assert.Equal("ShopCardCoins", Cards()[pager.CurrentPage]);
        Assert.DoesNotContain("popups: Shop, Reward", output);
        Assert.Equal(0, Game.User.m_rewardCounter);
    }

    [Fact]
    public void StoreRefusesUnlessPaid()
    {
        Session.Run("click Shop", "wait 0.5");

        string refused = Session.Run("click BuyVip", "click BuyCoins", "wait 0.1");

        // Without PayNext the store fails each purchase, and neither VIP nor the coins change.
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'race.vip'", refused);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'race.coins1'", refused);
        Assert.False(Game.User.m_vip);
        Assert.Equal(0, Game.User.m_currency);

        try
        {
            // PayNext is set again before each purchase that should pass. The finally block clears
            // it, so a failed assert does not leave it on for later tests.
            StandInStore.PayNext = true;
            Assert.Contains("ProcessPurchase: PASS. Product: 'race.coins1'", Session.Run("click BuyCoins", "wait 0.1"));
            Assert.Equal(500, Game.User.m_currency);
            Assert.False(Game.User.m_vip);

            StandInStore.PayNext = true;
            Session.Run("click BuyVip", "wait 0.1");
            Assert.True(Game.User.m_vip);
            // The shop rebuilt without the bundle.
            Assert.DoesNotContain("ShopCardBundle", Cards());
        }
        finally
        {
            StandInStore.PayNext = false;
        }
    }

    [Fact]
    public void DailyOfferClaimedOncePerBlock()
    {
        // Two rolls in the same block give the same skin and token, so the menu and the shop show
        // the same offer.
        RewardSystem.RandomDaily(out SkinSetting skin, out TokenData token);
        RewardSystem.RandomDaily(out SkinSetting skinAgain, out TokenData tokenAgain);
        Assert.Same(skin, skinAgain);
        Assert.Same(token, tokenAgain);
        SkinSetting priced = skin ?? Game.Data.m_skins.Find(s => s.m_id == token.m_skinId);
        Game.User.AddCurrency(1000);
        Session.Run("click Shop", "wait 0.5");
        ShopItemDisplay menuDaily = Find<MenuController>().m_dailyDisplay;
        string shown = skin != null ? skin.m_icon.name : priced.m_name;
        Assert.Equal(shown, Shown(menuDaily));
        Assert.Equal(shown, Shown(DailyCard()));
        Assert.Equal(Utils.FormatNumber(priced.Price), DailyCard().m_price.text);

        try
        {
            // Too far from the server's time: the tap does nothing.
            NetworkSystem.TimeDiffMinutes = 91;
            Session.Run("click BuyDaily", "wait 0.1");
            Assert.Equal(1000, Game.User.m_currency);

            NetworkSystem.TimeDiffMinutes = 0;
            // The second tap comes after the claim, and the currency check below shows it charges
            // nothing.
            Session.Run("click BuyDaily", "wait 0.1", "click BuyDaily", "wait 0.1");
        }
        finally
        {
            NetworkSystem.TimeDiffMinutes = 0;
        }
        Assert.Equal(1000 - priced.Price, Game.User.m_currency);
        Assert.True(skin != null ? Game.HasSkin(skin.m_id) : token.m_count == 1);
        Assert.Equal("Out of stock", DailyCard().m_price.text);

        // The claim belongs to the previous block once the block changes, and the shop rebuilds.
        Game.User.m_nextDailyTimestamp -= DailyOfferSystem.Timer;
        typeof(DailyOfferSystem).GetField("_lastQuarter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Find<DailyOfferSystem>(), DailyOfferSystem.TimestampQuarter - DailyOfferSystem.Timer);
        Assert.Equal("Out of stock", DailyCard().m_price.text);
        Session.Run("wait 0.1");
        Assert.NotEqual("Out of stock", DailyCard().m_price.text);
        Session.Run("click BuyDaily", "wait 0.1");
        // The new block's offer can be bought, so the currency drops below the balance left after
        // the first purchase.
        Assert.True(Game.User.m_currency < 1000 - priced.Price);
    }
}
