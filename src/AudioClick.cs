/*
 * Plays the UIOk sound on pointer down, or UIBack when m_negative is set.
 */
using UnityEngine;

public class AudioClick : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler
{
    public bool m_negative;

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData ped)
    {
        AudioSystem.PlaySFX(!m_negative ? "UIOk" : "UIBack");
    }
}
