using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// League reward popup. SetLeagueData is called on the prefab before it is instantiated, so the
/// league is kept in a public field, which the copy keeps, and shown in Start.
/// </summary>
public class LeagueDataDisplay : MonoBehaviour
{
    public Text m_name;
    public Image m_icon;
    public League m_league;

    public void SetLeagueData(League p_league)
    {
        m_league = p_league;
    }

    void Start()
    {
        m_name.text = m_league.m_name;
        m_icon.sprite = m_league.m_icon;
    }
}
