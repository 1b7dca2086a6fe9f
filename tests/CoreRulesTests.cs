using System.Collections.Generic;
using System.Linq;
using Bloop;
using UnityEngine;
using Xunit;

public class CoreRulesTests
{
    public class PingEvent { }

    public class PongEvent { }

    public class Listener : MonoBehaviour
    {
        public List<object> m_received = new List<object>();
        public Listener m_late;

        public void HandleEvent(PingEvent p_event)
        {
            m_received.Add(p_event);
            // A handler that subscribes and publishes in turn, as the game's handlers do.
            if (m_late != null)
            {
                NotificationSystem.Subscribe(m_late);
                NotificationSystem.Publish(new PongEvent());
            }
        }

        public void HandleEvent(PongEvent p_event)
        {
            m_received.Add(p_event);
        }
    }

    public CoreRulesTests()
    {
        Session.Start();
        Session.Run("wait 3");
    }

    static Listener NewListener(string p_name)
    {
        Listener listener = new GameObject(p_name).AddComponent<Listener>();
        NotificationSystem.Subscribe(listener);
        return listener;
    }

    [Fact]
    public void NotificationSystemDispatch()
    {
        Listener active = NewListener("Active");
        Listener inactive = NewListener("Inactive");
        inactive.gameObject.SetActive(false);
        Listener destroyed = NewListener("Destroyed");
        Object.Destroy(destroyed.gameObject);
        StandInHost.Step();

        object pong = new PongEvent();
        NotificationSystem.Publish(pong);
        Assert.Equal(new[] { pong }, active.m_received);
        Assert.Equal(new[] { pong }, inactive.m_received);
        Assert.Empty(destroyed.m_received);

        active.m_late = new GameObject("Late").AddComponent<Listener>();
        NotificationSystem.Publish(new PingEvent());
        Assert.Equal(new[] { typeof(PongEvent), typeof(PingEvent), typeof(PongEvent) }, active.m_received.Select(e => e.GetType()));
        Assert.IsType<PongEvent>(Assert.Single(active.m_late.m_received));
    }

    [Fact]
    public void PoolManagerReusesWithOnEnable()
    {
        // The puff goes back to its pool after 1 s through ReleaseAfterDelay, whose OnEnable starts that delay.
        GameObject prefab = Resources.Load<GameObject>("Puff");
        GameObject first = PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity));
        StandInHost.Run(1.1f);
        Assert.False(first.activeSelf);

        for (int i = 0; i < 2; i++)
        {
            Assert.Same(first, PoolManager.SpawnObject(prefab, Vector3.one, Quaternion.identity));
            Assert.True(first.activeSelf);
            Assert.Equal(Vector3.one, first.transform.position);
            StandInHost.Run(1.1f);
            Assert.False(first.activeSelf);
        }
    }

    // GiftController writes the coin popup prefab before Popup.Display clones it.
    [Fact]
    public void InstantiateCopiesFieldsWrittenOnAPrefab()
    {
        GameObject prefab = Game.Data.m_rewardCurrency;
        prefab.GetComponent<RewardDisplay>().m_freeReward = false;
        Popup.Display(Game.Data.m_gift);
        Session.Run("wait 1");

        RewardDisplay shown = StandInHost.SceneObjects.Single(g => g.name == "RewardCurrency(Clone)").GetComponent<RewardDisplay>();
        Assert.True(shown.m_freeReward);
        Assert.NotSame(prefab.GetComponent<RewardDisplay>().m_reward, shown.m_reward);
        Assert.Same(shown.transform, shown.m_reward.transform.parent);
        Assert.Equal("x" + Game.User.m_currency, shown.m_reward.text);
    }

    [Fact]
    public void GameLeaguesAndSkins()
    {
        UserData user = Game.User;
        Assert.Equal("Bronze", user.LeagueCurrent.m_name);
        Assert.Equal(10, Game.AvailableSkin(7));

        Game.m_animationLeagueUnlocked = false;
        user.AddLeaguePoint(9);
        Assert.False(Game.m_animationLeagueUnlocked);
        Assert.Equal(1, Game.AvailableSkin(7));
        user.AddLeaguePoint(1);
        Assert.True(Game.m_animationLeagueUnlocked);
        Assert.Equal("Silver", user.LeagueCurrent.m_name);
        Assert.Equal(0, Game.AvailableSkin(7));
        Assert.Equal(0, Game.AvailableSkin(1));
        Assert.Equal(15, Game.AvailableSkin(13));

        user.m_leaguePoint = 1000;
        Assert.Equal(Game.Data.m_leagues.Last(), user.LeagueCurrent);
        Game.m_animationLeagueUnlocked = false;
    }

    [Fact]
    public void UnlockTokenCountsToMax()
    {
        TokenData token = Game.User.m_tokens.Single(t => t.m_skinId == 1 && t.m_indexPower == 2);
        for (int i = 0; i < TokenData.Max(1, 2); i++)
        {
            Assert.False(Game.HasPower(1, 2));
            Assert.False(Game.HasPower(PowerType.ExtraJump2));
            Game.UnlockToken(token);
        }
        Assert.True(Game.HasPower(1, 2));
        Assert.True(Game.HasPower(PowerType.ExtraJump2));
    }

    [Fact]
    public void GiftClaimCyclesAndDoublesForVip()
    {
        List<int> rewards = new List<int>();
        List<int> timers = new List<int>();
        for (int i = 0; i < 60; i++)
        {
            rewards.Add(GiftSystem.Claim());
            timers.Add(Game.User.m_nextGiftTimestamp - Utils.Timestamp());
        }
        Assert.InRange(timers[0], 599, 600);
        Assert.InRange(timers[1], 14399, 14400);
        Assert.Equal(rewards.Take(30), rewards.Skip(30));

        Game.User.m_vip = true;
        Game.User.m_giftCounter = 5;
        Assert.Equal(2 * rewards[5], GiftSystem.Claim());
    }

    [Fact]
    public void DailyOfferFourHourBlocks()
    {
        int block = DailyOfferSystem.TimestampQuarter;
        Assert.Equal(0, block % 14400);
        Assert.InRange(DailyOfferSystem.RemainingTime, 1, 14400);
        Assert.Equal(block + 14400, DailyOfferSystem.TimestampNextQuarter);
        Assert.True(DailyOfferSystem.Available);

        // A claim points m_nextDailyTimestamp at the next block: bought until that block begins.
        Game.User.m_nextDailyTimestamp = DailyOfferSystem.TimestampNextQuarter;
        Assert.True(DailyOfferSystem.Bought);
        Assert.False(DailyOfferSystem.Available);
        Game.User.m_nextDailyTimestamp = block;
        Assert.False(DailyOfferSystem.Bought);
        Assert.True(DailyOfferSystem.Available);

        // The same roll for the whole block, whatever was drawn between.
        RewardSystem.RandomDaily(out SkinSetting skin, out TokenData token);
        Random.Range(0, 100);
        RewardSystem.RandomDaily(out SkinSetting again, out TokenData againToken);
        Assert.Same(skin, again);
        Assert.Same(token, againToken);
    }

    [Fact]
    public void FirstChestGivesSkinOnesPowerA()
    {
        RewardSystem.Claim(Rarity.Common, out SkinSetting skin, out TokenData token);
        Assert.Null(skin);
        Assert.Same(Game.User.m_tokens.Single(t => t.m_skinId == 1 && t.m_indexPower == 0), token);
        Assert.Equal(1, Game.User.m_rewardCounter);
        Assert.False(Game.HasPower(PowerType.Resurection));
        Game.UnlockToken(token);
        Assert.True(Game.HasPower(PowerType.Resurection));

        RewardSystem.Claim(Rarity.Common, out skin, out token);
        Assert.NotNull(skin);
    }
}
