/*
 * Event payload carrying the daily offer's kind, "skin" or "token", and its rarity.
 */
using System;

public class DisplayDailyOfferEvent
{
    public String m_type;
    public Rarity m_rarity;

    public DisplayDailyOfferEvent(String p_type, Rarity p_rarity)
    {
        m_type = p_type;
        m_rarity = p_rarity;
    }
}
