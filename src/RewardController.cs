/*
 * Drives a reward-box popup for a given rarity. Start chooses the visible options. In auto mode
 * the box opens itself after 0.1 s. Otherwise users whose reward counter is below 1, or who are
 * VIP, get a free open, and the rest get ad and 25-coin pay buttons. Every opening path goes
 * through OpenGift, which animates the box and after 0.8 s calls GetReward to draw a skin or
 * token, publish unlock events and close the popup. OpenRewardEvent records the path taken: vip,
 * free, pay, ad or cancel.
 */
using Bloop;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class OpenRewardEvent
{
    public string m_type;

    public OpenRewardEvent(string p_type)
    {
        m_type = p_type;
    }
}
public class ClaimRewardEvent
{
    public ClaimRewardEvent()
    {
    }
}

public class RewardController : MonoBehaviour
{
    public Rarity m_type;
    public Animator m_animator;
    public Image m_image;
    public Image m_flash;
    public GameObject m_buttonContinue;
    public GameObject m_currency;
    public GameObject m_buttons;
    public ButtonDisplay m_buttonAd;
    public ButtonDisplay m_buttonPay;
    public GameObject m_buttonFree;
    public GameObject m_title;
    public GameObject m_close;
    public GameObject m_vipPromote;
    public GameObject m_vip;

    public bool m_auto;

    private bool _claimUsed;
    private bool _payOptions;

    private void Start()
    {
        Debug.LogError("奖励中心");
        Debug.LogError(transform.name);
        UpdateDisplay();
        // Example: not auto, reward counter 2, not VIP gives pay options; counter 0 or VIP shows
        // the free button instead.
        _payOptions = !m_auto && Game.User.m_rewardCounter >= 1 && !Game.User.m_vip;
        m_currency.SetActive(false);
        m_buttonContinue.SetActive(_payOptions);
        m_buttons.SetActive(_payOptions);
        m_vipPromote.SetActive(_payOptions);
        // Outside auto mode, the free button and the paid options are mutually exclusive.
        m_buttonFree.SetActive(!m_auto && (Game.User.m_rewardCounter < 1 || Game.User.m_vip));
        m_vip.SetActive(!m_auto && Game.User.m_vip);
        m_title.SetActive(!m_auto);

        // Any other rarity value leaves the prefab's sprites unchanged.
        if (m_type == Rarity.Common)
        {
            m_image.sprite = UISystem.Settings.m_reward1;
            m_flash.sprite = UISystem.Settings.m_reward1;
        }
        else if (m_type == Rarity.Rare)
        {
            m_image.sprite = UISystem.Settings.m_reward2;
            m_flash.sprite = UISystem.Settings.m_reward2;
        }
        else if (m_type == Rarity.Legendary)
        {
            m_image.sprite = UISystem.Settings.m_reward3;
            m_flash.sprite = UISystem.Settings.m_reward3;
        }

        NotificationSystem.Subscribe(this);

        if (m_auto)
        {
            Invoke("OpenGift", 0.1f);
        }

        if (_payOptions)
        {
            // The ad-display event is published only when the paid options are on screen.
            NotificationSystem.Publish(new DisplayAdEvent());
        }
        GameObject go = GameObject.Find("Button_DataPrivacy");
        // Find sees active objects only: the button may be hidden already, or absent.
        if (go != null)
        {
            go.SetActive(false);
        }
    }

    public void HandleEvent(CurrencyUpdateEvent p_event)
    {
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        // Ad is always offered; coin payment greys out below its 25 coins.
        m_buttonAd.SetEnable(true);
        // 25 matches the cost deducted in Pay.
        m_buttonPay.SetEnable(Game.User.m_currency >= 25);
    }

    public void FreeOpen()
    {
        // Rechecks the condition that governed the free button's visibility, so a stale button
        // press grants nothing.
        if(Game.User.m_rewardCounter < 1 || Game.User.m_vip)
        {
            m_buttonFree.SetActive(false);
            m_currency.SetActive(false);
            m_buttons.SetActive(false);
            m_buttonContinue.SetActive(false);
            m_title.SetActive(false);
            m_vipPromote.SetActive(false);
            OpenGift();

            if (Game.User.m_vip)
            {
                NotificationSystem.Publish(new OpenRewardEvent("vip"));
            }
            else
            {
                NotificationSystem.Publish(new OpenRewardEvent("free"));
            }
        }
    }

    public void WatchAd()
    {
        Debug.LogError("激励");

        AndroidJavaObject unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Calls the Android activity's showVideo method and passes this object's name.
        unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call("showVideo", this.name);
    }

    public void Pay()
    {
        if(!_claimUsed)
        {

            if (Game.User.m_currency >= 25)
            {
                // The flag is set before currency is deducted, so further presses cannot charge
                // twice.
                _claimUsed = true;
                m_buttonFree.SetActive(false);
                m_currency.SetActive(false);
                m_buttons.SetActive(false);
                m_buttonContinue.SetActive(false);
                m_title.SetActive(false);
                m_vipPromote.SetActive(false);
                // The deduction is published so UpdateDisplay here and other currency listeners
                // refresh.
                Game.User.AddCurrency(-25);
                NotificationSystem.Publish(new CurrencyUpdateEvent());
                OpenGift();

                NotificationSystem.Publish(new OpenRewardEvent("pay"));
            }
            else
            {
                // With too few coins the shop opens, and _claimUsed stays false so Pay can be
                // tried again.
                Popup.Display(Game.Data.m_shop, true);
            }
        }
    }

    public void CloseReward()
    {
        Debug.LogError(EventSystem.current.currentSelectedGameObject.name);
        // Coming from the game scene, closing loads the menu; otherwise only the popup closes. The
        // cancel event is published in both cases.
        if (SceneSystem.LastScene == "SceneGame")
        {
            SceneSystem.Load("SceneMenu");
        }
        else
        {
            Popup.ClosePopup(transform, true);  //  关闭弹窗刷新界面
        }
        NotificationSystem.Publish(new OpenRewardEvent("cancel"));
    }

    public void HandleEvent(VideoAdCompleteEvent p_event)
    {
        // Only completions sent for this controller count; an unfinished ad closes the popup
        // without a reward.
        if (p_event.m_sender == this)
        {
            if (p_event.m_complete)
            {
                OpenGift();
                NotificationSystem.Publish(new WatchAdEvent());
                NotificationSystem.Publish(new OpenRewardEvent("ad"));
            }
            else//未能观看完整个广告
            {
                Popup.ClosePopup(transform, true);
            }
        }
    }
    private void OpenGift()
    {
        AudioSystem.PlaySFX("RewardPressed");
        m_animator.SetTrigger("Claim");
        // The delays are timed to the Claim animation; both methods are invoked by name, so
        // renaming them breaks the timing calls.
        Invoke("PlaySoundPop", 0.6f);
        Invoke("GetReward", 0.8f);
    }
    public void PlaySoundPop()
    {
        AudioSystem.PlaySFX("RewardPop");
    }

    public void GetReward()
    {
        SkinSetting skin = null;
        TokenData tokenData = null;

        // The skin is checked first; if neither a skin nor a token comes back, only
        // ClaimRewardEvent is published before closing.
        RewardSystem.Claim(m_type, out skin, out tokenData);  //  从奖池中抽取皮肤或者增力卡

        if (skin != null)
        {
            Game.UnlockSkin(skin);  //  解锁新角色皮肤
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Reward, skin.m_id));  //  发布事件，解锁新角色皮肤
        }
        else if (tokenData != null)
        {
            Game.UnlockToken(tokenData);
            NotificationSystem.Publish(new NewTokenEvent(tokenData.m_skinId, tokenData.m_indexPower));  //  发布事件，解锁增力卡
        }

        NotificationSystem.Publish(new ClaimRewardEvent());

        Popup.ClosePopup(transform,true);  //  关闭弹窗刷新界面
    }
    /// <summary>
    /// Performs the same steps as the successful branch of the VideoAdCompleteEvent handler.
    /// </summary>
    public void AdComplete()
    {
        OpenGift();
        NotificationSystem.Publish(new WatchAdEvent());
        NotificationSystem.Publish(new OpenRewardEvent("ad"));
    }
    public void AdFailure()
    {
        // Performs the same step as the unfinished-ad branch: the popup closes with no reward.
        Popup.ClosePopup(transform,true);
    }
}
