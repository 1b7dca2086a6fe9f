/*
 * Drives a first race through session commands, from Play and the tutorial popup to the GameOver
 * popup, its ranking and stars, then starts a second race. The state is read back from the printed
 * output and from the static GameController, GameplayController and scene-object lists. A separate
 * test places a Parallax layer and checks where it ends up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    // The first race from the menu to the results, then a second start without the tutorial.
    [Fact]
    public void RaceFromPlayToResults()
    {
        Session.Start();
        // A new save shows the tutorial popup on the first Play, and closing it at the next step
        // leads into the countdown.
        Assert.Contains("popups: Tuto", Session.Run("wait 3", "click Play", "wait 1"));

        string start = Session.Run("click Close", "wait 4");
        Assert.Contains("Countdown: 3", start);
        Assert.Contains("Countdown: GO", start);
        Assert.True(GameController.IsStarted);
        Assert.Equal(3, StandInHost.SceneObjects.Count(g => g.activeInHierarchy && g.GetComponent<Blob>() != null && !g.GetComponent<Blob>().m_player));
        Assert.Contains(StandInHost.SceneObjects, g => g.transform.parent != null && g.transform.parent.name == "Level" && g.GetComponent<PolygonCollider2D>()?.points.Length > 100);
        Assert.Contains(StandInHost.SceneObjects, g => g.name == "FinishLine(Clone)");
        Assert.Matches(@"Position: \d\n", start);
        Assert.All(PowerTests.Opponents(), b => Assert.Equal(b.m_opponentSetting.m_name, b.m_display.m_opponentDisplay.m_name.text));

        string race = string.Empty;
        // Runs in five-second steps for at most 120 seconds, and stops once the GameOver popup has
        // been printed.
        for (int i = 0; i < 24 && !race.Contains("popups: GameOver"); i++)
        {
            race += Session.Run("wait 5");
        }
        Assert.Contains("plays: FinishLine(Clone)/m_animation", race);
        Assert.Contains("popups: GameOver", race);
        int rank = GameController.RankingResults.Single(r => r.m_opponent == null).m_rank;
        Assert.Contains("Row" + rank + "/m_rank: " + rank + GameplayController.Ordinal(rank), race);
        Assert.Contains("Rank: " + rank, race);
        // Rank 1 gives 3 stars, rank 2 gives 2 and rank 3 gives 1; any lower rank gives 0.
        Assert.Equal(rank <= 3 ? 4 - rank : 0, GameController.Stars);
        Assert.Equal(1, Bloop.Game.User.m_gameCounter);
        // No interstitial is asked of a desktop player.
        Assert.DoesNotContain("showInters", race);

        // A racer that crosses the line again is not ranked twice.
        Move move = GameplayController.PlayerBlob.GetComponent<Move>();
        Vector3 line = StandInHost.SceneObjects.First(g => g.name == "FinishLine(Clone)").transform.position;
        // The player is moved to three units before the line and then onto it, so it crosses the
        // finish a second time after it has already been ranked.
        move.TeleportTo(line + Vector3.left * 3);
        Session.Run("wait 0.2");
        move.TeleportTo(line + Vector3.up);
        Session.Run("wait 0.2");
        Assert.Single(GameController.RankingResults, r => r.m_opponent == null);

        // The mission text shows the stars just earned over its goal.
        string stars = Session.Run("click Continue", "wait 4");
        Assert.Contains("Mission/m_progressText: " + GameController.Stars + "/", stars);
        Assert.DoesNotContain("Exception", stars);
        // A done mission offers the chest instead of Play again; closing it goes back to the menu's Play.
        string again = Player.Screen().Contains("PlayAgain") ? Session.Run("click PlayAgain", "wait 4") : Session.Run("click Close", "wait 2", "click Play", "wait 4");
        Assert.DoesNotContain("Tuto", again);
        Assert.Contains("Countdown: GO", again);
    }

    // A parallax layer follows its target scaled, at the depth its offset gives.
    [Fact]
    public void ParallaxLayerFollowsAtItsOffsetDepth()
    {
        Session.Start();
        Session.Run("wait 2");
        Parallax layer = new GameObject("Layer").AddComponent<Parallax>();
        Session.Run("wait 0.1");
        layer.SetTarget(new GameObject("Target").transform);
        layer.m_target.position = new Vector3(4, 2, 0);
        layer.m_coef = new Vector2(0.5f, 0);
        layer.m_offset = new Vector3(1, 1, 5);
        Session.Run("wait 0.5");
        Vector3 position = layer.transform.localPosition;
        // The asserted values fit the target times coef plus the offset in x and y, with z taken
        // from the offset: 4 × 0.5 + 1 = 3, 2 × 0 + 1 = 1, z = 5.
        Assert.Equal((3f, 1f, 5f), (position.x, position.y, position.z));
    }
}
