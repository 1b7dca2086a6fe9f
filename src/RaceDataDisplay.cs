/*
 * Shows a race's progress as a bar and an "n/goal" text. When animated, it starts from the
 * progress saved at game start. Each AnimationStarEndEvent raises the target by one, and Update
 * counts up toward it at 5 units per second. When the goal is reached, the value is pinned there
 * and animation stops.
 */
using System;
using Bloop;
using UnityEngine;
using UnityEngine.UI;

public class RaceDataDisplay : MonoBehaviour
{
    public Text m_progressText;

    public Slider m_progressBar;

    public GameObject m_progressFill;

    Race _race = null;

    float _currentProgress = -1.0f;

    public bool m_animated = false;

    bool _startAnimation = false;

    float _targetProgress = 0.0f;

    public AudioSource m_audioSource;

    void Awake()
    {
        NotificationSystem.Subscribe(this);
    }

    public void SetRace(Race p_race)
    {
        // Refreshes when the race changes or its progress moved, so repeated calls with the same
        // data, or with no race, do nothing.
        if (p_race != null && (_race != p_race || p_race.m_progression != _currentProgress))
        {
            _race = p_race;

            if (m_animated)
            {
                // Animated displays start from the progress recorded at game start so the gain can
                // be played back.
                _currentProgress = _race.m_progressionPrevious;
            }
            else
            {
                _currentProgress = _race.m_progression;
            }

            _targetProgress = _currentProgress;

            UpdateDisplay();
        }
    }

    public void HandleEvent(AnimationStarEndEvent p_event)
    {
        if (m_animated)
        {
            if (m_audioSource != null)
            {
                AudioSystem.PlaySFX("Complete", m_audioSource, true);
            }

            // Each event adds one unit to the target, so several events queue up.
            _targetProgress += 1;
            _startAnimation = true;
        }
    }

    void UpdateDisplay()
    {
        if (_race != null)
        {
            if (m_progressBar != null)
            {
                // Clamped at zero so a negative progress never shows.
                m_progressBar.value = Mathf.Max(0.0f, _currentProgress / _race.GoalValue);
            }

            if (m_progressText != null)
            {
                // Text truncates, so 2.9 of 3 shows "2/3".
                m_progressText.text = ((int) _currentProgress) + "/" + _race.GoalValue;
            }
        }
    }

    void Update()
    {
        if (_race != null && m_animated && _startAnimation)
        {
            // Stops rising at the target; reaching the goal pins the value and turns animation off
            // for good.
            if (_currentProgress < _targetProgress && _currentProgress < _race.GoalValue)
            {
                _currentProgress += Time.deltaTime * 5;
            }
            else if (_currentProgress >= _race.GoalValue)
            {
                _currentProgress = _race.GoalValue;
                m_animated = false;
            }

            UpdateDisplay();
        }
    }
}
