/*
 * Shows one row of the race ranking as an animated card. SetRank stores the result once, fills the
 * card and schedules its entrance animation with a delay that grows with the row index. OnEnable
 * replays that animation when the card is enabled again.
 */
using UnityEngine.UI;
using UnityEngine;

public class RankingResultDisplay : MonoBehaviour
{
    private RankingResult _rank;
    private int _index;

    public HorizontalLayoutGroup m_horizontal;
    public RectTransform m_root;
    public Image m_background;
    public Image m_image;
    public Text m_name;
    public Text m_rank;
    public Animation m_animation;
    public SkinSettingDisplay m_skinSettingDisplay;
    public RectTransform m_rectTransform;

    public void OnEnable()
    {
        // Replays only after SetRank has run and while the root is away from its zero anchored
        // position; the delay is 0.2 s per index, so index 3 waits 0.6 s.
        if(_rank != null && m_root.anchoredPosition != Vector2.zero)
        {
            Invoke("Animate", _index * 0.2f);
        }
    }

    public void SetRank(RankingResult p_rank, int p_index)
    {
        // Later calls are ignored, so the first result assigned stays for the card's lifetime.
        if(_rank == null)
        {
            _index = p_index;
            _rank = p_rank;
            UpdateDisplay();
            Invoke("Animate", _index * 0.2f);
        }
    }

    private void Animate()
    {
        m_animation.Play();
        AudioSystem.PlaySFX("PanelAppear");
    }

    private void UpdateDisplay()
    {
        m_rank.text = _rank.m_rank + GameplayController.Ordinal(_rank.m_rank);
        // A non-null opponent marks another racer: the card is smaller at 0.75 scale, uses the off
        // frame, and shows a flag sprite named from the two-digit country id, so 7 gives
        // "flag_07". Otherwise the card shows the player's selected skin at full size.
        if (_rank.m_opponent != null)
        {
            m_skinSettingDisplay.SetSetting(_rank.m_skin);
            m_rectTransform.sizeDelta = new Vector2(192, 255);
            m_root.localScale = Vector3.one * 0.75f;
            m_background.sprite = UISystem.Settings.m_frameOff;
            m_name.text = "";
            m_image.gameObject.SetActive(true);
            m_image.sprite = Bloop.Game.Data.m_skinAtlas.GetSprite(string.Format("flag_{0:00}", _rank.m_opponent.m_countryId));
        }
        else
        {
            m_skinSettingDisplay.SetSetting(Bloop.Game.User.SkinSelected);
            m_rectTransform.sizeDelta = new Vector2(256, 340);
            m_root.localScale = Vector3.one;
            m_background.sprite = UISystem.Settings.m_frameOn;
            m_name.text = string.Empty;
            m_image.gameObject.SetActive(false);
        }

        // Rank 1 shows Victory, rank 4 shows Defeat, and any other rank shows Idle.
        if(_rank.m_rank == 1)
        {
            m_skinSettingDisplay.SetState(SkinState.Victory);
        }
        else if(_rank.m_rank == 4)
        {
            m_skinSettingDisplay.SetState(SkinState.Defeat);
        }
        else{
            m_skinSettingDisplay.SetState(SkinState.Idle);
        }
    }
}
