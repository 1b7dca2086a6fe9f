/*
 * xUnit tests play the chest flow through a scripted session. Each test calls Session.Start, sets
 * fields of Game.User directly, and then uses Session.Run to wait or click buttons by name.
 * Results are checked both in the user data and in lines of the text screen that Player.Screen
 * returns. The helpers build on each other: OpenChest shows the reward popup, Token finds a
 * collection entry, and AfterFirstChest uses Token to make the user look as if the free first
 * chest is already done.
 */
using System;
using System.Linq;
using Bloop;
using UnityEngine;
using Xunit;

public class ChestTests
{
    // Opens the chest popup as the results popup does after a completed mission.
    static void OpenChest()
    {
        // The controller's fields are set before Popup.Display, so the popup opens on a common
        // chest. The half-second wait then lets it appear before any click.
        RewardController chest = Game.Data.m_reward.GetComponent<RewardController>();
        chest.m_type = Rarity.Common;
        chest.m_auto = false;
        Popup.Display(Game.Data.m_reward, true);
        Session.Run("wait 0.5");
    }

    static string Line(string p_start)
    {
        // First throws when no screen line starts with the prefix, so a missing line fails the
        // test right here.
        return Player.Screen().Split('\n').First(l => l.StartsWith(p_start));
    }

    static TokenData Token(int p_skinId, int p_power)
    {
        // Gives null when no token has that skin and power; callers dereference the result at
        // once.
        return Game.User.m_tokens.Find(t => t.m_skinId == p_skinId && t.m_indexPower == p_power);
    }

    // A user past the first chest, with the collection open to it.
    static void AfterFirstChest()
    {
        // Copies the state the first test reaches through the free chest: one token of skin 1,
        // power 0. After it, the chest costs coins and offers Ad and Pay instead of Free.
        Game.User.m_rewardCounter = 1;
        Token(1, 0).m_count = 1;
    }

    [Fact]
    public void FirstChestIsFreeAndGivesSkinOnesPowerAToken()
    {
        Session.Start();
        Session.Run("wait 3");
        OpenChest();
        // The first chest's button row ends in Free then Close. Later chests end in Ad, Pay,
        // Continue, Close.
        Assert.EndsWith(", Free, Close", Line("buttons:"));

        Session.Run("click Free", "wait 1");
        Assert.Equal(1, Token(1, 0).m_count);
        Assert.True(Game.HasPower(PowerType.Resurection));
        Assert.Equal("popups: ", Line("popups:"));
    }

    [Fact]
    public void PaidChestTakes25Coins()
    {
        Session.Start();
        AfterFirstChest();
        Game.User.m_currency = 30;
        Session.Run("wait 3");
        OpenChest();
        Assert.EndsWith(", Ad, Pay, Continue, Close", Line("buttons:"));

        Session.Run("click Pay", "wait 1");
        // 30 coins minus the 25-coin price leaves 5.
        Assert.Equal(5, Game.User.m_currency);
        Assert.Equal(2, Game.User.m_rewardCounter);
        // The second common chest in the first league gives a skin (RewardSystem's table).
        Assert.Equal(2, Game.User.m_skins.Count);
        Assert.Equal("popups: ", Line("popups:"));
    }

    [Fact]
    public void ChestWithTooFewCoinsOpensTheShop()
    {
        Session.Start();
        AfterFirstChest();
        Game.User.m_currency = 24;
        Session.Run("wait 3");
        OpenChest();

        Session.Run("click Pay", "wait 1");
        // With 24 coins, one short of 25, nothing is taken and the counter stays at 1. The Shop
        // opens on top of the still-open Reward popup.
        Assert.Equal(24, Game.User.m_currency);
        Assert.Equal(1, Game.User.m_rewardCounter);
        Assert.Equal("popups: Reward, Shop", Line("popups:"));
    }

    [Fact]
    public void AdShowsNothingAndCloseInARaceReturnsToTheMenu()
    {
        Session.Start();
        AfterFirstChest();
        Game.User.m_gameCounter = 1;
        // With m_gameCounter at 1, Play leads to a race that Select01 starts. The chest is then
        // opened inside the race, not in the menu.
        Session.Run("wait 3", "click Play", "click Select01", "wait 2");
        OpenChest();

        string output = Session.Run("click Ad", "wait 1");
        // The ad request appears only as a logged call, and the Reward popup stays open.
        Assert.Contains("showVideo(Reward(Clone))", output);
        Assert.Equal("popups: Reward", Line("popups:"));

        Session.Run("click Close", "wait 2");
        Assert.Equal("SceneMenu", SceneSystem.LastScene);
        // Ad and Close opened no chest, so the counter is still 1.
        Assert.Equal(1, Game.User.m_rewardCounter);
    }

    [Fact]
    public void TokensUnlockAPowerShownByPowerDisplay()
    {
        // Every first-league skin is owned with all its powers but skin 1's power B, so each
        // chest, free for VIP, and the menu's daily offer both name that token.
        Session.Start();
        Game.User.m_vip = true;
        Game.User.m_rewardCounter = 1;
        foreach (int skinId in Game.Data.m_leagues[0].m_unlockedSkinId.Skip(1))
        {
            Game.UnlockSkin(Game.Data.m_skins.Find(s => s.m_id == skinId));
        }
        // Every token is filled to its maximum, then skin 1's power B is emptied, so it is the
        // only token left to give. Its maximum shows as 3 in the "0/3" read below.
        Game.User.m_tokens.ForEach(t => t.m_count = TokenData.Max(t.m_skinId, t.m_indexPower));
        Token(1, 1).m_count = 0;
        Session.Run("wait 3");
        // The display is reached through the first MenuController found among the scene objects.
        PowerDisplay display = StandInHost.SceneObjects.Select(g => g.GetComponent<MenuController>()).First(c => c != null).m_dailyDisplay.m_powerDisplay;
        Assert.Equal("0/3", display.m_count.text);

        // Two free chests move the count 0/3 to 1/3 and then 2/3. The third, after the loop,
        // completes it: the count text empties and the unlocked mark shows.
        for (int i = 1; i <= 2; i++)
        {
            OpenChest();
            Session.Run("click Free", "wait 1");
            Assert.Equal(i + "/3", display.m_count.text);
            Assert.False(display.m_powerUnlocked.activeSelf);
        }
        OpenChest();
        Session.Run("click Free", "wait 1");
        Assert.Equal(string.Empty, display.m_count.text);
        Assert.True(display.m_powerUnlocked.activeSelf);
        Assert.True(Game.HasPower(1, 1));
    }

    [Fact]
    public void CollectionCellsAndSelect()
    {
        Session.Start();
        AfterFirstChest();
        Game.User.m_gameCounter = 1;
        Game.User.m_leaguePoint = 3;
        Game.UnlockSkin(Game.Data.m_skins.Find(s => s.m_id == 3));
        Session.Run("wait 3", "click Play", "wait 0.5");
        Assert.Equal("popups: Collection", Line("popups:"));
        // Cells are found by a two-digit name, so id 3 looks for "Cell03".
        Func<int, CollectionCell> cell = p_id => StandInHost.SceneObjects.First(g => g.name == "Cell" + p_id.ToString("00")).GetComponent<CollectionCell>();
        // Joins the active markers into one string, for example "league 7" for a cell whose league
        // lock shows the point text 7.
        Func<CollectionCell, string> state = p_cell => (p_cell.m_select.activeSelf ? "select" : "") + (p_cell.m_lock.activeSelf ? "lock" : "") + (p_cell.m_lockLeague.activeSelf ? "league " + p_cell.m_leaguePoint.text : "");
        Assert.Equal("select", state(cell(3)));
        Assert.Equal("lock", state(cell(2)));
        Assert.Equal("league 7", state(cell(7)));
        Assert.Equal("lock", state(cell(37)));

        Session.Run("click Select03", "wait 1.5");
        Assert.Equal("SceneGame", SceneSystem.LastScene);
        // Single fails unless exactly one player blob exists, so this checks there is one racer
        // for the player and that it wears skin 3.
        Assert.Equal(3, StandInHost.SceneObjects.Select(g => g.GetComponent<Blob>()).Single(b => b != null && b.m_player).m_skinSetting.m_id);
    }

    [Fact]
    public void SpecialSkinUnlockedOnceItsGoalIsReached()
    {
        Session.Start();
        // The previous day's number wrapped by ModPositive(365); on day 40 it gives 39.
        Func<int> yesterday = () => (DateTime.Today.DayOfYear - 1).ModPositive(365);
        Game.User.m_lastSession = yesterday();
        Game.User.m_consecutivePlay = 5;
        Session.Run("wait 3");
        // A session last seen yesterday moves the streak from 5 to 6.
        Assert.Equal(6, Game.User.m_consecutivePlay);
        Assert.False(Game.HasSkin((int)SpecialSkin.Faithful));

        // The next day, the menu counts the seventh consecutive day: the goal.
        Game.User.m_lastSession = yesterday();
        StandInHost.LoadScene("SceneMenu");
        Session.Run("wait 2");
        Assert.Equal(7, Game.User.m_consecutivePlay);
        Assert.True(Game.HasSkin((int)SpecialSkin.Faithful));

        // Loading the menu again on the same day leaves the skin list holding Faithful only once.
        StandInHost.LoadScene("SceneMenu");
        Session.Run("wait 2");
        Assert.Equal(1, Game.User.m_skins.Count(s => s == (int)SpecialSkin.Faithful));
    }
}
