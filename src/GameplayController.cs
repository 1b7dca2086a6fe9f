/*
 * Sets up and runs one race. Awake fixes the race length from the player's league index, builds a
 * pool of opponent skins from the leagues the user has reached, and spawns the player plus three
 * opponents at the start positions, with the player in a random slot. Static accessors let other
 * code read the live instance's player and racer transforms, and they fall back to null or zero
 * when no instance exists. Notification handlers trigger the start boost, camera-follow changes
 * and screen effects. Each frame Update eases the camera and boost overlay, caches the player
 * position and, until game over, recomputes the player's rank and the race-bar markers.
 */
using Bloop;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameplayController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and read by every static accessor, so the most recently awakened
    /// controller is the one they report.
    /// </summary>
    private static GameplayController _instance;

    public Material m_stainMaterial;

    public PatternGenerator m_patternGenerator;
    public OpponentData m_opponentData;
    public GameObject m_playerPrefab;
    public GameObject m_opponentPrefab;
    public List<Transform> m_positions;
    public FollowTarget m_follow;
    public PlayerController m_playerController;

    public GameObject m_raceBarRoot;
    public Slider m_raceBar;
    public Text m_racePositionText;
    public Text m_racePositionOrdinalText;
    public RectTransform m_raceBarOpponentParent;
    public GameObject m_raceBarOpponentPrefab;
    public List<RectTransform> m_raceBarOpponents;
    /// <summary>
    /// Particle systems that StainEvent clears and replays after it swaps the shared stain texture.
    /// </summary>
    public List<ParticleSystem> m_stains;

    private Vector2 _pos;
    private Transform _cameraTransform;
    private Transform _player;
    private Blob _playerBlob;
    private Move _playerMove;
    /// <summary>
    /// Copied from the player transform in each Update, so PlayerPosition returns the value from
    /// the latest frame.
    /// </summary>
    private Vector3 _playerPos;
    private int _racePosition;
    /// <summary>
    /// Transforms of all spawned racers in spawn order, with the player included; rank and marker
    /// code iterate over this list.
    /// </summary>
    private List<Transform> _blobs;
    private Camera _camera;

    public Animation m_thunderEffect;
    public Animation m_bloodEffect;
    public SpriteRenderer m_boostEffectRenderer;
    private Color _boostEffectColor;

    /// <summary>
    /// Finish distance along x, and the scale for the race bar and the marker positions.
    /// </summary>
    public static float RaceLength;

    public static Vector3 PlayerPosition
    {
        get
        {
            if (_instance != null)
            {
                return _instance._playerPos;
            }

            return Vector3.zero;
        }
    }

    public static Transform Player
    {
        get
        {
            if (_instance != null)
            {
                return _instance._player;
            }

            return null;
        }
    }

    public static List<Transform> Blobs
    {
        get
        {
            if (_instance != null)
            {
                return _instance._blobs;
            }

            return null;
        }
    }

    public static Blob PlayerBlob
    {
        get
        {
            if (_instance != null)
            {
                return _instance._playerBlob;
            }

            return null;
        }
    }

    public static Move PlayerMove
    {
        get
        {
            if (_instance != null)
            {
                return _instance._playerMove;
            }

            return null;
        }
    }

    public static bool PlayerIsBoosted
    {
        get
        {
            // Short-circuiting keeps the result false when no instance exists, without touching
            // _playerMove.
            return _instance != null && _instance._playerMove.IsBoosted;
        }
    }

    private void Awake()
    {
        _instance = this;
        // Example: a league index of 2 gives 250 + 15 * 2 = 280; a league missing from the list
        // gives IndexOf -1, so 235.
        RaceLength = 250 + 15 * Game.Data.m_leagues.IndexOf(Game.User.LeagueCurrent);
        m_patternGenerator.InitLevel(RaceLength);
        _camera = Camera.main;
        _cameraTransform = _camera.transform;

        _blobs = new List<Transform>();
        m_raceBarOpponents = new List<RectTransform>();

        int racerAmount = 3;  //  对手数量，一直三个
        // The integer Random.Range excludes its maximum, so the player lands in one of slots 0 to
        // 3.
        int indexPlayer = UnityEngine.Random.Range(0, racerAmount + 1);
        // Opponent settings are consumed in spawn order through indexOpponent.
        List<OpponentSetting> opponents = m_opponentData.GetRandomOpponents(racerAmount);

        int indexOpponent = 0;
        League playerLeague = Game.User.LeagueCurrent;
        int playerIndexOfCurrentLeague = Game.Data.m_leagues.IndexOf(playerLeague);  //  当前联赛下标
        List<SkinSetting> skinListCurrent = new List<SkinSetting>();

        // 根据当前联赛等级确定AI使用的角色
        #region AI
        for (int i = 0; i < Game.Data.m_leagues.Count; i++)  //  循环遍历了所有的联赛等级
        {
            League league = Game.Data.m_leagues[i];
            // Only leagues whose threshold the user's league points reach add skins to the pool.
            if (Game.User.m_leaguePoint >= league.m_threshold)
            {
                for (int index = 0; index < league.m_unlockedSkinId.Count; index++)
                {
                    SkinSetting skin = Game.Data.m_skins.Find(s => s.m_id == league.m_unlockedSkinId[index]);
                    // Because each clause tests i >= current minus k, a league satisfies every
                    // clause for a smaller k as well. Leagues at or above the current one add all
                    // their skins. One below adds Rare and Legendary, plus Common under difficulty
                    // 0.65. Two below adds Legendary, plus Rare under 0.65 and Common under 0.35.
                    // Three below adds only Legendary. Example: at difficulty 0.5, a league two
                    // below adds its Legendary and Rare skins but not its Common ones.
                    if (i >= playerIndexOfCurrentLeague && (skin.m_rarity == Rarity.Common || (skin.m_rarity == Rarity.Rare && Game.Difficulty > 0.35f) || (skin.m_rarity == Rarity.Legendary && Game.Difficulty > 0.65f))
                     || (i >= playerIndexOfCurrentLeague - 1 && (skin.m_rarity == Rarity.Rare || (skin.m_rarity == Rarity.Common && Game.Difficulty < 0.65f) || (skin.m_rarity == Rarity.Legendary && Game.Difficulty > 0.35f)))
                     || (i >= playerIndexOfCurrentLeague - 2 && (skin.m_rarity == Rarity.Legendary || (skin.m_rarity == Rarity.Common && Game.Difficulty < 0.35f) || (skin.m_rarity == Rarity.Rare && Game.Difficulty < 0.65f)))
                     || (i >= playerIndexOfCurrentLeague - 3 && (skin.m_rarity == Rarity.Legendary )))
                    {
                        skinListCurrent.Add(skin);
                    }
                }
            }
        }
        #endregion

        // Runs for four slots; a slot with no matching entry in m_positions is skipped, so fewer
        // racers spawn.
        for (int a = 0; a < racerAmount + 1; a++)  //  遍历循环加载场景角色
        {
            if (a < m_positions.Count)
            {
                GameObject blobGo = null;
                if (a == indexPlayer)  //  玩家加载
                {
                    blobGo = Instantiate(m_playerPrefab, m_positions[a].position, Quaternion.identity);
                    _player = blobGo.transform;  //  通过这里获得主角及其属性组件
                    _playerMove = _player.GetComponent<Move>();
                    _playerBlob = _player.GetComponent<Blob>();
                    // The player blob gets the selected skin and no opponent setting.
                    blobGo.GetComponent<Blob>().Init(Game.User.SkinSelected, null);
                    blobGo.GetComponent<SkinDisplay>().SetPlayerDisplay();
                    m_follow.SetTarget(_player);
                    m_playerController.SetMove(_playerMove);
                }
                else
                {
                    // Each opponent draws independently from the pool, so two opponents can share
                    // a skin.
                    SkinSetting skin = skinListCurrent[Random.Range(0, skinListCurrent.Count)];
                    blobGo = Instantiate(m_opponentPrefab, m_positions[a].position, Quaternion.identity);
                    blobGo.GetComponent<Blob>().Init(skin, opponents[indexOpponent]);
                    blobGo.GetComponent<AI>().SetSkin(skin);
                    // Markers are added in the same order as the non-player entries of _blobs, and
                    // UpdateRacingPosition relies on that pairing.
                    GameObject raceBarOpponent = Instantiate(m_raceBarOpponentPrefab, m_raceBarOpponentParent);
                    m_raceBarOpponents.Add(raceBarOpponent.GetComponent<RectTransform>());
                    indexOpponent++;
                }
                _blobs.Add(blobGo.transform);
            }
        }
    }

    private void Start()
    {
        Application.targetFrameRate = 60;  //  60 FPS
        // Subscribing lets the notification system deliver events to the HandleEvent overloads
        // below.
        NotificationSystem.Subscribe(this);
    }

    public void HandleEvent(StartGameEvent p_event)
    {
        for (int i = 0; i < _blobs.Count; i++)
        {
            // The race runs along positive x, so each racer gets a rightward boost at the start.
            _blobs[i].GetComponent<Move>().Boost(Vector3.right);
        }
    }

    public void HandleEvent(FinishEvent p_event)
    {
        if (p_event.m_blob.m_player)
        {
            // Only the player's finish detaches the camera; other racers finishing are ignored.
            m_follow.SetTarget(null);
        }
    }

    public void HandleEvent(GameOverEvent p_event)
    {
        m_raceBarRoot.SetActive(false);
    }

    public void HandleEvent(StainEvent p_event)
    {
        if (p_event.m_type == StainType.Slime)
        {
            // The texture is set on the shared material before the systems restart, so the
            // replayed particles show the chosen stain.
            m_stainMaterial.mainTexture = Game.Data.m_stainSlime;
        }
        else
        {
            m_stainMaterial.mainTexture = Game.Data.m_stainPoo;
        }

        for (int i = 0; i < m_stains.Count; i++)
        {
            m_stains[i].gameObject.SetActive(true);
            // Clear before Play restarts each effect from empty even if it is still running.
            m_stains[i].Clear();
            m_stains[i].Play();
        }
    }

    public void HandleEvent(KillEvent p_event)
    {
        if (p_event.m_blob.m_player)
        {
            // The follow coefficients change while the player is down and are restored by
            // ResetFollow after the event's timer.
            m_follow.SetCoef(1.0f, 0.0f, 0.0f);
            m_bloodEffect.Rewind();
            m_bloodEffect.Play();
            // Invoke finds the method by its name string, so renaming ResetFollow would silently
            // stop the restore.
            Invoke("ResetFollow", p_event.m_timer);
        }
    }

    private void ResetFollow()
    {
        m_follow.SetCoef(1.0f, 1.0f, 0.0f);
    }

    public void HandleEvent(PowerCloudEvent p_event)
    {
        m_thunderEffect.Rewind();
        m_thunderEffect.Play();
    }

    private void Update()
    {
        //Smooth camera offset and boost effect
        if (_playerMove.IsBoosted)
        {
            // The frame-scaled Lerp eases toward 4 units left; at 60 fps each frame closes about
            // 3% of the remaining gap.
            _cameraTransform.localPosition = Vector3.Lerp(_cameraTransform.localPosition, Vector3.left * 4.0f, Time.deltaTime * 2.0f);
            _boostEffectColor = m_boostEffectRenderer.color;
            _boostEffectColor.a = Mathf.Lerp(_boostEffectColor.a, 1.0f, Time.deltaTime * 4.0f);
            m_boostEffectRenderer.color = _boostEffectColor;
        }
        else
        {
            _cameraTransform.localPosition = Vector3.Lerp(_cameraTransform.localPosition, Vector3.zero, Time.deltaTime * 2.0f);
            _boostEffectColor = m_boostEffectRenderer.color;
            _boostEffectColor.a = Mathf.Lerp(_boostEffectColor.a, 0.0f, Time.deltaTime * 4.0f);
            // An exponential ease never quite reaches zero, so alpha is snapped to 0 once it drops
            // below 0.1.
            if (_boostEffectColor.a < 0.1f)
            {
                _boostEffectColor.a = 0.0f;
            }
            m_boostEffectRenderer.color = _boostEffectColor;
        }

        //Set Blob position
        _playerPos = _player.position;

        //Move audio listener
        AudioSystem.SetPosition(_cameraTransform.position);

        //If game not game over
        if(!GameController.IsGameOver)
        {
            //update racing position
            UpdateRacingPosition();
        }
    }

    private void UpdateRacingPosition()
    {
        if (m_raceBar != null)
        {
            // Example: the player at x 140 with RaceLength 280 gives 0.5.
            m_raceBar.value = PlayerPosition.x / RaceLength;
        }

        // Rank is 1 plus the count of racers strictly ahead on x, so tied racers share a rank.
        _racePosition = 1;
        int markerIndex = 0;

        for (int a = 0; a < _blobs.Count; a++)
        {
            Transform t = _blobs[a];
            if (t != _player)
            {
                if (t.position.x > _player.position.x)
                {
                    _racePosition++;
                }

                // Example: an opponent at x 70 of 280 on a 400-wide bar sits at 0.25 * 400 = 100;
                // the clamp keeps markers on the bar.
                _pos.x = Mathf.Clamp01(t.position.x / RaceLength) * m_raceBarOpponentParent.rect.width;
                _pos.y = 0.0f;
                // markerIndex advances only for non-player racers, which matches the order in
                // which markers were created.
                m_raceBarOpponents[markerIndex].anchoredPosition = _pos;
                markerIndex++;
            }
        }

        m_racePositionText.text = _racePosition.ToString();
        m_racePositionOrdinalText.text = Ordinal(_racePosition);

        GameController.Rank = _racePosition;
    }

    /// <summary>
    /// Uses the same strictly-ahead rule as UpdateRacingPosition for any transform, and returns 1
    /// when no instance exists.
    /// </summary>
    public static int GetRank(Transform p_blob)
    {
        int rank = 1;
        if (_instance != null)
        {
            for (int a = 0; a < _instance._blobs.Count; a++)
            {
                Transform t = _instance._blobs[a];
                if (t != p_blob)
                {
                    if (t.position.x > p_blob.position.x)
                    {
                        rank++;
                    }
                }
            }
        }

        return rank;
    }

    /// <summary>
    /// Returns the first racer in spawn order with the requested rank. Because ties share a rank,
    /// some ranks have no racer, and the result is null.
    /// </summary>
    public static Transform GetBlob(int p_rank)
    {
        Transform blob = null;

        if (_instance != null)
        {
            for (int a = 0; a < _instance._blobs.Count; a++)
            {
                Transform t = _instance._blobs[a];
                int rank = GetRank(t);
                if (rank == p_rank)
                {
                    blob = t;
                    break;
                }
            }
        }

        return blob;
    }

    public static string Ordinal(int p_pos)
    {
        // Builds a localisation key from the number, for example "ordinal.2".
        return LanguageManager.GetStringForKey("ordinal." + p_pos);
    }
}
