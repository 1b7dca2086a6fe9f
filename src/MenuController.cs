using System;
using System.Collections.Generic;
using Bloop;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public GameObject m_prefabSkinSpecialUnlocked;
    public GameObject m_collection;
    public Image m_promoteImage;
    public List<GameObject> m_ftue;
    public List<GameObject> m_promote;
    public ShopItemDisplay m_dailyDisplay;
    public GameObject m_dailyAlert;

    GameObject _skinUnlocked;
    int _index;
    bool _dailyOfferAvailable;

    static int _promoteCycle = 0;

    void Start()
    {
        AudioSystem.EnableMixer(false);
        AudioSystem.StopMusic();

        for (var i = 0; i < m_ftue.Count; ++i)
        {
            m_ftue[i].SetActive(Game.HasPower(PowerType.Resurection));
        }

        UpdatePromote();

        NotificationSystem.Subscribe(this);

        RaceSystem.RefreshRace();

        CheckSpecialSkin();
        UpdateSkinUnlocked();

        AudioSystem.EnableMixer(false);
        AudioSystem.PlayMusic("MusicMenu");

        transform.Find("Panel/RootTop/Currency").gameObject.SetActive(false);
        transform.Find("Panel/BottomRoot/Gift").gameObject.SetActive(false);
        transform.Find("Panel/BottomRoot/Promote").gameObject.SetActive(false);
    }

    void Update()
    {
        m_dailyAlert.SetActive(DailyOfferSystem.Alert);
    }

    public void Play()
    {
        if (Game.HasPower(PowerType.Resurection))
        {
            Popup.Display(m_collection);

            GameObject.Find("Currency").SetActive(false);
        }
        else
        {
            Game.User.m_skinSelected = 1;
            NotificationSystem.Publish(new SkinSelectionEvent(Game.Data.m_skins.Find(s => s.m_id == 1), true));
            EnvironmentController.RefreshEnvironment();

#if !UNITY_EDITOR && UNITY_ANDROID
            var pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity");

            activity.Call("hideBanner");
#endif

            SceneSystem.Load("SceneGame");
        }
    }

    void CheckConsecutivePlay()
    {
        var dayDiff = (DateTime.Today.DayOfYear - Game.User.m_lastSession).ModPositive(DateTime.IsLeapYear(DateTime.Today.Year - 1) ? 366 : 365);

        if (dayDiff > 0)
        {
            Game.User.m_lastSession = DateTime.Today.DayOfYear;

            if (dayDiff == 1)
            {
                Game.User.m_consecutivePlay++;
            }
            else
            {
                Game.User.m_consecutivePlay = 0;
            }

            Game.SaveUser();
        }
    }

    void CheckSpecialSkin()
    {
        CheckConsecutivePlay();

        var allSkins = Enum.GetValues(typeof(SpecialSkin));

        for (var i = 0; i < allSkins.Length; ++i)
        {
            var specialSkin = (SpecialSkin) allSkins.GetValue(i);

            var skinSetting = Game.Data.m_skins.Find(s => s.m_id == (int) specialSkin);

            if (skinSetting != null && skinSetting.m_availability == Availability.Special &&
                !Game.HasSkin(skinSetting.m_id) && !Game.User.m_animationSkinUnlocked.Contains(skinSetting.m_id) &&
                skinSetting.SpecialSkinProgression >= skinSetting.SpecialSkinGoal)
            {
                Game.User.m_animationSkinUnlocked.Add(skinSetting.m_id);


                NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, skinSetting.m_id));
            }
        }
    }

    void UpdateSkinUnlocked()
    {
        if (Game.User.m_animationSkinUnlocked.Count > 0 && m_prefabSkinSpecialUnlocked != null && _skinUnlocked == null)
        {
            var skinId = Game.User.m_animationSkinUnlocked[0];
            Game.User.m_animationSkinUnlocked.RemoveAt(0);

            var skin = Game.Data.m_skins.Find(f => f.m_id == skinId);

            if (skin != null)
            {
                Game.UnlockSkin(skin);
            }
        }
    }

    public void HandleEvent(ClaimRewardEvent p_event)
    {
        UpdatePromote();
    }

    public void HandleEvent(PurchaseEvent p_event)
    {
        UpdatePromote();
    }

    public void HandleEvent(VIPUpdateEvent p_event)
    {
        UpdatePromote();
    }

    void UpdatePromote()
    {
        SkinSetting temporarySkin;
        TokenData temporaryToken;
        RewardSystem.RandomDaily(out temporarySkin, out temporaryToken);

        _index = 0;

        _dailyOfferAvailable = temporarySkin != null || temporaryToken != null;

        if (DailyOfferSystem.Bought || (!_dailyOfferAvailable || !DailyOfferSystem.Alert))
        {
            var foundPromote = false;
            while (!foundPromote)
            {
                if (_promoteCycle % 3 == 0 && !DailyOfferSystem.Bought && _dailyOfferAvailable)
                {
                    _index = 0;

                    foundPromote = true;
                }
                else if (_promoteCycle % 3 == 1 && Game.User.m_vip == false)
                {
                    _index = 1;

                    foundPromote = true;
                }
                else if (_promoteCycle % 3 == 2)
                {
                    _index = 2;

                    foundPromote = true;
                }

                _promoteCycle++;
            }
        }

        if (temporarySkin != null || temporaryToken != null)
        {
            m_dailyDisplay.SetShopItem(Game.Data.m_shopItems.Find(i => i.m_type == ShopItemType.Daily));
        }

        for (var i = 0; i < m_promote.Count; ++i)
        {
            m_promote[i].SetActive(i == _index);
        }
    }

    public void OpenPromote()
    {
        var shop = Popup.Display(Game.Data.m_shop).GetComponent<Shop>();

        var startIndex = 0;

        if (_index == 0)
        {
            startIndex = 1;
            if (Game.User.m_vip)
            {
                startIndex -= 1;
            }
        }
        else if (_index == 1)
        {
            shop.m_displayBundle = true;
        }
        else if (_index == 2)
        {
            startIndex = 8;

            if (!_dailyOfferAvailable)
            {
                startIndex -= 1;
            }
            if (Game.User.m_vip)
            {
                startIndex -= 1;
            }
        }

        shop.m_startIndex = startIndex;
    }
}
