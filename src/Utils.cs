using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bloop
{
    public static class Utils
    {
        /// <summary>
        /// UTC seconds since 1970.
        /// </summary>
        public static int Timestamp()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Local clock time counted as seconds since 1970, so blocks of it start at local hours.
        /// </summary>
        public static int TimestampLocal()
        {
            return (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Draws only from UnityEngine.Random, so a seeded caller gets the same order every time.
        /// </summary>
        public static void Shuffle<T>(IList<T> p_list)
        {
            for (var i = p_list.Count - 1; i > 0; --i)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                var item = p_list[i];
                p_list[i] = p_list[j];
                p_list[j] = item;
            }
        }

        /// <summary>
        /// "h:mm:ss", or "m:ss" under an hour; a time already past shows "0:00".
        /// </summary>
        public static string FormatTime(int p_seconds)
        {
            var time = TimeSpan.FromSeconds(Math.Max(0, p_seconds));
            var hours = (int)time.TotalHours;
            return hours > 0 ? string.Format("{0}:{1:00}:{2:00}", hours, time.Minutes, time.Seconds) : string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
        }

        public static string FormatNumber(int p_value)
        {
            return p_value.ToString("N0", CultureInfo.InvariantCulture);
        }
    }

    public static class IntExtensions
    {
        /// <summary>
        /// The remainder in [0, p_mod), also for a negative value.
        /// </summary>
        public static int ModPositive(this int p_value, int p_mod)
        {
            return (p_value % p_mod + p_mod) % p_mod;
        }
    }
}
