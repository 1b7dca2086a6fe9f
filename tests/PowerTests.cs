using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Bloop;
using UnityEngine;
using Xunit;

public class PowerTests
{
    // Starts a race from the menu with skin p_skin, its three powers unlocked through the game's
    // own calls, and runs until the countdown's GO.
    public static string Race(int p_skin)
    {
        Session.Start();
        Game.UnlockToken(Game.User.m_tokens.Find(t => t.m_skinId == 1 && t.m_indexPower == 0));
        Game.UnlockSkin(Game.Data.m_skins.Find(s => s.m_id == p_skin));
        foreach (TokenData token in Game.User.m_tokens.Where(t => t.m_skinId == p_skin))
        {
            while (!token.Unlocked)
            {
                Game.UnlockToken(token);
            }
        }
        Game.User.m_gameCounter = 1;
        return Session.Run("wait 3", "click Play", "wait 0.5", "click Select" + p_skin.ToString("00")) + Until(() => GameController.IsStarted, 6);
    }

    // Runs steps of p_step seconds until p_done holds, at most p_seconds; returns what the player printed.
    public static string Until(Func<bool> p_done, float p_seconds, float p_step = 0.1f)
    {
        string output = string.Empty;
        for (float time = 0; time < p_seconds && !p_done(); time += p_step)
        {
            output += Session.Run("wait " + p_step.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        Assert.True(p_done(), output);
        return output;
    }

    public static List<Blob> Opponents()
    {
        return GameplayController.Blobs.Select(t => t.GetComponent<Blob>()).Where(b => !b.m_player).ToList();
    }

    public static GameObject Active(string p_prefab)
    {
        return StandInHost.SceneObjects.Single(g => g.activeSelf && g.name == p_prefab + "(Clone)");
    }

    public static float Slowdown(Blob p_blob)
    {
        return (float)typeof(Move).GetField("_coefSlowdown", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p_blob.GetComponent<Move>());
    }

    // Skin 7 holds Mine2 (2 uses), Mine3 (3) and Bomb (1).
    [Fact]
    public void PowerKeysDropTrapsUntilTheButtonGreysOut()
    {
        string start = Race(7);
        Assert.Contains("Power0: power_mine x2", start);
        Assert.Contains("Power1: power_mine x3", start);
        Assert.Contains("Power2: power_bomb x1", start);
        Assert.Contains("buttons: Power0, Power1, Power2", Player.Screen());

        string used = Session.Run("key A", "wait 0.2");
        Assert.Contains("appears: PowerMine from Player", used);
        Assert.Contains("Power0: power_mine x1", used);
        GameObject mine = Active("PowerMine");
        Assert.True(mine.transform.position.x < GameplayController.Player.position.x);
        Assert.Contains(StandInHost.SceneObjects, g => g.activeSelf && g.name == "Puff(Clone)");

        // The racer that runs into the trap dies, and the trap goes back to its pool.
        Blob opponent = Opponents()[0];
        opponent.GetComponent<Move>().TeleportTo(mine.transform.position);
        Assert.Contains("dead, hidden", Session.Run("wait 0.2"));
        Assert.True(opponent.Killed);
        Assert.False(mine.activeSelf);

        string last = Session.Run("key A", "wait 0.2", "key A", "wait 0.2", "key Z", "wait 0.2");
        Assert.Contains("Power0: power_mine x0, greyed out", last);
        Assert.Contains("Power1: power_mine x2", last);
        Assert.Equal(2, Regex.Matches(last, "appears: PowerMine").Count);
        PowerController button = StandInHost.SceneObjects.Single(g => g.name == "Power0").GetComponent<PowerController>();
        Assert.Equal(UISystem.Settings.m_colorPowerDisabled, button.m_image.color);

        string bomb = Session.Run("click Power2", "wait 0.2");
        Assert.Contains("appears: PowerBomb from Player", bomb);
        Assert.Contains("Power2: power_bomb x0, greyed out", bomb);
    }

    // Skin 9 holds Fireball3, Slime and Slime2: a fireball kills the racer it hits, slime slows it.
    [Fact]
    public void ThrownBallsKillOrSlowTheRacerTheyHit()
    {
        Race(9);
        Session.Run("key A", "wait 0.1");
        GameObject fireball = Active("PowerFireball");
        Assert.True(fireball.GetComponent<Rigidbody2D>().velocity.x > 0);
        Blob hit = Opponents()[0];
        hit.GetComponent<Move>().TeleportTo(fireball.transform.position);
        Session.Run("wait 0.2");
        Assert.True(hit.Killed);

        Session.Run("key Z", "wait 0.1");
        Blob stained = Opponents()[1];
        stained.GetComponent<Move>().TeleportTo(Active("PowerSlime").transform.position);
        Assert.Contains(": stain", Session.Run("wait 0.2"));
        Assert.True(stained.m_display.m_stain.activeSelf);
        Assert.Equal(0.4f, Slowdown(stained));
        Session.Run("wait 2");
        Assert.Equal(1f, Slowdown(stained));
        Assert.False(stained.m_display.m_stain.activeSelf);
    }

    // Skin 10's power C is MiniThunder2 (2 uses): the cloud strikes once per use, the pooled cloud too.
    [Fact]
    public void ThunderCloudStrikesOnEveryUse()
    {
        Race(10);
        GameObject cloud = null;
        string output = string.Empty;
        for (int use = 0; use < 2; use++)
        {
            Until(() => !GameplayController.PlayerBlob.Killed && !StandInHost.SceneObjects.Any(g => g.activeSelf && g.name == "PowerCloud(Clone)"), 6);
            output += Session.Run("key E", "wait 0.05");
            Assert.True(cloud == null || cloud == Active("PowerCloud"));
            cloud = Active("PowerCloud");
            GameObject thunder = cloud.GetComponent<Cloud>().m_thunder.gameObject;
            Assert.False(thunder.activeSelf);
            // Frame by frame: the lightning lasts until it strikes, which may be the next frame.
            int killed = GameplayController.Blobs.Count(t => t.GetComponent<Blob>().Killed);
            bool struck = false;
            Until(() => (struck |= thunder.activeSelf) && GameplayController.Blobs.Count(t => t.GetComponent<Blob>().Killed) > killed, 6, 1f / 60);
        }
        Assert.Contains("Power2: power_minithunder x0, greyed out", output);

        // A target killed as the attack starts: the cloud goes back to the pool once, so the
        // clone handed out again stays out.
        GameObject prefab = Game.Data.m_powers.Find(p => p.m_type == PowerType.MiniThunder2).m_object;
        Blob target = Opponents()[0];
        Until(() => !target.Killed && !target.Invincibility && !cloud.activeSelf, 6, 1f / 60);
        target.GetComponent<Move>().TeleportTo(GameplayController.PlayerBlob.transform.position + Vector3.right * 30);
        PoolManager.SpawnObject(prefab, target.transform.position + Vector3.up * 3, Quaternion.identity).GetComponent<Cloud>().SetTarget(target, target.transform);
        Until(() => target.Killed, 3, 1f / 60);
        Until(() => !cloud.activeSelf, 3, 1f / 60);
        Assert.Same(cloud, PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity));
        Session.Run("wait 2.5");
        Assert.True(cloud.activeSelf);
    }

    // Skin 12's power A is SuperSaiyan: six seconds of ulti, invincible, killing the racers it touches.
    [Fact]
    public void UltimateMakesThePlayerAnInvincibleKiller()
    {
        Race(12);
        string ulti = Session.Run("key A", "wait 0.3");
        Assert.Contains("Player: blinking, ulti, flash", ulti);
        Assert.Contains("plays: Game/m_thunderEffect", ulti);
        Blob player = GameplayController.PlayerBlob;
        Assert.True(player.Invincibility);

        Blob touched = Opponents()[0];
        touched.GetComponent<Move>().TeleportTo(player.transform.position + Vector3.right * 0.5f);
        Session.Run("wait 0.2");
        Assert.True(touched.Killed);
        Assert.False(player.Killed);

        Session.Run("wait 6");
        Assert.False(player.m_display.m_ulti.activeSelf);
        Assert.True(player.GetComponent<Kill>() == null);
    }

    // An opponent given the bomb launcher spends its one charge, and only that one.
    [Fact]
    public void OpponentsSpendTheirCharges()
    {
        Session.Start();
        Game.User.m_gameCounter = 1;
        Session.Run("wait 3", "click Play");
        Until(() => GameplayController.Blobs != null, 2);
        foreach (Blob opponent in Opponents())
        {
            opponent.GetComponent<AIPower>().SetPower(PowerType.BombLauncher);
        }
        Until(() => GameController.IsStarted, 6);
        Func<Blob, int> launchers = p_blob => StandInHost.SceneObjects.Count(g => g.name == "PowerBombLauncher(Clone)" && g.transform.parent == p_blob.transform);
        string race = Until(() => Opponents().Any(b => launchers(b) > 0), 4) + Session.Run("wait 2");
        Assert.Matches("appears: LauncherBomb from (?!Player)", race);
        Assert.All(Opponents(), b => Assert.True(launchers(b) <= 1));
    }
}
