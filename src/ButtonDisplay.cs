using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys a button out when its action is unavailable; the caller still decides what a press does.
/// </summary>
public class ButtonDisplay : MonoBehaviour
{
    public Image m_image;
    public Color m_colorDisabled = new Color(0.5f, 0.5f, 0.5f, 1f);

    public void SetEnable(bool p_enable)
    {
        m_image.color = p_enable ? Color.white : m_colorDisabled;
    }
}
