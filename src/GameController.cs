/*
 * Runs one race. Awake resets the shared static race state, the countdown starts either at once or
 * after the first-game tutorial ends, and CurrentTime counts up while the race is started. Each
 * FinishEvent appends a RankingResult in arrival order and republishes. When the player's blob
 * finishes, a delayed game over converts the static Rank into stars, league points and race
 * progress, decides on a forced ad, publishes GameOverEvent and shows the game-over popup. Other
 * code reads the outcome through the static members, which fall back to defaults when no
 * controller exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// StartGameEvent, CollectEvent and RankUpdateEvent carry no data; their type alone is the message.
/// </summary>
public class StartGameEvent
{
    public StartGameEvent()
    {
    }
}

public class CollectEvent
{
    public CollectEvent()
    {
    }
}

public class RankUpdateEvent
{
    public RankUpdateEvent()
    {
    }
}

public class GameOverEvent
{
    public int m_rank;
    public int m_timer;

    public bool m_displayForcedAd;

    public GameOverEvent(int p_rank, float p_timer, bool p_displayForcedAd)
    {
        m_rank = p_rank;
        // The float time is truncated, not rounded, so 12.9 s becomes 12.
        m_timer = (int)p_timer;

        m_displayForcedAd = p_displayForcedAd;
    }
}

public class GameController : MonoBehaviour
{
    public Animator m_start;
    public GameObject m_gameOver;

    private GameObject _notConnected;


    /// <summary>
    /// Set in Awake; the static properties read through it and return defaults when it is null.
    /// </summary>
    private static GameController Instance;

    public static List<RankingResult> RankingResults
    {
        get
        {
            if(Instance != null)
            {
                return Instance._rankingResults;
            }

            return null;
        }
    }

    public static bool DisplayForcedAd
    {
        get
        {
            return Instance != null && Instance._displayForcedAd;
        }
    }
    public static int Rank;
    public static float CurrentTime;

    public static int CollectAmount;

    public static int Stars;

    public static bool IsGameOver
    {
        // Without a controller the game counts as over and not started, which blocks StartGame and
        // keeps FollowTarget from moving.
        get
        {
            if (Instance == null)
            {
                return true;
            }

            return Instance._gameOver;
        }
    }

    public static bool IsStarted
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }

            return Instance._started;
        }
    }

    private bool _gameOver;
    private bool _started;

    private bool _displayForcedAd;

    private List<RankingResult> _rankingResults;

    private int _rankingCount;

    private void Awake()
    {
        _rankingResults = new List<RankingResult>();

        _gameOver = false;
        _started = false;
        Instance = this;

        NotificationSystem.Subscribe(this);
        // Init resets the static race fields, which would otherwise keep the previous race's
        // values across scene loads.
        Init();
    }

    private void Start()
    {
        // A game counter of zero means the first game, so the tutorial popup is shown and the
        // countdown waits for TutoEndEvent.
        if( Bloop.Game.User.m_gameCounter == 0)
        {
            AudioSystem.EnableMixer(true);
            Popup.Display(Bloop.Game.Data.m_tuto, true);
        }
        else
        {
            AudioSystem.EnableMixer(false);
            StartTimer();
        }

        AudioSystem.PlayMusic("MusicGame");
    }

    public void HandleEvent(TutoEndEvent p_event)
    {
        AudioSystem.EnableMixer(false);
        StartTimer();
    }

    private void StartTimer()
    {
        m_start.SetTrigger("Start");
        // StartGame runs 2.5 s after the start animation is triggered; Invoke finds the method by
        // name, so renaming it breaks this call.
        Invoke("StartGame", 2.5f);
    }

    private void Init()
    {
        _rankingCount = 0;
        CollectAmount = 0;
        Rank = 0;
        CurrentTime = 0;
        _gameOver = false;
    }

    private void StartGame()
    {
        // The guards make a repeated call, or a call after the player has finished, do nothing.
        if(Instance != null && !IsStarted && !IsGameOver)
        {
            Instance._started = true;
            // The league points held at race start are saved before game over adds any.
            Bloop.Game.User.m_leaguePointPrevious = Bloop.Game.User.m_leaguePoint;
            NotificationSystem.Publish(new StartGameEvent());
        }
    }

    public void HandleEvent(CollectEvent p_event)
    {
        AudioSystem.PlaySFX("Currency");
    }

    public void HandleEvent(FinishEvent p_event)
    {
        // Places follow finish order: the first FinishEvent gets 1, the next gets 2, and so on,
        // for the player and opponents alike.
        _rankingCount++;
        _rankingResults.Add(new RankingResult(_rankingCount, p_event.m_blob.m_opponentSetting, CurrentTime, p_event.m_blob.m_setting));
        NotificationSystem.Publish(new RankingResultEvent());

        // Only the player's first finish schedules the game-over screen; opponents are still
        // ranked as they arrive.
        if (p_event.m_blob.m_player && !_gameOver)
        {
            _gameOver = true;
            // Garanty that ForwardCamera end of animation is detected
            Invoke("DisplayGameOver", 1.25f);
        }
    }

    private void DisplayGameOver()
    {
        AudioSystem.EnableMixer(true);
        // The timer runs on for the later finishers; the player's time is the one of its finish.
        float l_time = _rankingResults.Find(r => r.m_opponent == null).m_time;

        // Ajouter le temps au forced ad
        Bloop.Game.User.m_forcedAd += (int)l_time;
        Bloop.Game.User.m_forcedAdGameCount++;

        // Stars come from Rank: rank 1 gives 3, rank 2 gives 2, rank 3 gives 1, and any other rank
        // gives 0.
        Stars = 0;

        if (Rank == 1)
        {
            Stars = 3;
        }
        else if (Rank == 2)
        {
            Stars = 2;
        }
        else if (Rank == 3)
        {
            Stars = 1;
        }

        Bloop.Game.User.AddLeaguePoint(Stars);
        NotificationSystem.Publish(new LeaguePointUpdateEvent());

        // Campagne d'avancement
        RaceSystem.ProgressRace(Bloop.Game.User.RaceCurrent.m_progression + Stars);
        Bloop.Game.User.RaceCurrent.m_gametimeCount += (int)l_time;

        // Forced ads apply only to non-VIP users past their first game, after at least 3 games or
        // more than 30 in m_forcedAd, which gains each race's whole seconds, and only when a
        // skippable video is ready; for example, 2 games totalling 31 s qualify.
        if (Bloop.Game.User.m_vip == false && Bloop.Game.User.m_gameCounter > 0 )
        {
            if (Bloop.Game.User.m_forcedAdGameCount >= 3 || Bloop.Game.User.m_forcedAd > 30)
            {
                if( AdSystem.IsReadySkippableVideo() )
                {
                    _displayForcedAd = true;
                    Bloop.Game.User.m_forcedAdCounter++;
                }
            }
        }

        // The game counter rises after the ad check, so the check sees the count from before this
        // game.
        Bloop.Game.User.m_gameCounter++;
        NotificationSystem.Publish(new GameOverEvent(Rank, l_time, _displayForcedAd));
        Popup.Display(m_gameOver, true);
    }

    private void Update()
    {
        if (IsStarted)
        {
            // CurrentTime is stamped into each RankingResult when its blob finishes.
            CurrentTime += Time.deltaTime;
        }
    }
}
