/*
 * Holds one league's settings; Range builds display text from its threshold and the next league's
 * threshold in Game.Data.m_leagues.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bloop;

[Serializable]
public class League
{
	public int m_threshold;
	public LevelEnvironment m_environment;
    public Sprite m_icon;
    public string m_name;
    public int m_goal;
    public List<int> m_unlockedSkinId;

    public string Range
    {
        get
        {
            var result = string.Empty;

            // The last league is open-ended, e.g. threshold 500 shows "500+"; any other shows a
            // span such as "100-200" up to the next league's threshold.
            if (Game.Data.m_leagues[Game.Data.m_leagues.Count - 1] == this)
            {
                result = m_threshold + "+";
            }
            else
            {
                var index = Game.Data.m_leagues.IndexOf(this);
                var max = Game.Data.m_leagues[index + 1].m_threshold;
                result = m_threshold + "-" + max;
            }

            return result;
        }
    }
}
