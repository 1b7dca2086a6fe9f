using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingResultEvent
{
    public RankingResultEvent()
    {

    }
}

public class AnimationStarEndEvent
{
    public AnimationStarEndEvent()
    {

    }
}

public class RewardLeagueEvent
{
    public string m_name;
    public RewardLeagueEvent(string p_name)
    {
        m_name = p_name;
    }
}

public class GameOver : MonoBehaviour
{
    public GameObject m_contentRank;
    public GameObject m_contentStars;

    public GameObject m_rewardProgress;
    public GameObject m_rewardUnavailable;

    public List<RankingResultDisplay> m_rankingDisplayList;

    public SkinSettingDisplay m_skinSettingDisplay;

    public Animation m_bottomBarContinue;
    public Animation m_bottomBarEnd;

    public List<Animation> m_stars;

    public LeagueDisplay m_leagueDisplay;
    public RaceDataDisplay m_raceDataDisplay;
    public Text m_raceCount;
    public GameObject m_halo;

    private int _stars;

    private bool _rewardAvailable;

    private void Start()
    {
#if !UNITY_EDITOR && UNITY_ANDROID
        var androidJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var androidObj = androidJc.GetStatic<AndroidJavaObject>("currentActivity");
        androidObj.Call("showInters");
        Debug.LogError("插屏");
#endif

        // Stars is read once here, so the animations use the value from the game-over moment.
        _stars = GameController.Stars;

        _rewardAvailable = RewardSystem.RewardAvailable(Rarity.Common) || RewardSystem.RewardAvailable(Rarity.Rare) || RewardSystem.RewardAvailable(Rarity.Legendary);

        m_contentStars.SetActive(false);
        UpdateContentRank();
        UpdateContentStars();


        string l_name = string.Empty;
        // A score is reported only if it does not exceed 3 points per game played.
        if (Bloop.Game.User.m_leaguePoint <= Bloop.Game.User.m_gameCounter * 3)
        {
            SocialGameSystem.ReportScore(Bloop.Game.User.m_leaguePoint, l_name);
        }


        Invoke("StartAnimationLeague", 1f);
        Invoke("StartAnimationRank", 1.5f);

        NotificationSystem.Subscribe(this);

        // Find sees active objects only: the button may be absent from the scene.
        GameObject l_leaderboard = GameObject.Find("Button_Leaderboard");
        if (l_leaderboard != null)
        {
            l_leaderboard.SetActive(false);
        }
    }

    private void OnEnable()
    {
        UpdateContentRank();
    }

    public void HandleEvent(RankingResultEvent p_event)
    {
        UpdateContentRank();
    }

    private void UpdateContentRank()
    {
        // This assumes no more results than there are display slots, or indexing throws.
        for(int i = 0; i < GameController.RankingResults.Count; i++)
        {
            m_rankingDisplayList[i].SetRank(GameController.RankingResults[i], i);
        }

        // Forcing the canvas and layout refresh re-spaces the rank entries in the same frame.
        m_horizontalLayoutGroup.spacing = 32f;
        Canvas.ForceUpdateCanvases();
        m_horizontalLayoutGroup.CalculateLayoutInputHorizontal();
        m_horizontalLayoutGroup.SetLayoutHorizontal();
    }


    public HorizontalLayoutGroup m_horizontalLayoutGroup;



    private void UpdateContentStars()
    {
        if (m_halo != null)
        {
            m_halo.SetActive(_stars == 3);
        }

        if (m_raceDataDisplay!=null)
        {
            m_raceDataDisplay.SetRace(Bloop.Game.User.RaceCurrent);
        }

        // The race game count goes up whenever this screen starts.
        Bloop.Game.User.RaceCurrent.m_gameCount++;

        m_skinSettingDisplay.SetSetting(Bloop.Game.User.SkinSelected);

        m_rewardProgress.SetActive(_rewardAvailable);
        m_rewardUnavailable.SetActive(!_rewardAvailable);
    }

    public void Continue()
    {
        // When a new league has been unlocked, the first Continue shows the league reward, and the
        // next one shows the stars.
        if (Bloop.Game.m_animationLeagueUnlocked)
        {
            NotificationSystem.Publish(new RewardLeagueEvent(Bloop.Game.User.LeagueCurrent.m_name));
            Bloop.Game.m_animationLeagueUnlocked = false;

            Bloop.Game.Data.m_rewardLeague.GetComponent<LeagueDataDisplay>().SetLeagueData(Bloop.Game.User.LeagueCurrent);
            Popup.Display(Bloop.Game.Data.m_rewardLeague, true);

            m_leagueDisplay.Init();
        }
        else
        {
            m_contentRank.SetActive(false);

            m_contentStars.SetActive(true);
            Invoke("StartAnimationStars", 0.5f);

            if (_stars == 3)
            {
                m_skinSettingDisplay.SetState(SkinState.Victory);
            }
            else if(_stars == 0)
            {
                m_skinSettingDisplay.SetState(SkinState.Defeat);
            }
            else
            {
                m_skinSettingDisplay.SetState(SkinState.Idle);
            }

            // Start may have hidden the only one already.
            GameObject l_leaderboard = GameObject.Find("Button_Leaderboard");
            if (l_leaderboard != null)
            {
                l_leaderboard.SetActive(false);
            }
        }
    }

    public void PlayAgain()
    {
        EnvironmentController.RefreshEnvironment();
        SceneSystem.Load("SceneGame");
    }

    private void StartAnimationLeague()
    {
        m_leagueDisplay.StartAnimation();
    }

    private void StartAnimationRank()
    {
        if(m_bottomBarContinue != null)
        {
            m_bottomBarContinue.Play();
        }
    }

    private void StartAnimationStars()
    {
        StartCoroutine(AnimationStar(0));
    }

    /// <summary>
    /// Stars play in turn, 0.2 s apart, then the reward or end bar appears after 0.5 s.
    /// </summary>
    IEnumerator AnimationStar(int p_index)
    {
        if(p_index < _stars)
        {
            m_stars[p_index].Play();
            NotificationSystem.Publish(new AnimationStarEndEvent());
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(AnimationStar(p_index + 1));
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            AnimationEnd();
		}
    }

    private void AnimationEnd()
    {
        // Display reward
        if (Bloop.Game.User.RaceCurrent.Success && _rewardAvailable)
        {
            RewardController l_finishReward = Bloop.Game.Data.m_reward.GetComponent<RewardController>();
            l_finishReward.m_type = Rarity.Common;
            l_finishReward.m_auto = false;

            Popup.Display(Bloop.Game.Data.m_reward, true);
        }
        else if(m_bottomBarEnd != null)
        {
            m_bottomBarEnd.Play();
        }
    }
}
