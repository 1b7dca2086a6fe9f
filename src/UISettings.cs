/*
 * Holds the frame, reward, token and power-counter sprites, the offline popup prefab and the
 * disabled-power colour that UI code reads through UISystem.Settings, which loads this asset once
 * from Resources.
 */
using UnityEngine;

public class UISettings : ScriptableObject
{
    public Sprite m_frameOn;
    public Sprite m_frameOff;

    public Sprite m_reward1;
    public Sprite m_reward2;
    public Sprite m_reward3;

    public Sprite m_tokenStar;

    public Sprite m_powerCounterDefensive;
    public Sprite m_powerCounterAggressive;
    public Sprite m_powerCounterUtility;

    public GameObject m_popupOffline;

    public Color m_colorPowerDisabled;
}
