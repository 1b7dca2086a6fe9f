/*
 * Opponent name list stored as an asset. It is rebuilt from a text file, where each line starting
 * with '#' advances the country id, and random distinct opponents are drawn from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


[Serializable]
public class OpponentSetting
{
    public int m_countryId;

    public string m_name;
}

[CreateAssetMenu]
public class OpponentData : ScriptableObject
{
    public List<OpponentSetting> m_opponents;


    [ContextMenu("UpdateList")]
    public void UpdateList()
    {
        m_opponents.Clear();

        var streamReader = new StreamReader("Assets/Settings/names.txt");

        int currentCountryIndex = 0;
        string line;
        while ((line = streamReader.ReadLine()) != null)
        {
            if (line.StartsWith("#"))
            {
                // Names before the first '#' get country 0, names after the first '#' get country
                // 1, and so on.
                currentCountryIndex += 1;
            }
            else
            {
                OpponentSetting setting = new OpponentSetting();

                setting.m_name = line;
                setting.m_countryId = currentCountryIndex;

                m_opponents.Add(setting);
            }
        }

        streamReader.Close();



        foreach (var opponent in m_opponents)
        {
            Debug.LogError("OpponentData     " + opponent.m_name);
        }
    }

    /// <summary>
    /// Redraws until p_count distinct entries are collected; returns an empty list when more are
    /// requested than exist.
    /// </summary>
    public List<OpponentSetting> GetRandomOpponents(int p_count)
    {
        var listOpponents = new List<OpponentSetting>();

        if (p_count <= m_opponents.Count)
        {
            while (listOpponents.Count < p_count)
            {
                var opponent = m_opponents[UnityEngine.Random.Range(0, m_opponents.Count)];

                if (!listOpponents.Contains(opponent))
                {
                    listOpponents.Add(opponent);
                }
            }
        }

        return listOpponents;
    }
}
