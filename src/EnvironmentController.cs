/*
 * Picks the level environment for the session and builds its visuals. The static
 * SelectedEnvironment picks lazily and caches its choice until RefreshEnvironment or a
 * RewardLeagueEvent clears it. The first pick after a league reward is the player's current league
 * environment; later picks are random among the leagues whose threshold the player has reached. On
 * Start, each controller resolves its LevelEnvironmentData, either that selection or, with
 * m_useLeagueEnv set, the current league's data, and spawns that data's background, camera and
 * particle prefabs under its roots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class EnvironmentController : MonoBehaviour
{
    private static LevelEnvironment _selectedEnvironment;
    public static LevelEnvironment SelectedEnvironment
    {
        get
        {
            // NONE marks that no choice is cached, so the first read after a reset makes a new
            // choice.
            if (_selectedEnvironment == LevelEnvironment.NONE)
            {
                if (!_randomEnvironment)
                {
                    _selectedEnvironment = Bloop.Game.User.LeagueCurrent.m_environment;
                    // Setting the flag sends every later reset through the random branch until
                    // HandleEvent clears it again.
                    _randomEnvironment = true;
                }
                else
                {
                    List<LevelEnvironment> l_environments = new List<LevelEnvironment>();
                    for (int i = 0; i < Bloop.Game.Data.m_leagues.Count; i++)
                    {
                        // Example: with thresholds 0, 10 and 25 and 12 league points, the first
                        // two leagues' environments are the candidates; an environment shared by
                        // two reached leagues is added twice and is twice as likely.
                        if (Bloop.Game.User.m_leaguePoint >= Bloop.Game.Data.m_leagues[i].m_threshold)
                        {
                            l_environments.Add(Bloop.Game.Data.m_leagues[i].m_environment);
                        }
                    }

                    _selectedEnvironment = l_environments[UnityEngine.Random.Range(0, l_environments.Count)];
                }
            }

            return _selectedEnvironment;
        }
    }

    public static LevelEnvironmentData SelectedEnvironmentData
    {
        get
        {
            // Find yields null when no entry in m_environments matches the selection.
            return Bloop.Game.Data.m_environments.Find(e => e.m_environment == EnvironmentController.SelectedEnvironment);
        }
    }

    /// <summary>
    /// Clears only the cached choice and keeps the flag, so once the league pick has been made, the
    /// next read picks at random.
    /// </summary>
    public static void RefreshEnvironment()
    {
        _selectedEnvironment = LevelEnvironment.NONE;
    }

    private LevelEnvironmentData _data;

    public SpriteRenderer m_background;
    public Transform m_root;
    public Transform m_rootCamera;
    public Transform m_rootParticles;

    private static bool _randomEnvironment;

    public bool m_useLeagueEnv;

    private GameObject _particleForeground;
    private GameObject _particleBackground;
    private GameObject _backgroundObject;

    /// <summary>
    /// Depth offsets along the forward axis for the spawned prefabs: foreground particles at 1,
    /// background particles at 14 and background objects at 16, measured from their roots.
    /// </summary>
    private static float _zOrderParticleForeground = 1f;
    private static float _zOrderParticleBackground = 14f;
    private static float _zOrderBackgroundObjects = 16f;

    private Sprite _border;
    private Sprite _grass1;
    private Sprite _grass2;

    public void HandleEvent(RewardLeagueEvent p_event)
    {
        _randomEnvironment = false;
        _selectedEnvironment = LevelEnvironment.NONE;
    }

    private void Awake()
    {
        NotificationSystem.Subscribe(this);
    }

    private void Start()
    {
        UpdateDisplay();

        Button[] l_buttons = transform.GetComponentsInChildren<Button>();
        foreach (Button l_button in l_buttons)
        {
            print("   *Revive*   " + l_button.name + "    " + "     " + l_button.transform.parent.name + "     " + l_button.transform.parent.parent.name);
        }
    }

    private void UpdateDisplay()
    {
        LevelEnvironmentData l_newData = null;
        if (m_useLeagueEnv)
            l_newData = Bloop.Game.Data.m_environments.Find(e => e.m_environment == Bloop.Game.User.LeagueCurrent.m_environment);
        else
            l_newData = SelectedEnvironmentData;

        // This is a reference comparison, so the environment is rebuilt only when a different data
        // asset is resolved.
        if (l_newData != _data)
        {
            _data = l_newData;

            m_background.sprite = _data.m_background;
            // The three tracked spawns from the previous data are destroyed before their
            // replacements are created.
            if (_backgroundObject != null)
            {
                Destroy(_backgroundObject);
            }
            if (_particleBackground != null)
            {
                Destroy(_particleBackground);
            }
            if (_particleForeground != null)
            {
                Destroy(_particleForeground);
            }

            if (_data.m_additionalObject != null)
            {
                // A null parent places the additional object at the scene root.
                Instantiate(_data.m_additionalObject, null);
            }
            if (_data.m_cameraObject != null)
            {
                Instantiate(_data.m_cameraObject, m_rootCamera);
            }
            if (_data.m_backgroundObject != null)
            {
                // Example: with m_root at z 0, the background object spawns at z 16 as a child of
                // m_root.
                _backgroundObject = Instantiate(_data.m_backgroundObject, m_root.position + Vector3.forward*_zOrderBackgroundObjects, Quaternion.identity, m_root);
            }
            if (_data.m_backgroundParticle != null)
            {
                _particleBackground = Instantiate(_data.m_backgroundParticle, m_rootParticles.position + Vector3.forward * _zOrderParticleBackground, Quaternion.identity, m_rootParticles);
            }
            if (_data.m_foregroundParticle != null)
            {
                _particleForeground = Instantiate(_data.m_foregroundParticle, m_rootParticles.position + Vector3.forward* _zOrderParticleForeground, Quaternion.identity, m_rootParticles);
            }
        }
    }
}
