/*
 * Fills one power card in the UI for a given skin and power slot. SetSkin looks up the skin
 * setting and the user's token entry, stores them with the slot index, and calls UpdateDisplay,
 * which also runs again on each ClaimRewardEvent. UpdateDisplay reads unlock state from
 * Bloop.Game, picks the slot's power, and drives the icon, name, token counter, skin icon and
 * stars. It also sets the shader floats on a per-card material copy that dims locked cards. Awake
 * must run before SetSkin so that the material copy exists.
 */
using Bloop;
using UnityEngine;
using UnityEngine.UI;

public class PowerDisplay : MonoBehaviour
{
    public Text m_name;
    public Image m_image;
    public Text m_count;
    public Image m_skinIcon;
    public Text m_skinName;
    public GameObject m_powerUnlocked;
    public GameObject m_particles;
    public bool m_countDetail;

    /// <summary>
    /// Stays null until SetSkin finds a skin whose m_id matches; while it is null, UpdateDisplay
    /// changes nothing.
    /// </summary>
    private SkinSetting _setting;
    /// <summary>
    /// Kept from the SetSkin lookup; if the user had no token for this skin and slot at that
    /// moment, the counter shows 0 until SetSkin runs again.
    /// </summary>
    private TokenData _token;
    /// <summary>
    /// Power slot index: 0, 1 and 2 pick m_powerA, m_powerB and m_powerC; any other value falls
    /// back to m_powerA.
    /// </summary>
    private int _power;
    private Material _material;

    public System.Collections.Generic.List <GameObject> m_stars;

    public void Awake()
    {
        if (m_image != null)
        {
            // Copies the material so the shader floats set in UpdateDisplay affect only this card,
            // not every Image sharing the original.
            _material = Instantiate(m_image.material);
            m_image.material = _material;
        }

        NotificationSystem.Subscribe(this);
    }

    /// <summary>
    /// Claiming a reward can change unlock state and token counts, so the card is redrawn from
    /// current data.
    /// </summary>
    public void HandleEvent (ClaimRewardEvent p_event)
    {
        UpdateDisplay();
    }

    public void SetSkin(int p_skinId, int p_power)
    {
        // Overwrites the display names of the first 36 entries in the shared skin list on every
        // call, so anything else reading m_skins[i].m_name sees these values; the list must hold
        // at least 36 skins or the indexer throws.
        Bloop.Game.Data.m_skins[0].m_name = "大橙子";
        Bloop.Game.Data.m_skins[1].m_name = "粉萝卜";
        Bloop.Game.Data.m_skins[2].m_name = "大足球";
        Bloop.Game.Data.m_skins[3].m_name = "蓝兔子";
        Bloop.Game.Data.m_skins[4].m_name = "小黄人";
        Bloop.Game.Data.m_skins[5].m_name = "马里奥";
        Bloop.Game.Data.m_skins[6].m_name = "大洋葱";
        Bloop.Game.Data.m_skins[7].m_name = "红萝卜";
        Bloop.Game.Data.m_skins[8].m_name = "大篮球";
        Bloop.Game.Data.m_skins[9].m_name = "跆拳高手";
        Bloop.Game.Data.m_skins[10].m_name = "武功高手";
        Bloop.Game.Data.m_skins[11].m_name = "江南歌王";
        Bloop.Game.Data.m_skins[12].m_name = "大青蛙";
        Bloop.Game.Data.m_skins[13].m_name = "小熊";
        Bloop.Game.Data.m_skins[14].m_name = "小猫";
        Bloop.Game.Data.m_skins[15].m_name = "愤怒小鸟";
        Bloop.Game.Data.m_skins[16].m_name = "蜘蛛球";
        Bloop.Game.Data.m_skins[17].m_name = "怪博士";
        Bloop.Game.Data.m_skins[18].m_name = "蓝月亮";
        Bloop.Game.Data.m_skins[19].m_name = "大西瓜";
        Bloop.Game.Data.m_skins[20].m_name = "大棒球";
        Bloop.Game.Data.m_skins[21].m_name = "皮卡球";
        Bloop.Game.Data.m_skins[22].m_name = "蝙蝠球";
        Bloop.Game.Data.m_skins[23].m_name = "毒博士";
        Bloop.Game.Data.m_skins[24].m_name = "汉堡球";
        Bloop.Game.Data.m_skins[25].m_name = "橄榄球";
        Bloop.Game.Data.m_skins[26].m_name = "小红鸟";
        Bloop.Game.Data.m_skins[27].m_name = "大公鸡";
        Bloop.Game.Data.m_skins[28].m_name = "西部牛仔";
        Bloop.Game.Data.m_skins[29].m_name = "塞亚球";
        Bloop.Game.Data.m_skins[30].m_name = "宇航球";
        Bloop.Game.Data.m_skins[31].m_name = "外星一号";
        Bloop.Game.Data.m_skins[32].m_name = "外星二号";
        Bloop.Game.Data.m_skins[33].m_name = "枪剑球";
        Bloop.Game.Data.m_skins[34].m_name = "牛仔球";
        Bloop.Game.Data.m_skins[35].m_name = "大魔王";



        // Find returns null when no skin has this id, which leaves UpdateDisplay doing nothing.
        _setting = Bloop.Game.Data.m_skins.Find(s => s.m_id == p_skinId);
        // Token entries are keyed by both skin id and power slot.
        _token = Bloop.Game.User.m_tokens.Find(t => t.m_skinId == p_skinId && t.m_indexPower == p_power);
        _power = p_power;

        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        if (_setting != null)
        {
            PowerType power = _setting.m_powerA;
            bool is_skin_unlocked = Bloop.Game.HasSkin(_setting.m_id);
            bool is_power_unlocked = Bloop.Game.HasPower(_setting, _power);
            int token_count = 0;
            int token_max = TokenData.Max(_setting.m_id, _power);

            if (_token != null)
            {
                token_count = _token.m_count;
            }

            if (_power == 0)
            {
                power = _setting.m_powerA;
            }
            else if (_power == 1)
            {
                power = _setting.m_powerB;
            }
            else if (_power == 2)
            {
                power = _setting.m_powerC;
            }

            if (m_powerUnlocked != null)
            {
                m_powerUnlocked.SetActive(is_power_unlocked);
            }

            if (m_particles != null)
            {
                m_particles.SetActive(is_power_unlocked);
            }

            // Full unlock of both skin and power gives effect 0 and brightness 1; if either part
            // is locked, the card gets effect 1 and brightness 0.5. The stars below use this same
            // material, so they dim with the icon.
            if (_material != null)
            {
                _material.SetFloat("_EffectAmount", (is_power_unlocked && is_skin_unlocked) ? 0.0f : 1.0f);
                _material.SetFloat("_BrightnessAmount", (is_power_unlocked && is_skin_unlocked) ? 1.0f : 0.5f);
            }

            var power_data = Bloop.Game.Data.m_powers.Find(p => p.m_type == power);

            m_image.sprite = power_data.m_icon;

            // Rewrites m_localizeKey in place on the shared power list, mapping each listed
            // English key to the string shown. Keys already rewritten match no case, so repeat
            // calls leave them unchanged. m_name below shows m_localizeKey directly rather than
            // looking it up.
            for (int i = 0; i < Bloop.Game.Data.m_powers.Count; i++)
            {
                switch (Bloop.Game.Data.m_powers[i].m_localizeKey)
                {
                    case "Big Jelly":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "大果冻";
                        break;
                    case "Spider Web":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "蜘蛛网";
                        break;
                    case "Slime Ball":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "史莱姆球";
                        break;
                    case "Little Poo":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "小便便";
                        break;
                    case "Extra Jump":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "大弹簧";
                        break;
                    case "Bubble Shield":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "泡泡盾";
                        break;
                    case "Speed Boost":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "加速冲";
                        break;
                    case "Fire Ball":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "大火球";
                        break;
                    case "Spiky Mine":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "尖刺矿";
                        break;
                    case "Big Bomb":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "大炸弹";
                        break;
                    case "Mini Thunder":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "迷你电击";
                        break;
                    case "Dark Storm":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "黑暗风暴";
                        break;
                    case "Super Bloop":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "超级循环";
                        break;
                    case "Rainbow Star":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "彩虹之星";
                        break;
                    case "Frenzy Bombs":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "疯狂炸弹";
                        break;
                    case "Laser Ring":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "激光环";
                        break;
                    case "Dark Side":
                        Bloop.Game.Data.m_powers[i].m_localizeKey = "黑暗面";
                        break;
                }
            }


            // The counter shows only while the skin is owned and the power is still locked; 3 of
            // 10 tokens gives "3/10", followed by the localized "power.token" text when
            // m_countDetail is set. In every other state the counter is cleared.
            if (is_skin_unlocked && !is_power_unlocked)
            {
                string count = token_count + "/" + token_max;

                if (m_countDetail)
                {
                    count += " " + LanguageManager.GetStringForKey("power.token");
                }

                if (m_count != null)
                {
                    m_count.text = count;
                }
            }
            else if (m_count != null)
            {
                m_count.text = string.Empty;
            }

            if (m_name != null)
            {
                m_name.text = power_data.m_localizeKey;
            }

            if (m_skinIcon != null)
            {
                m_skinIcon.sprite = _setting.m_icon;
            }

            if (m_skinName != null)
            {
                m_skinName.text = _setting.m_name;
            }




            // Star handling needs exactly three star objects. Only the star at index (m_stars - 1)
            // % 3 is shown: 1 star gives index 0, 3 gives 2, 4 wraps to 0, and 0 gives -1, so no
            // star is active.
            if (m_stars.Count == 3)
            {
                PowerData starData = Bloop.Game.Data.m_powers.Find(p => p.m_type == power);
                for (int i = 0; i < m_stars.Count; i++)
                {
                    m_stars[i].SetActive(i == (starData.m_stars - 1) % 3);

                    Image[] images = m_stars[i].GetComponentsInChildren<Image>();
                    for (int j = 0; j < images.Length; j++)
                    {
                        // Every Image under each star gets the token star sprite and this card's
                        // material copy.
                        images[j].sprite = UISystem.Settings.m_tokenStar;
                        images[j].material = _material;
                    }
                }
            }
        }
    }
}
