using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Results screen league bar: the current league's name and points, filled between its threshold
/// and the next league's. StartAnimation fills it from the points before the race to the points now.
/// </summary>
public class LeagueDisplay : MonoBehaviour
{
    public Text m_name;
    public Text m_range;
    public Text m_point;
    public Image m_icon;
    public Slider m_bar;

    League _league;
    float _point;
    bool _animate;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        _league = Bloop.Game.User.LeagueCurrent;
        m_name.text = _league.m_name;
        m_range.text = _league.Range;
        m_icon.sprite = _league.m_icon;
        // Points from an earlier league show as this league's start.
        _point = Mathf.Max(_league.m_threshold, Bloop.Game.User.m_leaguePointPrevious);
        UpdateDisplay();
    }

    public void StartAnimation()
    {
        _animate = true;
    }

    void Update()
    {
        if (_animate && _point < Bloop.Game.User.m_leaguePoint)
        {
            // Two points a second, so a three-star race fills in a second and a half.
            _point = Mathf.Min(_point + Time.deltaTime * 2, Bloop.Game.User.m_leaguePoint);
            UpdateDisplay();
        }
    }

    void UpdateDisplay()
    {
        int index = Bloop.Game.Data.m_leagues.IndexOf(_league);
        // The last league has no next threshold, so its bar stays full.
        float ratio = 1;
        if (index < Bloop.Game.Data.m_leagues.Count - 1)
        {
            int next = Bloop.Game.Data.m_leagues[index + 1].m_threshold;
            ratio = (_point - _league.m_threshold) / (next - _league.m_threshold);
        }

        m_bar.value = ratio;
        m_point.text = ((int)_point).ToString();
    }
}
