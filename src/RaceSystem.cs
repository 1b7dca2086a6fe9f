/*
 * Keeps the user's current race. A race that reached its goal is reported with RaceSuccessEvent,
 * counted, and replaced by a new one numbered after the race count. Progress is recorded at game
 * start for animated displays and capped at the goal.
 */
using System;
using Bloop;
using UnityEngine;


public class RaceSuccessEvent
{
    public Race m_race;

    public RaceSuccessEvent(Race p_race)
    {
        m_race = p_race;
    }
}

public class RaceUpdateEvent
{
}

public class RaceSystem : MonoBehaviour
{
    static RaceSystem Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            NotificationSystem.Subscribe(this);
        }
    }

    /// <summary>
    /// Race count 4 creates race 5; listeners receive RaceUpdateEvent.
    /// </summary>
    static void NewRace()
    {
        Bloop.Game.User.m_race = new Race(Bloop.Game.User.m_raceCount+1);
        NotificationSystem.Publish(new RaceUpdateEvent());
    }

    public void HandleEvent(StartGameEvent p_event)
    {
        Bloop.Game.User.RaceCurrent.m_progressionPrevious = Bloop.Game.User.RaceCurrent.m_progression;
    }

    public static void ProgressRace(float p_newProgression)
    {
        // Ignored when there is no race, the race already succeeded, or the value is unchanged.
        if (Bloop.Game.User.RaceCurrent != null && !Bloop.Game.User.RaceCurrent.Success && Bloop.Game.User.RaceCurrent.m_progression != p_newProgression)
        {
            // Capped at the goal; with goal 3, a value of 4.5 stores 3.
            Bloop.Game.User.RaceCurrent.m_progression = Mathf.Min(p_newProgression,Bloop.Game.User.RaceCurrent.GoalValue);
        }
    }

    public static void RefreshRace()
    {
        if (Bloop.Game.User.RaceCurrent != null && Bloop.Game.User.RaceCurrent.Success)
        {
            // Give success 
            NotificationSystem.Publish(new RaceSuccessEvent(Bloop.Game.User.RaceCurrent));

            Bloop.Game.User.m_raceCount += 1;

            // Clearing the race makes the check below create the next one in the same call.
            Bloop.Game.User.m_race = null;
        }

        if (Bloop.Game.User.RaceCurrent == null)
        {
            NewRace();
        }
    }
}
