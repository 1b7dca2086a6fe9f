/*
 * Maps string keys to lists of audio clips held in ScriptableObject assets. Get searches every
 * AudioDB under Resources and returns a random clip for the key.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioEntry
{
    public string m_key;
    public List<AudioClip> m_clipList;
}

[System.Serializable]
[CreateAssetMenu]
public class AudioDB : ScriptableObject
{
    public List<AudioEntry> m_entries = new List<AudioEntry>();

    static List<AudioDB> _audioDB;

    //---

    static int SortByName(GameObject o1, GameObject o2)
    {
        return o1.name.CompareTo(o2.name);
    }

    public static AudioClip Get(string p_key)
    {
        if (_audioDB == null)
        {
            // Loaded once on the first call and cached. Sorting by asset name means that when
            // several assets share a key, the first one by name wins.
            _audioDB = Resources.LoadAll<AudioDB>(string.Empty).ToList();
            _audioDB.Sort((a1, a2) => a1.name.CompareTo(a2.name));
        }

        AudioEntry entry = null;
        for (int i = 0; i < _audioDB.Count && entry == null; i++)
        {
            AudioDB db = _audioDB[i];
            for (int j = 0; j < db.m_entries.Count; j++)
            {
                AudioEntry e = db.m_entries[j];
                if (e.m_key == p_key)
                {
                    entry = e;
                    break;
                }
            }
        }

        if (entry != null && entry.m_clipList.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so any clip in the list can be
            // picked. A missing key or an empty list gives null.
            return entry.m_clipList[Random.Range(0, entry.m_clipList.Count)];
        }

        return null;
    }
}
