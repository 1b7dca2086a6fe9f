/*
 * Renders one shop card and runs its purchase buttons. The card gets its ShopItem either from Shop
 * through SetShopItem or, when m_id is set, by lookup in Start. SetShopItem works out the price,
 * then UpdateDisplay derives _available, which drives the button, price text, icons and labels.
 * Claim and popup-hide events refresh the card, and the countdown label is refreshed every frame.
 * BuyProduct spends game currency on reward items or hands other items to IAPSystem, while
 * BuyDaily spends game currency on the daily offer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Bloop;

/// <summary>
/// Published after a reward is bought with game currency, carrying the rarity's name.
/// </summary>
public class BuyRewardEvent
{
    public String m_type;

    public BuyRewardEvent(String p_type)
    {
        m_type = p_type;
    }
}

/// <summary>
/// Published when a purchase costs more than the user's currency; Shop responds by scrolling to
/// page 6.
/// </summary>
public class NotEnoughCurrencyEvent { }

public class ShopItemDisplay : MonoBehaviour
{
    public String m_id;
    public Text m_name;
    public Text m_subtitle;
    public Image m_image;
    public GameObject m_gameCurrencyIcon;
    public Text m_price;
    public ButtonDisplay m_buttonDisplay;
    public Text m_timeLeft;
    public SkinSettingDisplay m_skinSettingDisplay;
    public PowerDisplay m_powerDisplay;
    public Animation m_animation;

    ShopItem _shopItem;
    /// <summary>
    /// Recomputed by UpdateDisplay; both buy methods check it.
    /// </summary>
    bool _available;
    /// <summary>
    /// _skin and _token are filled only for Daily items.
    /// </summary>
    SkinSetting _skin;
    TokenData _token;
    /// <summary>
    /// Cost in game currency that BuyDaily deducts.
    /// </summary>
    Int32 _price;
    String _priceText;

    void Start()
    {
        // Fills the countdown before the first frame.
        UpdateTime();
        if (!String.IsNullOrEmpty(m_id))
        {
            // With no match the card stays empty, because UpdateDisplay does nothing while
            // _shopItem is null.
            ShopItem shopItem = Game.Data.m_shopItems.Find(i => i.m_itemId == m_id);
            if(shopItem != null)
            {
                SetShopItem(shopItem);
            }
        }
        NotificationSystem.Subscribe(this);
    }

    public void HandleEvent(ClaimRewardEvent p_event)
    {
        UpdateDisplay();
    }

    public void HandleEvent(PopupHideEvent p_event)
    {
        UpdateDisplay();
    }

    public void SetShopItem(ShopItem p_shopItem)
    {
        _shopItem = p_shopItem;

        if (_shopItem.m_type == ShopItemType.Daily)
        {
            RewardSystem.RandomDaily(out _skin, out _token);
            // For a token offer, _skin is replaced by the skin the token belongs to, so the price
            // comes from that skin; if none matches, _skin becomes null and the price 0.
            if(_token != null) _skin = Game.Data.m_skins.Find(s => s.m_id == _token.m_skinId);
            _price = _skin != null ? _skin.Price : 0;
            // A token shows the power display, and a skin is shown in its Victory pose.
            if (_token != null) m_powerDisplay.SetSkin(_token.m_skinId, _token.m_indexPower);
            else if (_skin != null)
            {
                m_skinSettingDisplay.SetSetting(_skin);
                m_skinSettingDisplay.SetState(SkinState.Victory);
            }
            _priceText = Utils.FormatNumber(_price);
        }
        else
        {
            // _price holds the game-currency cost, while the label uses the item's Price string.
            _price = _shopItem.m_gameCurrencyPrice;
            _priceText = _shopItem.Price;
        }

        UpdateDisplay();
    }

    void Update()
    {
        UpdateTime();
    }

    void UpdateTime()
    {
        if(m_timeLeft != null) m_timeLeft.text = Utils.FormatTime(DailyOfferSystem.RemainingTime);
    }

    void UpdateDisplay()
    {
        if (_shopItem != null)
        {
            // Items other than Reward and Daily are always available; Reward only while
            // RewardSystem allows its rarity; Daily only if it is not bought and a skin or token
            // exists. Example: a bought daily skin makes _available false, so the card shows out
            // of stock.
            _available = (_shopItem.m_type != ShopItemType.Reward && _shopItem.m_type != ShopItemType.Daily) || (_shopItem.m_type == ShopItemType.Reward && RewardSystem.RewardAvailable(_shopItem.m_rarity)) || (_shopItem.m_type == ShopItemType.Daily && !DailyOfferSystem.Bought && (_token != null || _skin != null));

            if (m_animation != null && !m_animation.isPlaying && _shopItem.m_type == ShopItemType.Reward)
            {
                // Starts the clip at a random point and only when it is not already playing, so
                // repeated refreshes do not restart it.
                m_animation[m_animation.clip.name].normalizedTime = UnityEngine.Random.Range(0f, 1f);
                m_animation.Play();
            }         

            // For Daily items exactly one of the two displays shows, chosen by whether a token
            // exists; for other types both are hidden.
            if (m_skinSettingDisplay != null) m_skinSettingDisplay.gameObject.SetActive(_shopItem.m_type == ShopItemType.Daily && _token == null);
            if (m_powerDisplay != null) m_powerDisplay.gameObject.SetActive(_shopItem.m_type == ShopItemType.Daily && _token != null);

            if (m_gameCurrencyIcon != null) m_gameCurrencyIcon.SetActive((_shopItem.m_type == ShopItemType.Reward || _shopItem.m_type == ShopItemType.Daily) && _available);
            if (m_buttonDisplay != null) m_buttonDisplay.SetEnable(_available);
            if (m_image != null) m_image.sprite = _shopItem.m_sprite;
            // When unavailable, out-of-stock text replaces the price.
            if (m_price != null) m_price.text = (_available ? _priceText : LanguageManager.GetStringForKey("shop.outofstock"));
            // Daily items leave the subtitle and name as they are.
            if (m_subtitle != null)
            {
                if (_shopItem.m_type == ShopItemType.Bundle) m_subtitle.text = LanguageManager.GetStringForKey("shop.bundle.subtitle");
                else if (_shopItem.m_type == ShopItemType.Reward) m_subtitle.text = Game.User.LeagueCurrent.m_name;
                else if (_shopItem.m_type == ShopItemType.GameCurrency) m_subtitle.text = String.Empty;
            }
            if (m_name != null)
            {
                if (_shopItem.m_type == ShopItemType.Bundle) m_name.text = "VIP PASS";
                else if (_shopItem.m_type == ShopItemType.Reward) m_name.text = LanguageManager.GetStringForKey("rarity." + _shopItem.m_rarity.ToString().ToLower());
                else if (_shopItem.m_type == ShopItemType.GameCurrency) m_name.text = Utils.FormatNumber(_shopItem.m_amount);
             }
        }
    }

    public void BuyProduct()
    {
        if (_shopItem.m_type == ShopItemType.Reward)
        {
            // An unavailable reward ignores the press without raising any event.
            if (_available)
            {
                if (Game.User.m_currency >= _shopItem.m_gameCurrencyPrice)
                {
                    // Currency is deducted and announced before the reward popup opens.
                    Game.User.AddCurrency(-_shopItem.m_gameCurrencyPrice);
                    NotificationSystem.Publish(new CurrencyUpdateEvent());

                    RewardController rC = Game.Data.m_reward.GetComponent<RewardController>();
                    // The reward prefab's controller is set up before Popup.Display shows it.
                    rC.m_type = _shopItem.m_rarity;
                    rC.m_auto = true;
                    Popup.Display(Game.Data.m_reward);

                    NotificationSystem.Publish(new BuyRewardEvent(_shopItem.m_rarity.ToString()));
                }
                else
                {
                    NotificationSystem.Publish(new NotEnoughCurrencyEvent());
                }
            }
        }
        else
        {
            // Every type other than Reward is bought through IAPSystem by its item id.
            IAPSystem.BuyProduct(_shopItem.m_itemId);
        }
    }

    public void BuyDaily()
    {
        // Without availability or synchronized network time, the press does nothing.
        if(_available && NetworkSystem.TimeSynchronized)
        {
            // Example: with a price of 500 and 300 currency, only NotEnoughCurrencyEvent is
            // published; otherwise the offer is claimed after the deduction.
            if(Game.User.m_currency >= _price)
            {
                Game.User.AddCurrency(-_price);
                NotificationSystem.Publish(new CurrencyUpdateEvent());
                DailyOfferSystem.Claim();
            }
            else
            {
                NotificationSystem.Publish(new NotEnoughCurrencyEvent());
            }
        }
    }
}
