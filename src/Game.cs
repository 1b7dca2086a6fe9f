using System.IO;
using UnityEngine;

namespace Bloop
{
    /// <summary>
    /// The game data asset and the player's saved progress, with the rules that read them.
    /// </summary>
    public static class Game
    {
        public static int m_lastDailyCheck;
        public static bool m_animationLeagueUnlocked;

        private static GameData _data;
        private static UserData _user;

        // Both are lazy because components read them from Awake, before any scene object could load them.
        public static GameData Data
        {
            get
            {
                if (_data == null)
                {
                    _data = Resources.Load<GameData>("GameData");
                }

                return _data;
            }
        }

        public static UserData User
        {
            get
            {
                if (_user == null)
                {
                    LoadUser();
                }

                return _user;
            }
        }

        private static string UserPath
        {
            get { return Application.persistentDataPath + "/user.json"; }
        }

        public static void LoadUser()
        {
            if (File.Exists(UserPath))
            {
                _user = JsonUtility.FromJson<UserData>(File.ReadAllText(UserPath));
            }
            else
            {
                // Skin 1's tokens start at zero: its power A comes with the first chest, and the menu
                // reads that power as the end of the first-time flow.
                _user = new UserData();
                _user.m_skinSelected = 1;
                _user.m_skins.Add(1);
                for (var i = 0; i < 3; ++i)
                {
                    _user.m_tokens.Add(new TokenData { m_skinId = 1, m_indexPower = i });
                }
            }
        }

        public static void SaveUser()
        {
            File.WriteAllText(UserPath, JsonUtility.ToJson(User));
        }

        /// <summary>
        /// The player's league rank, from 0 in the first league to 1 in the last.
        /// </summary>
        public static float Difficulty
        {
            get { return (float)Data.m_leagues.IndexOf(User.LeagueCurrent) / System.Math.Max(1, Data.m_leagues.Count - 1); }
        }

        public static bool HasSkin(int p_skinId)
        {
            return User.m_skins.Contains(p_skinId);
        }

        /// <summary>
        /// League points the skin still waits for; 0 once the league that lists it is reached.
        /// </summary>
        public static int AvailableSkin(int p_skinId)
        {
            var league = Data.m_leagues.Find(l => l.m_unlockedSkinId.Contains(p_skinId));
            return league == null ? 0 : System.Math.Max(0, league.m_threshold - User.m_leaguePoint);
        }

        public static bool HasPower(PowerType p_type)
        {
            return Data.m_skins.Exists(s => (s.m_powerA == p_type && HasPower(s, 0)) || (s.m_powerB == p_type && HasPower(s, 1)) || (s.m_powerC == p_type && HasPower(s, 2)));
        }

        public static bool HasPower(int p_skinId, int p_powerIndex)
        {
            var token = User.m_tokens.Find(t => t.m_skinId == p_skinId && t.m_indexPower == p_powerIndex);
            return token != null && token.Unlocked;
        }

        public static bool HasPower(SkinSetting p_skin, int p_powerIndex)
        {
            return HasPower(p_skin.m_id, p_powerIndex);
        }

        /// <summary>
        /// A won skin comes with its power A; powers B and C wait for their tokens.
        /// </summary>
        public static void UnlockSkin(SkinSetting p_skin)
        {
            User.m_skins.Add(p_skin.m_id);
            for (var i = 0; i < 3; ++i)
            {
                User.m_tokens.Add(new TokenData { m_skinId = p_skin.m_id, m_indexPower = i, m_count = i == 0 ? TokenData.Max(p_skin.m_id, 0) : 0 });
            }
        }

        public static void UnlockToken(TokenData p_token)
        {
            p_token.m_count++;
        }
    }
}
