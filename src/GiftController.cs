/*
 * Runs a gift-claim sequence on its own 0.1 s after start. Claim marks itself used, plays a sound
 * and animation, then timed invokes play a pop, grant the reward through a currency popup and
 * republish a currency update.
 */
using Bloop;
using UnityEngine;

public class ClaimGiftEvent
{
    public ClaimGiftEvent()
    {
    }
}

public class GiftController : MonoBehaviour
{
    public Animator m_animator;

    /// <summary>
    /// Set on the first Claim so the sequence and reward run once per instance.
    /// </summary>
    private bool _claimUsed;

    private void Start()
    {
        NotificationSystem.Subscribe(this);
        Invoke("Claim", 0.1f);
    }

    public void Claim()
    {
        if (!_claimUsed)
        {
            _claimUsed = true;
            AudioSystem.PlaySFX("RewardPressed");
            m_animator.SetTrigger("Claim");
            Invoke("PlaySoundPop", 0.6f);
            Invoke("GetReward", 0.8f);
            // Fires after GetReward at 0.8 s has already published the same event, and refreshes
            // currency listeners again.
            Invoke("SendNotification", 2.0f);
        }
    }

    public void PlaySoundPop()
    {
        AudioSystem.PlaySFX("RewardPop");
    }

    public void GetReward()
    {
        // GiftSystem.Claim moves the next-gift timestamp and counter forward before the value is
        // shown and added.
        int value = GiftSystem.Claim();
        RewardDisplay rewardDisplay = Game.Data.m_rewardCurrency.GetComponent<RewardDisplay>();
        rewardDisplay.m_freeReward = true;
        rewardDisplay.m_forceClose = false;
        rewardDisplay.SetReward(value);
        Popup.Display(Game.Data.m_rewardCurrency, true);
        Game.User.AddCurrency(value);
        NotificationSystem.Publish(new CurrencyUpdateEvent());
        NotificationSystem.Publish(new ClaimGiftEvent());
        AudioSystem.PlaySFX("Reward");
        Popup.ClosePopup(transform, true);
    }

    public void SendNotification()
    {
        NotificationSystem.Publish(new CurrencyUpdateEvent());
    }
}
