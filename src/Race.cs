/*
 * Serializable race state holding a number, counters and current and previous progress. The goal
 * is 3 for the first five races and the current league's goal afterwards; Success and Percent
 * compare progress with that goal.
 */
using System;
using UnityEngine;
using Bloop;

[Serializable]
public class Race
{
    public int m_number;

    public int m_gametimeCount;

    public int m_gameCount;

    public float m_progression;
    public float m_progressionPrevious;

    public Race(int p_number)
    {
        m_number = p_number;
    }

    public bool Success
    {
        get { return m_progression >= GoalValue; }
    }

    public int GoalValue
    {
        get
        {
            if (Game.User.m_raceCount < 5)
            {
                return 3;
            }

            return Game.User.LeagueCurrent.m_goal;
        }
    }

    public string Title
    {
        // Puts the race number in place of "[X]" in the localized title.
        get { return LanguageManager.GetStringForKey("title.mission").Replace("[X]", m_number.ToString()); }
    }

    public float Percent
    {
        get { return m_progression / GoalValue; }
    }
}
