/*
 * Runs an offer that renews every 14400-second window of local time. The static properties floor
 * the local timestamp to the window start, which serves as the window id, the random seed and the
 * value the alert compares with the last window the game recorded. Claim works only when network
 * time is synchronized: it draws a skin or token, stores the next window start as the earliest
 * next claim, unlocks the reward and publishes events. The first instance to wake checks every
 * frame and publishes DailyOfferUpdateEvent when the window changes.
 */
using UnityEngine;

public class DailyOfferUpdateEvent
{
    public DailyOfferUpdateEvent()
    {

    }
}

public class BuyDailyOfferEvent
{
    public string m_type;
    public Rarity m_rarity;

    public BuyDailyOfferEvent(string p_type, Rarity p_rarity)
    {
        m_type = p_type;
        m_rarity = p_rarity;
    }
}

public class DailyOfferSystem : MonoBehaviour
{
    static private DailyOfferSystem Instance;
    public static int Timer {
        get {
            return 14400;
        }
    }
    public static bool Alert {
        get {
            return Bloop.Game.m_lastDailyCheck != TimestampQuarter;
        }
    }
    public static int Seed {
        get {
            return TimestampQuarter;
        }
    }
    public static int TimestampQuarter {
        get {
            int time = Bloop.Utils.TimestampLocal();
            // Integer division floors the timestamp to a multiple of Timer. For example, 30000
            // becomes 28800, so the next window starts at 43200 and RemainingTime is 13200.
            time /= Timer;
            time *= Timer;
            return time;
        }
    }
    public static int RemainingTime {
        get {
            return TimestampNextQuarter - Bloop.Utils.TimestampLocal();
        }
    }
    public static int TimestampNextQuarter {
        get {
            return TimestampQuarter + Timer;
        }
    }
    public static bool Bought {
        get {
            // After Claim stores the next window start, the current window is below it, so Bought
            // stays true until that window begins. Available is its exact negation.
            return TimestampQuarter - Bloop.Game.User.m_nextDailyTimestamp < 0f;
        }
    }
    public static bool Available {
        get {
            return TimestampQuarter - Bloop.Game.User.m_nextDailyTimestamp >= 0f;
        }
    }

    private int _lastQuarter;

    void Awake()
    {
        // Only the first instance becomes the singleton; later ones neither track the window nor
        // subscribe.
        if (Instance == null) {
            _lastQuarter = TimestampQuarter;
            Instance = this;
            NotificationSystem.Subscribe(this);
        }
    }

    static public void Claim()
    {
        if (NetworkSystem.TimeSynchronized) {
            SkinSetting selected = null;
            TokenData token = null;
            RewardSystem.RandomDaily(out selected, out token);

            Bloop.Game.User.m_nextDailyTimestamp = TimestampNextQuarter;

            // Common and an empty type remain only when nothing was drawn. In that case
            // BuyDailyOfferEvent is skipped, but ClaimRewardEvent is still published.
            Rarity r = Rarity.Common;
            string type = string.Empty;

            if (selected != null) {
                r = selected.m_rarity;
                type = "skin";
                Bloop.Game.UnlockSkin(selected);
                NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Reward, selected.m_id));
            }
            else if (token != null) {
                // A token's rarity comes from its skin, so a token whose skin id is not found
                // stays Common.
                SkinSetting skin = Bloop.Game.Data.m_skins.Find(s => s.m_id == token.m_skinId);
                if (skin != null)
                {
                    r = skin.m_rarity;
                }
                type = "token";
                Bloop.Game.UnlockToken(token);
                NotificationSystem.Publish(new NewTokenEvent(token.m_skinId, token.m_indexPower));
            }

            if (selected != null || token != null) {
                NotificationSystem.Publish(new BuyDailyOfferEvent(type, r));
            }

            NotificationSystem.Publish(new ClaimRewardEvent());
        }
    }

    void Update()
    {
        if (_lastQuarter != TimestampQuarter) {
            _lastQuarter = TimestampQuarter;
            NotificationSystem.Publish(new DailyOfferUpdateEvent());
        }
    }
}
