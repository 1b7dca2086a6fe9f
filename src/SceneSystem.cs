/*
 * Changes scenes behind a full-screen mask transition and plays a separate flash overlay. One
 * persistent instance holds the timers and the pending callback. The static methods only set that
 * state, and Update counts it down each frame. It writes _MaskValue on m_transition and the flash
 * alpha, both shaped by m_animationCurve. Load covers the screen, clears the pools and the popup
 * count, loads the scene, then reveals it. A fade's callback runs when its timer reaches zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SceneSystem : MonoBehaviour
{
    public AnimationCurve m_animationCurve;
    public float m_time;
    public GameObject m_root;
    public Material m_transition;

    public GameObject m_rootFlash;
    public CanvasGroup m_canvasGroupFlash;

    /// <summary>
    /// Set in the first Awake, and kept alive across the scenes that Load opens.
    /// </summary>
    private static SceneSystem Instance;

    private float _timeFlash;
    private float _currentFlashTime;

    private float _currentTime;
    private FadeMode _fade;
    private Action _onFadeFinish;

    private string _lastScene;

    /// <summary>
    /// Returns an empty string when no instance exists. Otherwise it returns the name last passed
    /// to Load, which is stored before the fade starts.
    /// </summary>
    public static string LastScene
    {
        get
        {
            var lastScene = string.Empty;
            if (Instance != null)
            {
                lastScene = Instance._lastScene;
            }

            return lastScene;
        }
    }
    
    private void Awake()
    {
        // Later copies are neither registered nor marked DontDestroyOnLoad.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public static void FlashEffect(float p_timeFlash)
    {
        if (Instance != null)
        {
            Instance._timeFlash = p_timeFlash;

            Instance.m_rootFlash.SetActive(true);
            // Each call restarts the flash at its full duration, even if a flash is already
            // running.
            Instance._currentFlashTime = Instance._timeFlash;
        }
    }

    public static void Load(string p_sceneName)
    {
        // Needs a registered instance, because _lastScene is written without a check.
        Instance._lastScene = p_sceneName;
        StartFadeInOut(() =>
        {
            // Pools and the popup count are reset while the mask covers the screen, before the new
            // scene loads.
            PoolManager.ClearAll();
            Popup.count = 0;
            UnityEngine.SceneManagement.SceneManager.LoadScene(p_sceneName);
        });
    }

    public static void StartFadeInOut(Action p_onTransition)
    {
        // An In fade ends with m_root hidden, so In means revealing. After an In, the screen is
        // covered with Out first. After an Out, the screen is already covered, so the transition
        // runs at once.
        if (Instance._fade == FadeMode.In)
        {
            StartFade(FadeMode.Out, () =>
            {
                p_onTransition();
                StartFade(FadeMode.In);
            });
        }
        else
        {
            p_onTransition();
            StartFade(FadeMode.In);
        }
    }

    public static void StartFade(FadeMode p_fade, Action p_onFadeFinish = null)
    {
        if (Instance != null)
        {
            Instance.m_root.SetActive(true);

            Instance._fade = p_fade;
            // Starting a fade replaces any pending callback, so a fade still running loses its
            // _onFadeFinish.
            Instance._currentTime = Instance.m_time;
            Instance._onFadeFinish = p_onFadeFinish;
        }
    }

    private void Update()
    {
        if (_currentFlashTime > 0)
        {
            _currentFlashTime = _currentFlashTime - Time.smoothDeltaTime;
            if (_currentFlashTime < 0)
            {
                _currentFlashTime = 0;
            }

            // The first half of the flash raises alpha along the curve and the second half lowers
            // it. For example, with _timeFlash 1, at 0.75 left the factor is 1 - 0.25/0.5 = 0.5.
            // At 0.25 left the factor is 1 - 0.25/0.5 = 0.5, and alpha is 1 - curve(0.5).
            if (_currentFlashTime >= _timeFlash / 2)
            {
                var factor = 1 - (_currentFlashTime - (_timeFlash / 2)) / (_timeFlash / 2);
                m_canvasGroupFlash.alpha = m_animationCurve.Evaluate(factor);
            }
            else
            {
                var factor = 1 - (_currentFlashTime / (_timeFlash / 2));
                m_canvasGroupFlash.alpha = 1 - m_animationCurve.Evaluate(factor);
                // The factor reaches 1 only once the time is clamped to 0, and the outer check
                // then stops further updates.
                if (factor >= 1)
                {
                    m_rootFlash.SetActive(false);
                }
            }
        }
        
        if (_currentTime > 0)
        {
            _currentTime = _currentTime - Time.smoothDeltaTime;
            if (_currentTime < 0)
            {
                _currentTime = 0;
            }

            // The factor runs from 0 to 1 over m_time. For example, with m_time 0.5 and 0.25 left,
            // the factor is 0.5.
            var factor = 1 - (_currentTime / m_time);
            if (_fade == FadeMode.In)
            {
                m_transition.SetFloat("_MaskValue", m_animationCurve.Evaluate(factor));
            }
            else
            {
                m_transition.SetFloat("_MaskValue", 1 - m_animationCurve.Evaluate(factor));
            }

            // This runs once per fade because _currentTime is now 0. The callback may start
            // another fade, as StartFadeInOut does, which resets the timer and the callback.
            if (factor >= 1)
            {
                if (_fade == FadeMode.In)
                {
                    m_root.SetActive(false);
                }

                if (_onFadeFinish != null)
                {
                    _onFadeFinish();
                }
            }
        }
    }
}
