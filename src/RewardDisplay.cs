/*
 * Shows a reward amount as "x" followed by the number, and ignores CloseReward until 1.5 s have
 * passed since Awake.
 */
using Bloop;
using UnityEngine;
using UnityEngine.UI;

public class RewardDisplay : MonoBehaviour
{
    public SkinSetting m_skin;
    public Text m_reward;
    public bool m_forceClose;
    public bool m_freeReward;
    public GameObject m_vipPromote;

    private float _cooldown;

    private void Awake()
    {
        _cooldown = 1.5f;
        if (m_vipPromote != null)
        {
            // The promotion appears only for a free reward to a non-VIP user, judged from
            // m_freeReward at Awake time.
            m_vipPromote.SetActive(m_freeReward && !Game.User.m_vip);
        }
    }
    public void SetReward(int p_reward)
    {
        m_reward.text = "x" + p_reward;
    }
    private void Update()
    {
        _cooldown -= Time.deltaTime;
    }

    public void CloseReward()
    {
        if(_cooldown <= 0)
        {
            if(m_freeReward)
            {
                LocalNotificationSystem.RegisterPush();
            }

            // A Legendary skin reward also triggers a native review request.
            if(m_skin != null && m_skin.m_rarity == Rarity.Legendary)
            {
                NativeReviewRequest.RequestReview();
            }

            // A forced close, or any scene other than the game, only closes the popup; otherwise
            // the menu scene loads.
            if (!m_forceClose && SceneSystem.LastScene == "SceneGame")
            {
                SceneSystem.Load("SceneMenu");
            }
            else
            {
                Popup.ClosePopup(transform, true);
            }
        }
    }
}
