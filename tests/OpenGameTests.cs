/*
 * Starts a fresh session, lets three seconds pass and checks both the printed screen and the live
 * scene objects for the menu's state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OpenGameTests
{
    // The systems start and open the menu, with its music, a race mission and the league's environment.
    [Fact]
    public void OpenTheGameShowsTheMenu()
    {
        Session.Start();
        string menu = Session.Run("wait 3", "screen");

        Assert.Contains("scene: SceneMenu", menu);
        Assert.Contains("music: MusicMenu\n", menu);
        Assert.NotNull(Bloop.Game.User.RaceCurrent);
        // The background is looked up by the current league's environment, so the printed name
        // follows whichever league the new save starts in.
        Sprite background = Bloop.Game.Data.m_environments.Find(e => e.m_environment == Bloop.Game.User.LeagueCurrent.m_environment).m_background;
        Assert.Contains("Environment/m_background: [" + background.name + "]", menu);
        Transform menuRoot = StandInHost.SceneObjects.Single(g => g.GetComponent<MenuController>() != null).transform;
        Assert.All(new[] { "Panel/RootTop/Currency", "Panel/BottomRoot/Gift", "Panel/BottomRoot/Promote" }, path => Assert.False(menuRoot.Find(path).gameObject.activeSelf));
    }
}
