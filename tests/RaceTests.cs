using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    // Jobs 2 and 3: the first race from the menu to the results, then a second start without the tutorial.
    [Fact]
    public void RaceFromPlayToResults()
    {
        Session.Start();
        Assert.Contains("popups: Tuto", Session.Run("wait 3", "click Play", "wait 1"));

        string start = Session.Run("click Close", "wait 4");
        Assert.Contains("Countdown: 3", start);
        Assert.Contains("Countdown: GO", start);
        Assert.True(GameController.IsStarted);
        Assert.Equal(3, StandInHost.SceneObjects.Count(g => g.activeInHierarchy && g.GetComponent<Blob>() != null && !g.GetComponent<Blob>().m_player));
        Assert.Contains(StandInHost.SceneObjects, g => g.transform.parent != null && g.transform.parent.name == "Level" && g.GetComponent<PolygonCollider2D>()?.points.Length > 100);
        Assert.Contains(StandInHost.SceneObjects, g => g.name == "FinishLine(Clone)");
        Assert.Matches(@"Position: \d\n", start);

        string race = string.Empty;
        for (int i = 0; i < 24 && !race.Contains("popups: GameOver"); i++)
        {
            race += Session.Run("wait 5");
        }
        Assert.Contains("plays: FinishLine(Clone)/m_animation", race);
        Assert.Contains("popups: GameOver", race);
        int rank = GameController.RankingResults.Single(r => r.m_opponent == null).m_rank;
        Assert.Contains("Row" + rank + "/m_rank: " + rank + GameplayController.Ordinal(rank), race);
        Assert.Contains("Rank: " + rank, race);
        Assert.Equal(rank <= 3 ? 4 - rank : 0, GameController.Stars);
        Assert.Equal(1, Bloop.Game.User.m_gameCounter);

        Assert.Contains("Mission/m_progressText: " + GameController.Stars + "/", Session.Run("click Continue", "wait 4"));
        // A done mission offers the chest instead of Play again; closing it goes back to the menu's Play.
        string again = Player.Screen().Contains("PlayAgain") ? Session.Run("click PlayAgain", "wait 4") : Session.Run("click Close", "wait 2", "click Play", "wait 4");
        Assert.DoesNotContain("Tuto", again);
        Assert.Contains("Countdown: GO", again);
    }
}
