using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI picture of a skin, posed by an animator state named after the SkinState.
/// </summary>
public class SkinSettingDisplay : MonoBehaviour
{
    public Image m_image;
    public Animator m_animator;

    public void SetSetting(SkinSetting p_setting)
    {
        m_image.sprite = p_setting.m_icon;
    }

    public void SetState(SkinState p_state)
    {
        m_animator.CrossFade(p_state.ToString(), 0);
    }
}
