using Bloop;
using UnityEngine;

public class SkinSetting : ScriptableObject
{
    public int m_id;
    public Rarity m_rarity;
    public string m_name;
    public Sprite m_icon;

    public PowerType m_powerA;
    public PowerType m_powerB;
    public PowerType m_powerC;

    public Availability m_availability;

    /// <summary>
    /// The daily-offer coin price: 100, 200 or 400 by rarity.
    /// </summary>
    public int Price
    {
        get { return 100 << (int)m_rarity; }
    }

    /// <summary>
    /// A special skin is earned by coming back on consecutive days.
    /// </summary>
    public int SpecialSkinProgression
    {
        get { return Game.User.m_consecutivePlay; }
    }

    public int SpecialSkinGoal
    {
        get { return 7; }
    }
}
