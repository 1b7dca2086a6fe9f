/*
 * Serializable player progress: mute flags, owned skins and collected tokens, league points, ad
 * and gift counters, the current race, currency and the consecutive-play streak. SkinSelected and
 * LeagueCurrent store nothing themselves; each read resolves the stored id or points against
 * Game.Data again. AddLeaguePoint compares the league before and after adding points and raises
 * Game.m_animationLeagueUnlocked when it changes, so points must go through it rather than
 * straight into m_leaguePoint for that flag to be set.
 */
using System;
using System.Collections.Generic;

namespace Bloop
{
    /// <summary>
    /// The player's progress, saved as user.json by Game.SaveUser.
    /// </summary>
    [Serializable]
    public class UserData
    {
        public bool m_sfxMute;
        public bool m_musicMute;

        public List<int> m_skins = new List<int>();
        public int m_skinSelected;
        public List<TokenData> m_tokens = new List<TokenData>();
        public List<int> m_animationSkinUnlocked = new List<int>();

        public int m_leaguePoint;
        public int m_leaguePointPrevious;

        public int m_gameCounter;
        public int m_forcedAd;
        public int m_forcedAdGameCount;
        public int m_forcedAdCounter;

        public Race m_race;
        public int m_raceCount;

        public bool m_vip;
        public int m_currency;

        public int m_giftCounter;
        public int m_nextGiftTimestamp;
        public int m_nextDailyTimestamp;

        public int m_lastSession;
        public int m_consecutivePlay;

        public int m_rewardCounter;
        public int m_rewardCommonCounter;
        public int m_rewardRareCounter;
        public int m_rewardEpicCounter;

        public SkinSetting SkinSelected
        {
            // Find gives null when no skin in Game.Data.m_skins has the stored id, so callers
            // receive null rather than a default skin.
            get { return Game.Data.m_skins.Find(s => s.m_id == m_skinSelected); }
        }

        /// <summary>
        /// The highest league whose threshold is reached; the leagues are listed by threshold.
        /// </summary>
        public League LeagueCurrent
        {
            // FindLast gives null when m_leaguePoint is below every threshold; with thresholds 0,
            // 100 and 300, a total of 150 points gives the second league.
            get { return Game.Data.m_leagues.FindLast(l => m_leaguePoint >= l.m_threshold); }
        }

        public Race RaceCurrent
        {
            get { return m_race; }
        }

        public void AddLeaguePoint(int p_point)
        {
            // The league is read before adding, so that a crossing can be detected; a negative
            // p_point that drops a league also sets the flag, because only inequality is tested.
            var league = LeagueCurrent;
            m_leaguePoint += p_point;

            // The results screen shows the league reward on its first Continue.
            if (LeagueCurrent != league)
            {
                Game.m_animationLeagueUnlocked = true;
            }
        }

        public void AddCurrency(int p_amount)
        {
            // A negative amount subtracts, and the result is not clamped at zero.
            m_currency += p_amount;
        }
    }
}
