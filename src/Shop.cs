/*
 * Builds the shop's horizontally scrolling row of item cards and keeps it in sync. On Start
 * outside the game scene it announces the daily offer at most once per
 * DailyOfferSystem.TimestampQuarter value, opens the shop and subscribes to notifications. The
 * first Update after Start, or after a claim, VIP or daily-offer event clears _init, rebuilds
 * every card from Game.Data.m_shopItems and scrolls to the saved page. Later frames copy the
 * scroll snap's current page into _index, playing a step sound on each change, and pass the root's
 * position to every card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bloop;

public class Shop : MonoBehaviour
{
    List<ScalableCell> _cells;

    public Transform m_root;
    public int m_startIndex;
    public bool m_displayBundle;
    public HorizontalScrollSnap m_horizontalScrollSnap;

    int _index;
    bool _init;

    void Start()
    {
        if (SceneSystem.LastScene != "SceneGame")
        {
            // The quarter value is stored before publishing, so reopening the shop within the same
            // quarter does not announce the offer again.
            if (Game.m_lastDailyCheck != DailyOfferSystem.TimestampQuarter)
            {
                Game.m_lastDailyCheck = DailyOfferSystem.TimestampQuarter;
                SkinSetting skin = null;
                TokenData token = null;
                RewardSystem.RandomDaily(out skin, out token);
                String type = String.Empty;
                // Rarity stays Common when a token's skin id matches no skin.
                Rarity rarity = Rarity.Common;
                if (skin != null)
                {
                    rarity = skin.m_rarity;
                    type = "skin";
                }
                else if (token != null)
                {
                    // A token holds only a skin id, so its rarity is taken from the matching skin.
                    SkinSetting tokenSkin = Game.Data.m_skins.Find(s => s.m_id == token.m_skinId);
                    if (tokenSkin != null) rarity = tokenSkin.m_rarity;
                    type = "token";
                }
                // The offer is announced only if one exists and it has not been bought yet.
                if (!DailyOfferSystem.Bought && (skin != null || token != null)) NotificationSystem.Publish(new DisplayDailyOfferEvent(type, rarity));
            }
            // Published on every Start outside the game scene, whether or not the daily check ran.
            NotificationSystem.Publish(new OpenShopEvent());
        }

        _cells = new List<ScalableCell>();

        // Remembered here and applied by the first Update, which scrolls to this page.
        _index = m_startIndex;

        NotificationSystem.Subscribe(this);

        if (m_displayBundle) {
            Popup.Display(Game.Data.m_bundle);
        }
    }

    public void HandleEvent(ClaimRewardEvent p_event)
    {
        // Clearing _init makes the next Update rebuild every card, so availability and prices
        // reflect the change.
        ClearCells();
        _init = false;
    }

    public void HandleEvent(VIPUpdateEvent p_event)
    {
        ClearCells();
        _init = false;
    }

    public void HandleEvent(NotEnoughCurrencyEvent p_event)
    {
        m_horizontalScrollSnap.GoToScreen(6);
    }

    public void HandleEvent(DailyOfferUpdateEvent p_event)
    {
        ClearCells();
        _init = false;
    }

    void ClearCells()
    {
        _cells.Clear();
        // Iterates from the last child down because detaching a child shifts the indexes of those
        // after it; detaching before Destroy removes it from the root at once, since Destroy only
        // takes effect at the end of the frame.
        for(Int32 i = m_root.childCount - 1; i >= 0; i--)
        {
           Transform t = m_root.GetChild(i);
           t.SetParent(null);
           Destroy(t.gameObject);
        }
    }

    void OnEnable()
    {
        // Before the first build there is no page to resync.
        if (_init) UpdateCurrent(m_horizontalScrollSnap.CurrentPage);
    }

    void UpdateDisplay()
    {
        if (m_root != null)
        {
            ClearCells();

            SkinSetting skin = null;
            TokenData token = null;
            // Asked again here so the Daily card is left out when no offer exists.
            RewardSystem.RandomDaily(out skin, out token);

            Int32 count = 0;

            for (Int32 i = 0; i < Game.Data.m_shopItems.Count; i++)
            {
                ShopItem shopItem = Game.Data.m_shopItems[i];

                // Coming from the game scene, only game-currency items are listed.
                if (SceneSystem.LastScene == "SceneGame" && shopItem.m_type != ShopItemType.GameCurrency) continue;

                if (shopItem.m_type == ShopItemType.Daily || shopItem.m_type == ShopItemType.Bundle)
                {
                    // Daily is skipped when there is no skin or token offer, Bundle when the user
                    // is already VIP.
                    if ((shopItem.m_type == ShopItemType.Daily && (skin == null && token == null)) || (shopItem.m_type == ShopItemType.Bundle && Game.User.m_vip)) continue;
                }

                GameObject cellObject = GameObject.Instantiate(shopItem.m_prefab);
                cellObject.transform.localPosition = Vector3.zero;
                m_horizontalScrollSnap.AddChild(cellObject);

                ShopItemDisplay shopItemDisplay = cellObject.GetComponent<ShopItemDisplay>();
                if (shopItemDisplay != null) shopItemDisplay.SetShopItem(shopItem);

                ScalableCell c = cellObject.GetComponent<ScalableCell>();
                // m_index counts shown cards, not items: if item 0 is skipped, item 1 gets index
                // 0.
                c.m_index = count;
                _cells.Add(c);
                                  
                count++;
            }

            // Positions are read only after RefreshPos, once every card has been added.
            m_horizontalScrollSnap.RefreshPos();
            for(Int32 i = 0; i < _cells.Count; i++)
            {
                _cells[i].SetPosRef(m_horizontalScrollSnap.GetPositionFromIndex(_cells[i].m_index));
            }
        }
    }

    void Update()
    {
        if (m_root != null)
        {
            if (!_init)
            {
                // Set before building, so a rebuild runs only once until an event clears it again.
                _init = true;
                UpdateDisplay();
                m_horizontalScrollSnap.GoToScreen(_index, false);
                UpdateCurrent(_index);
            }
            else if (_index != m_horizontalScrollSnap.CurrentPage)
            {
                UpdateCurrent(m_horizontalScrollSnap.CurrentPage);
            }

            for(Int32 i = 0; i < _cells.Count; i++)
            {
                ScalableCell c = _cells[i];
                // Every frame, each card receives the root's local position.
                c.SetPosRef(m_root.localPosition);
            }
        }
    }

    void UpdateCurrent(Int32 p_newIndex)
    {
        if(m_root != null)
        {
            // Also runs on the first build, so opening the shop plays one step sound.
            AudioSystem.PlaySFX("UIScrollStep");
            
            _index = p_newIndex;
        }
    }

    public void BuyProduct(String p_productId)
    {
        IAPSystem.BuyProduct(p_productId);
    }
}
