/*
 * Computes gift cooldowns and rewards from user state. Claim schedules the next gift at now plus
 * Timer, picks the reward from a repeating table indexed by the gift counter, and doubles it for
 * VIP users.
 */
using Bloop;
using UnityEngine;

public class GiftSystem : MonoBehaviour
{
    private static GiftSystem Instance;

    public static int Timer
    {
        get
        {
            // 600秒 / 十分钟
            if (Game.User.m_giftCounter < 1)
            {
                return 600;
            }

            // 14400秒 / 四小时
            return 14400;
        }
    }

    /// <summary>
    /// Zero or negative once the gift is ready.
    /// </summary>
    public static int RemainingTime {
        get
        {
            int currentTimestamp = Utils.Timestamp();
            return Game.User.m_nextGiftTimestamp - currentTimestamp;
        }
    }

    private void Awake()
    {
        if (Instance ==null)
        {
            Instance = this;
            NotificationSystem.Subscribe(this);
        }
    }

    public static int Claim()
    {
        // Timer is read before the counter increments, so the first claim (counter 0) sets a 600 s
        // wait and later claims set 14400 s.
        Game.User.m_nextGiftTimestamp = Utils.Timestamp() + Timer;
        // The modulo wraps the table; for example, counter 31 with 30 entries picks index 1.
        int reward = Rewards[Game.User.m_giftCounter % Rewards.Length];
        Game.User.m_giftCounter++;

        if(Game.User.m_vip)
        {
            reward *= 2;
        }

        return reward;
    }

    private static int[] Rewards = new int[]
    {
        25, 10, 15, 15, 10,
        50, 15, 20, 10, 25,
        10, 15, 15, 10, 10,
        15, 10, 10, 20, 20,
        10, 10, 10, 15, 10,
        10, 25, 10, 10, 10
    };
}
