/*
 * xUnit tests of menu systems, each run through a scripted session: the gift timer and gift
 * popups, settings and sound muting, score sharing, saving, popup blur, and scene fades. Find and
 * Object search the host's scene objects by component type or by exact name. A test changes
 * statics such as NetworkSystem.isOnline or Game.User, drives the menu with Session.Run, and reads
 * either the output or the screen text. Session.Start returns the save folder. Passing that folder
 * back in restarts the game on the same files, which is how saved progress is checked.
 */
using System;
using System.IO;
using System.Linq;
using Bloop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuSystemsTests
{
    static T Find<T>() where T : Component
    {
        // First throws when no scene object has a T, failing the test at this call.
        return StandInHost.SceneObjects.Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    static GameObject Object(string p_name)
    {
        return StandInHost.SceneObjects.First(g => g.name == p_name);
    }

    [Fact]
    public void GiftOfflineShowsTheOfflinePopup()
    {
        Session.Start();
        Session.Run("wait 2");
        NextGiftTimer timer = Find<NextGiftTimer>();
        // MenuController hides the gift button; shown, it tells the countdown or the ready state.
        Assert.False(timer.gameObject.activeSelf);
        // The test shows the hidden button itself, so the timer updates its Ready and Countdown
        // children.
        timer.gameObject.SetActive(true);
        Session.Run("wait 0.1");
        Assert.True(Object("Ready").activeSelf);
        Assert.False(Object("Countdown").activeSelf);
        Game.User.m_nextGiftTimestamp = Utils.Timestamp() + 600;
        Session.Run("wait 0.1");
        Assert.False(Object("Ready").activeSelf);
        // A timestamp 600 s ahead shows as "10:00".
        Assert.Equal("10:00", Object("Countdown").GetComponent<Text>().text);

        // The ping's URL is empty, so the game is offline.
        Assert.False(NetworkSystem.isOnline);
        timer.OpenGift();
        string shown = Session.Run("wait 0.5", "screen");
        Assert.Contains("popups: PopupOffline", shown);
        Assert.Contains("m_title: You are not signed in", shown);
        Assert.Contains("popups: \n", Session.Run("click Continue", "wait 0.5", "screen"));
        Assert.Equal("SceneMenu", SceneSystem.LastScene);

        // During a race, Continue goes back to the menu.
        Session.Run("click Play", "wait 1");
        // The offline popup is shown directly during the race, to check that its Continue leaves
        // the race.
        Popup.Display(UISystem.Settings.m_popupOffline, true);
        Assert.Contains("scene: SceneMenu", Session.Run("wait 0.2", "click Continue", "wait 1.5"));
    }

    [Fact]
    public void GiftOnlineClaimsCoinsDoubledForVip()
    {
        Session.Start();
        Session.Run("wait 2");
        NextGiftTimer timer = Object("Gift").GetComponent<NextGiftTimer>();
        NetworkSystem.isOnline = true;
        timer.OpenGift();
        Assert.Contains("popups: Gift", Session.Run("wait 0.5"));
        string claimed = Session.Run("wait 0.5", "screen");
        Assert.Contains("popups: RewardCurrency", claimed);
        // The first gift of the cycle gives 25 coins, and the currency check shows they are added
        // to Game.User.
        Assert.Contains("m_reward: x25", claimed);
        Assert.Equal(25, Game.User.m_currency);
        Assert.Equal(1, Game.User.m_giftCounter);
        // The range of 599 to 600 allows for a second passing between the stamp and this check.
        Assert.InRange(Game.User.m_nextGiftTimestamp - Utils.Timestamp(), 599, 600);

        // The reward popup ignores Close for 1.5 s, then registers the push as it closes.
        Assert.DoesNotContain("RegisterPush", Session.Run("click Close", "wait 0.2"));
        string closed = Session.Run("wait 1.5", "click Close", "wait 0.2", "screen");
        Assert.Contains("RegisterPush", closed);
        Assert.Contains("popups: \n", closed);

        // The second gift of the cycle gives 10, doubled for VIP, and the next one waits 4 hours.
        Game.User.m_vip = true;
        // Zero puts the next gift in the past, so it can be opened at once.
        Game.User.m_nextGiftTimestamp = 0;
        NetworkSystem.isOnline = true;
        timer.OpenGift();
        // 10 coins doubled for VIP give 20, and the total becomes 25 + 20 = 45. 14400 s is the
        // four-hour wait.
        Assert.Contains("m_reward: x20", Session.Run("wait 1", "screen"));
        Assert.Equal(45, Game.User.m_currency);
        Assert.InRange(Game.User.m_nextGiftTimestamp - Utils.Timestamp(), 14399, 14400);
        // isOnline is static, so it is reset here for later tests.
        NetworkSystem.isOnline = false;
    }

    [Fact]
    public void SettingsMuteAndRestore()
    {
        Session.Start();
        Session.Run("wait 2");
        // A looping sound of its own source, as the game's emitters play them.
        GameObject loop = new GameObject("Loop");
        // The object stays inactive while the emitter is set up. Activating it afterwards runs the
        // emitter's start with its key and flags already set.
        loop.SetActive(false);
        AudioEmitter emitter = loop.AddComponent<AudioEmitter>();
        emitter.m_audioSource = loop.AddComponent<AudioSource>();
        emitter.m_key = "EpicMode";
        emitter.m_playOnAwake = true;
        emitter.m_playOnLoop = true;
        loop.SetActive(true);

        string settings = Session.Run("click Settings", "wait 0.2", "screen");
        Assert.Contains("popups: Settings", settings);
        Assert.Contains("MuteMusic/m_image: [m_on]", settings);
        Assert.Contains("MuteSfx/m_image: [m_on]", settings);
        Assert.Contains("music: MusicMenu\n", settings);
        Assert.False(Object("Button_DataPrivacy").activeSelf);
        Assert.True(emitter.m_audioSource.isPlaying);

        // The mute clicks update the user flags, the button images and the music line. They also
        // stop the emitter's own looping source.
        string muted = Session.Run("click MuteMusic", "click MuteSfx", "screen");
        Assert.Contains("MuteMusic/m_image: [m_off]", muted);
        Assert.Contains("MuteSfx/m_image: [m_off]", muted);
        Assert.Contains("music: MusicMenu (muted)", muted);
        Assert.True(Game.User.m_musicMute && Game.User.m_sfxMute);
        Assert.False(emitter.m_audioSource.isPlaying);

        string unmuted = Session.Run("click MuteMusic", "click MuteSfx", "screen");
        Assert.Contains("MuteSfx/m_image: [m_on]", unmuted);
        Assert.Contains("music: MusicMenu\n", unmuted);
        Assert.True(emitter.m_audioSource.isPlaying);

        // RestorePurchase in this session logs a failure, since restoring purchases is not
        // supported on this platform.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", Session.Run("click RestorePurchase"));
    }

    [Fact]
    public void ShareScoreShowsTheCaptureAndSharesIt()
    {
        string folder = Session.Start();
        // The race keeps a capture every 20 s from GO.
        Session.Run("wait 2", "click Play", "wait 1", "click Close", "wait 24");
        // The player crosses the line, as Finish tells it.
        Blob player = StandInHost.SceneObjects.Select(g => g.GetComponent<Blob>()).First(b => b != null && b.m_player);
        player.m_raceFinish = true;
        // The finish is published the way Finish would publish it, with the player's flag already
        // set.
        NotificationSystem.Publish(new FinishEvent(player));
        Assert.Contains("popups: GameOver", Session.Run("wait 2"));
        // The capture shown on the Share button is square, Screen.width on each side.
        Assert.Contains("Share/m_image: [" + Screen.width + "x" + Screen.width + "]", Player.Screen());

        string file = Path.Combine(folder, "screenshot.png");
        // Within 0.5 s the file is written but nothing is shared yet. The share with its message
        // and link follows by the 1.2 s mark.
        Assert.DoesNotContain("startActivity", Session.Run("click Share", "wait 0.5"));
        Assert.True(File.Exists(file));

        string shared = Session.Run("wait 0.7");
        Assert.Contains("parse(file://" + file + ")", shared);
        Assert.Contains("I finished #" + GameController.Rank + " in my race! Can you beat me? " + Game.Data.m_link, shared);
        Assert.Contains("startActivity", shared);

        // Without a share card the gameplay capture is written.
        File.Delete(file);
        // With the share card gone, Share still writes the file, now from the gameplay capture.
        Object("Share").GetComponent<ScreenshotController>().m_share = null;
        Session.Run("click Share", "wait 0.1");
        Assert.True(File.Exists(file));
    }

    [Fact]
    public void ProgressIsSavedOnANewDayAndWhenTheGameIsLeft()
    {
        string folder = Session.Start();
        // Last played yesterday: the menu counts a consecutive day and saves.
        Game.User.m_lastSession = DateTime.Today.DayOfYear - 1;
        Session.Run("wait 2");
        // Restarting on the same folder proves the day count and date were saved, not only kept in
        // memory.
        Session.Start(folder);
        Assert.Equal(1, Game.User.m_consecutivePlay);
        Assert.Equal(DateTime.Today.DayOfYear, Game.User.m_lastSession);

        // The same day the menu saves nothing: a chest bought in the shop and the mute are kept
        // because the device pauses the game as the player leaves it.
        Game.User.AddCurrency(100);
        Session.Run("wait 2", "click Shop", "wait 0.5", "click BuyChestCommon", "wait 3", "click Close", "wait 0.5", "click Settings", "wait 0.5", "click MuteMusic");
        // Pausing saves. The reload then shows the shop purchase (100 coins spent, one chest
        // opened with its power) and the music mute, none of which the menu saved that day.
        StandInHost.Pause(true);
        Session.Start(folder);
        Assert.Equal(0, Game.User.m_currency);
        Assert.Equal(1, Game.User.m_rewardCounter);
        Assert.True(Game.HasPower(PowerType.Resurection));
        Assert.True(Game.User.m_musicMute);
    }

    [Fact]
    public void PopupsBlurAndHideUntilTheLastCloses()
    {
        Session.Start();
        Session.Run("wait 2");
        // A second camera shows that the blur turns off other cameras and turns them back on
        // afterwards.
        Camera other = new GameObject("OtherCamera").AddComponent<Camera>();
        BlurBrightness blur = Camera.main.GetComponent<BlurBrightness>();
        GameObject settings = Object("Settings");
        Assert.False(blur.enabled);

        Session.Run("click Settings", "wait 0.2");
        Assert.True(blur.enabled);
        Assert.False(other.enabled);
        Assert.False(settings.activeSelf);
        // Another mode keeps the cameras it already turned off.
        BlurSystem.BlurScreen(BlurMode.Dark);

        Object("Gift").GetComponent<NextGiftTimer>().OpenGift();
        // Closing one popup while the gift popup is still open keeps the blur and keeps the
        // Settings button hidden.
        Session.Run("wait 0.2", "click Close", "wait 0.2");
        Assert.True(blur.enabled);
        Assert.False(settings.activeSelf);

        // Continue closes the last popup: the blur ends, the other camera returns and the Settings
        // button shows again.
        Assert.Contains("popups: \n", Session.Run("click Continue", "wait 0.2", "screen"));
        Assert.False(blur.enabled);
        Assert.True(other.enabled);
        Assert.True(settings.activeSelf);

        // The privacy button went with the first popup.
        Assert.DoesNotContain("Exception", Session.Run("click Settings", "wait 0.2", "click Close", "wait 0.2"));

        // With no shader the effect turns itself off and passes the frame through.
        blur.m_blurShader = null;
        blur.enabled = true;
        // OnRenderImage is private, so it is called through reflection, with a small source
        // texture and a null destination.
        typeof(BlurBrightness).GetMethod("OnRenderImage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(blur, new object[] { new RenderTexture(8, 8, 0), null });
        Assert.False(blur.enabled);
    }

    [Fact]
    public void SceneLoadsFadeAndTheFlashRisesAndFalls()
    {
        Session.Start();
        Session.Run("wait 2.5");
        SceneSystem system = Find<SceneSystem>();
        // The fade root stays inactive while no load is running.
        Assert.False(system.m_root.activeSelf);

        // The screen covers over 0.5 s, the scene swaps behind it, then it uncovers.
        Session.Run("click Play", "wait 0.3");
        // At 0.3 s the screen is covered and the old scene still has no Level. At 0.8 s Level
        // exists behind the cover, and by 1.3 s the cover is gone.
        Assert.True(system.m_root.activeSelf);
        Assert.Null(StandInHost.SceneObjects.FirstOrDefault(g => g.name == "Level"));
        Session.Run("wait 0.5");
        Assert.True(system.m_root.activeSelf);
        Assert.NotNull(StandInHost.SceneObjects.FirstOrDefault(g => g.name == "Level"));
        Session.Run("wait 0.5");
        Assert.False(system.m_root.activeSelf);

        // Traced: alpha is about 0.5 at 0.25 s, near 1 at 0.5 s, and about 0.5 at 0.75 s. By 1.05
        // s the flash root is off.
        SceneSystem.FlashEffect(1);
        Assert.True(system.m_rootFlash.activeSelf);
        Session.Run("wait 0.25");
        Assert.InRange(system.m_canvasGroupFlash.alpha, 0.4f, 0.6f);
        Session.Run("wait 0.25");
        Assert.InRange(system.m_canvasGroupFlash.alpha, 0.9f, 1f);
        Session.Run("wait 0.25");
        Assert.InRange(system.m_canvasGroupFlash.alpha, 0.4f, 0.6f);
        Session.Run("wait 0.3");
        Assert.False(system.m_rootFlash.activeSelf);
    }
}
