/*
 * Registers the UI prefabs, each made by StandInHost.NewPrefab, with the GameOver, shop, settings,
 * collection and share parts built in the other partial files. Closable gives a popup root a Popup
 * component and a Close button. Buttons come from Scenes.Button, which ties a named child to a
 * component method. Names lists the prefabs treated as popups when the open popups are reported.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI prefabs: the popups the data and the scenes name, their cards, and the parts the race
/// scene instantiates.
/// </summary>
public static partial class Popups
{
    /// <summary>
    /// Player.OpenPopups compares active root objects against these names after stripping
    /// "(Clone)". RaceBarOpponent is registered but is not listed, so it never counts as a popup.
    /// </summary>
    public static readonly string[] Names = { "Tuto", "GameOver", "Shop", "Reward", "RewardCurrency", "RewardLeague", "Bundle", "Gift", "SkinUnlocked", "TokenUnlocked", "PopupOffline", "Collection", "Settings" };

    public static void Register()
    {
        GameObject tuto = StandInHost.NewPrefab("Tuto");
        // Tuto closes through its own Tuto.Close, not through a Popup component.
        Scenes.Button(tuto, "Close", Build.Add<Tuto>(tuto), "Close");

        GameOver();

        ShopPopups();

        GameObject reward = StandInHost.NewPrefab("Reward");
        RewardController rewardView = Build.Add<RewardController>(reward);
        rewardView.m_buttons = Build.Child(reward, "Buttons");
        // Ad and Pay sit under m_buttons, while Continue and Close both call CloseReward.
        rewardView.m_buttonAd = Build.Fill(Build.Add<ButtonDisplay>(Scenes.Button(rewardView.m_buttons, "Ad", rewardView, "WatchAd")));
        rewardView.m_buttonPay = Build.Fill(Build.Add<ButtonDisplay>(Scenes.Button(rewardView.m_buttons, "Pay", rewardView, "Pay")));
        rewardView.m_buttonFree = Scenes.Button(reward, "Free", rewardView, "FreeOpen");
        rewardView.m_buttonContinue = Scenes.Button(reward, "Continue", rewardView, "CloseReward");
        rewardView.m_close = Scenes.Button(reward, "Close", rewardView, "CloseReward");
        Build.Fill(rewardView);

        GameObject currency = StandInHost.NewPrefab("RewardCurrency");
        Scenes.Button(currency, "Close", Build.Fill(Build.Add<RewardDisplay>(currency)), "CloseReward");

        Build.Fill(Build.Add<LeagueDataDisplay>(Closable("RewardLeague")));
        Settings();

        Build.Fill(Build.Add<GiftController>(StandInHost.NewPrefab("Gift")));
        Closable("SkinUnlocked");
        Closable("TokenUnlocked");

        GameObject offline = StandInHost.NewPrefab("PopupOffline");
        OfflineMode offlineMode = Build.Fill(Build.Add<OfflineMode>(offline));
        // The offline popup is set to force quit, and its Continue button calls
        // OfflineMode.Continue.
        offlineMode.m_forceQuit = true;
        Scenes.Button(offline, "Continue", offlineMode, "Continue");

        Collection();

        // This prefab gets only a RectTransform, with no popup logic.
        Build.Add<RectTransform>(StandInHost.NewPrefab("RaceBarOpponent"));
    }

    // The results popup, with the Button_Leaderboard that GameOver hides.
    static void GameOver()
    {
        GameObject root = StandInHost.NewPrefab("GameOver");
        GameOver over = Build.Add<GameOver>(root);
        over.m_contentRank = Build.Child(root, "ContentRank");
        over.m_horizontalLayoutGroup = Build.Add<HorizontalLayoutGroup>(over.m_contentRank);
        over.m_rankingDisplayList = new List<RankingResultDisplay>();
        // There are four result rows, Row1 to Row4, each given its own Animation before Fill, so
        // Fill does not replace it.
        for (int i = 1; i <= 4; i++)
        {
            RankingResultDisplay row = Build.Add<RankingResultDisplay>(Build.Child(over.m_contentRank, "Row" + i));
            row.m_animation = Build.Add<Animation>(row.gameObject);
            Build.Fill(row);
            Build.Fill(row.m_skinSettingDisplay);
            over.m_rankingDisplayList.Add(row);
        }
        ScoreDisplay rank = Build.Add<ScoreDisplay>(Build.Child(over.m_contentRank, "Rank"));
        rank.m_text = Build.Add<Text>(rank.gameObject);
        // The leaderboard button is a bare child with no component.
        Build.Child(over.m_contentRank, "Button_Leaderboard");
        over.m_bottomBarContinue = Build.Add<Animation>(Build.Child(over.m_contentRank, "BottomBarContinue"));
        Scenes.Button(over.m_bottomBarContinue.gameObject, "Continue", over, "Continue");

        over.m_contentStars = Build.Child(root, "ContentStars");
        over.m_stars = new List<Animation>();
        // There are three star animations, Star1 to Star3.
        for (int i = 1; i <= 3; i++)
        {
            over.m_stars.Add(Build.Add<Animation>(Build.Child(over.m_contentStars, "Star" + i)));
        }
        over.m_raceDataDisplay = Build.Fill(Build.Add<RaceDataDisplay>(Build.Child(over.m_contentStars, "Mission")));
        over.m_raceDataDisplay.m_animated = true;
        over.m_bottomBarEnd = Build.Add<Animation>(Build.Child(over.m_contentStars, "BottomBarEnd"));
        Scenes.Button(over.m_bottomBarEnd.gameObject, "PlayAgain", over, "PlayAgain");
        GameObject home = Build.Child(over.m_bottomBarEnd.gameObject, "Home");
        // Home loads SceneMenu through a LoadScene component.
        LoadScene load = Build.Add<LoadScene>(home);
        load.m_sceneName = "SceneMenu";
        Scenes.Button(home, null, load, "Load");
        // GameOver is filled after its explicit parts, then its skin and league displays are
        // filled, because one Fill does not reach into nested components.
        Build.Fill(over);
        Build.Fill(over.m_skinSettingDisplay);
        Build.Fill(over.m_leagueDisplay);
        Share(root);
    }

    // A popup root with a Popup component and its Close button.
    static GameObject Closable(string p_name)
    {
        GameObject root = StandInHost.NewPrefab(p_name);
        // Every Closable popup's Close button calls Popup.Close on its root.
        Scenes.Button(root, "Close", Build.Add<Popup>(root), "Close");
        return root;
    }
}
