/*
 * xUnit tests of shared game rules: notification dispatch, pool reuse, and league and skin
 * thresholds. xUnit builds a new instance for each test, so the constructor starts a fresh session
 * and waits through the menu's start before every test. Listener records every event it is handed.
 * It can also subscribe a second listener and publish again from inside a handler, to test nested
 * dispatch.
 */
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
        /// <summary>
        /// When set, the next PingEvent subscribes this listener and publishes a PongEvent from
        /// inside the handler.
        /// </summary>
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
        // Destroy takes effect only when the host steps a frame. Without this step the destroyed
        // listener would still be present at publish time.
        StandInHost.Step();

        object pong = new PongEvent();
        NotificationSystem.Publish(pong);
        Assert.Equal(new[] { pong }, active.m_received);
        // An inactive listener still receives events; only the destroyed one gets nothing.
        Assert.Equal(new[] { pong }, inactive.m_received);
        Assert.Empty(destroyed.m_received);

        active.m_late = new GameObject("Late").AddComponent<Listener>();
        NotificationSystem.Publish(new PingEvent());
        // The first Pong comes from the earlier publish. The Ping is recorded before the nested
        // publish runs, so the nested Pong follows it. The late listener, subscribed during the
        // Ping, receives only that nested Pong.
        Assert.Equal(new[] { typeof(PongEvent), typeof(PingEvent), typeof(PongEvent) }, active.m_received.Select(e => e.GetType()));
        Assert.IsType<PongEvent>(Assert.Single(active.m_late.m_received));
    }

    [Fact]
    public void PoolManagerReusesWithOnEnable()
    {
        // The puff goes back to its pool after 1 s through ReleaseAfterDelay, whose OnEnable starts that delay.
        GameObject prefab = Resources.Load<GameObject>("Puff");
        GameObject first = PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity);
        // While the first puff is still active, a second spawn must create another object.
        Assert.NotSame(first, PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity));
        // 1.1 s is just past the 1 s release delay.
        StandInHost.Run(1.1f);
        Assert.False(first.activeSelf);

        for (int i = 0; i < 2; i++)
        {
            // Once released, the same object is reused each time. It is moved to the new spawn
            // position and re-enabled, which restarts its delay.
            Assert.Same(first, PoolManager.SpawnObject(prefab, Vector3.one, Quaternion.identity));
            Assert.True(first.activeSelf);
            Assert.Equal(Vector3.one, first.transform.position);
            StandInHost.Run(1.1f);
            Assert.False(first.activeSelf);
        }
    }

    [Fact]
    public void GameLeaguesAndSkins()
    {
        UserData user = Game.User;
        Assert.Equal("Bronze", user.LeagueCurrent.m_name);
        Assert.Equal(10, Game.AvailableSkin(7));

        // The flag is static and shared across tests, so it is cleared before the check and again
        // at the end.
        Game.m_animationLeagueUnlocked = false;
        user.AddLeaguePoint(9);
        Assert.False(Game.m_animationLeagueUnlocked);
        Assert.Equal(1, Game.AvailableSkin(7));
        // The tenth point added here crosses into Silver and sets the league-unlocked animation
        // flag.
        user.AddLeaguePoint(1);
        Assert.True(Game.m_animationLeagueUnlocked);
        Assert.Equal("Silver", user.LeagueCurrent.m_name);
        Assert.Equal(0, Game.AvailableSkin(7));
        Assert.Equal(0, Game.AvailableSkin(1));
        Assert.Equal(15, Game.AvailableSkin(13));

        // Any large total gives the last league, not an index past it.
        user.m_leaguePoint = 1000;
        Assert.Equal(Game.Data.m_leagues.Last(), user.LeagueCurrent);
        Game.m_animationLeagueUnlocked = false;
    }
}
