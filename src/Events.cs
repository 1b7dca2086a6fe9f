/*
 * Message types passed to NotificationSystem.Publish, which picks each subscriber's HandleEvent
 * overload by the event's runtime type. The classes with no fields carry nothing, so their type
 * alone is the message.
 */
using UnityEngine;

public class TutoEndEvent
{
}

public class CurrencyUpdateEvent
{
}

public class VIPUpdateEvent
{
}

public class NewSkinEvent
{
    public SkinUnlockType m_type;
    public int m_id;

    public NewSkinEvent(SkinUnlockType p_type, int p_id)
    {
        m_type = p_type;
        m_id = p_id;
    }
}

public class NewTokenEvent
{
    public int m_skinId;
    /// <summary>
    /// This is the index of the skin's power: 0, 1 or 2 for power A, B or C, matching
    /// TokenData.m_indexPower.
    /// </summary>
    public int m_indexPower;

    public NewTokenEvent(int p_skinId, int p_indexPower)
    {
        m_skinId = p_skinId;
        m_indexPower = p_indexPower;
    }
}

public class SkinSelectionEvent
{
    public SkinSetting m_skin;
    public bool m_selected;

    public SkinSelectionEvent(SkinSetting p_skin, bool p_selected)
    {
        m_skin = p_skin;
        m_selected = p_selected;
    }
}

public class StainEvent
{
    public StainType m_type;

    public StainEvent(StainType p_type)
    {
        m_type = p_type;
    }
}

/// <summary>
/// m_sender is the reward popup that asked for the video, so other popups ignore the result.
/// </summary>
public class VideoAdCompleteEvent
{
    public MonoBehaviour m_sender;
    public bool m_complete;

    public VideoAdCompleteEvent(MonoBehaviour p_sender, bool p_complete)
    {
        m_sender = p_sender;
        m_complete = p_complete;
    }
}

public class VideoAdDisplayEvent
{
}

public class VideoAdSkippableCompleteEvent
{
}

public class DisplayAdEvent
{
}

public class WatchAdEvent
{
}

public class LeaguePointUpdateEvent
{
}
