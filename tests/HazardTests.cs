/*
 * xUnit tests of race hazards: spikes, the eel and the jelly stain. Each test first calls
 * StartRace, which opens a race from the menu and waits up to 6 s for GameController.IsStarted. A
 * hazard is then spawned from its pool near the racers. PowerTests.Until waits for a condition and
 * returns the session output gathered while waiting, and that output is searched for the expected
 * log lines.
 */
using System.Linq;
using Bloop;
using UnityEngine;
using Xunit;

public class HazardTests
{
    static Blob StartRace()
    {
        Session.Start();
        Game.User.m_gameCounter = 1;
        Session.Run("wait 3", "click Play");
        PowerTests.Until(() => GameController.IsStarted, 6);
        // The player's blob is returned so tests can place hazards relative to it.
        return GameplayController.PlayerBlob;
    }

    // Spikes kill the racer, which respawns 2 s later above the track, blinking until its
    // protection ends.
    [Fact]
    public void HazardKillsThenTheRacerRespawnsBlinking()
    {
        Blob player = StartRace();
        // The spikes are placed 3 units ahead of the player at height 0, in its path.
        PoolManager.SpawnObject(Resources.Load<GameObject>("Spikes"), new Vector3(player.transform.position.x + 3, 0, 0), Quaternion.identity);
        string death = PowerTests.Until(() => player.Killed, 3);
        Assert.Contains("Player: dead, hidden", death);
        Assert.Contains("appears: DeathBlob", death);
        Assert.Contains("plays: Game/m_bloodEffect", death);
        // The dead racer is moved to about 15 on y, checked to one decimal place.
        Assert.Equal(15, player.transform.position.y, 1);

        // After 1.9 s the racer is still dead. The next 0.2 s, 2.1 s in all, passes the 2 s
        // respawn.
        Session.Run("wait 1.9");
        Assert.True(player.Killed);
        Assert.DoesNotContain(StandInHost.SceneObjects, g => g.activeSelf && g.name == "DeathBlob(Clone)");
        string respawn = Session.Run("wait 0.2");
        Assert.False(player.Killed);
        Assert.Contains("Player: blinking", respawn);
        Assert.Contains("Player: normal", Session.Run("wait 4"));
    }

    // The eel stays hidden, harmless, until its detection area sees a racer; then it shows and kills.
    [Fact]
    public void EelAppearsWhenARacerComesNear()
    {
        StartRace();
        float ahead = 0;
        foreach (Transform blob in GameplayController.Blobs)
        {
            // Finds the foremost racer's x, so the eel placed 10 units beyond it starts with no
            // racer near.
            ahead = Mathf.Max(ahead, blob.position.x);
        }
        GameObject eel = PoolManager.SpawnObject(Resources.Load<GameObject>("Eel"), new Vector3(ahead + 10, 0, 0), Quaternion.identity);
        Animator animator = eel.GetComponent<Eel>().m_animator;
        Session.Run("wait 0.05");
        Assert.False(animator.GetBool("Display"));

        string shown = PowerTests.Until(() => animator.GetBool("Display"), 3);
        // The kill line may already be in the output captured while waiting for Display, so both
        // outputs are searched together.
        Assert.Contains("dead, hidden", shown + PowerTests.Until(() => GameplayController.Blobs.Exists(t => t.GetComponent<Blob>().Killed), 3));
    }

    // An opponent's jelly slows the player, whose screen shows the slime.
    [Fact]
    public void StainOnThePlayerShowsOnScreen()
    {
        Blob player = StartRace();
        // The other racers are sent back, away from the jelly.
        Blob opponent = PowerTests.Opponents()[0];
        // The opponent is set 1.5 units ahead of the player, inside the jelly's reach. The others
        // are moved 10 units behind.
        opponent.GetComponent<Move>().TeleportTo(player.transform.position + Vector3.right * 1.5f);
        foreach (Blob other in PowerTests.Opponents().Skip(1))
        {
            other.GetComponent<Move>().TeleportTo(player.transform.position + Vector3.left * 10);
        }
        Session.Run("wait 0.05");
        PowerSystem.Trigger(PowerType.Jelly, opponent.GetComponent<Move>(), opponent);

        string stain = PowerTests.Until(() => player.m_display.m_stain.activeSelf, 2);
        // The stained player moves at 0.4 of its speed, while the opponent that triggered the
        // jelly keeps 1.
        Assert.Equal(0.4f, PowerTests.Slowdown(player));
        Assert.Equal(1f, PowerTests.Slowdown(opponent));
        Assert.Contains("screen stain: stain_slime", stain + Session.Run("wait 0.05"));
    }
}
