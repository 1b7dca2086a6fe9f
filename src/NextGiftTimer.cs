/*
 * Shows whether the timed gift is ready and opens it on request. UpdateDisplay compares the
 * next-gift timestamp with the current time. It toggles objects, the animator flag and the image
 * shader values, and writes the countdown text. It runs on start, on claim and purchase events,
 * and every frame.
 */
using Bloop;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NextGiftTimer : MonoBehaviour
{
    public GameObject m_vip;
    public Image m_image;
    public Text m_text;
    public Animator m_animator;
    public List<GameObject> m_enabledIfDisplay;
    public List<GameObject> m_disabledIfDisplay;

    private void Start()
    {
        // A private copy of the material keeps the SetFloat changes below from altering the shared
        // asset used by other images.
        m_image.material = Instantiate(m_image.material);
        NotificationSystem.Subscribe(this);
        UpdateDisplay();
    }

    public void HandleEvent(ClaimGiftEvent p_event)
    {
        UpdateDisplay();
    }

    public void HandleEvent(PurchaseEvent p_event)
    {
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        if(m_vip != null)
        {
            m_vip.SetActive(Game.User.m_vip);
        }

        // Same difference as GiftSystem.RemainingTime: zero or negative means the gift is ready.
        int timer = Game.User.m_nextGiftTimestamp - Utils.Timestamp();

        bool gift = timer <= 0;

        if (m_animator != null && m_animator.isActiveAndEnabled)
        {
            m_animator.SetBool("Enabled", gift);
        }

        for (int i = 0; i < m_enabledIfDisplay.Count; i++)
        {
            m_enabledIfDisplay[i].SetActive(gift);
        }

        for (int i = 0; i < m_disabledIfDisplay.Count; i++)
        {
            m_disabledIfDisplay[i].SetActive(!gift);
        }

        // A ready gift turns the effect off at full brightness; while waiting, the effect is on at
        // half brightness.
        if(gift)
        {
            m_image.material.SetFloat("_EffectAmount", 0.0f);
            m_image.material.SetFloat("_BrightnessAmount", 1.0f);
        }
        else
        {
            m_image.material.SetFloat("_EffectAmount", 1.0f);
            m_image.material.SetFloat("_BrightnessAmount", 0.5f);
        }

        if(m_text != null)
        {
            m_text.text = Utils.FormatTime(timer);
        }
    }

    public void RegisterPush()
    {
        LocalNotificationSystem.RegisterPush();
    }

    public void OpenGift()
    {
        if (NetworkSystem.isOnline)
        {
            // Online but not ready or not time-synchronised does nothing; only the offline case
            // shows a popup.
            if (GiftSystem.RemainingTime <= 0 && NetworkSystem.TimeSynchronized)
            {
                Popup.Display(Bloop.Game.Data.m_gift, true);
            }
        }
        else
        {
            Popup.Display(UISystem.Settings.m_popupOffline, true);
        }
    }

    private void Update()
    {
        UpdateDisplay();
    }
}
