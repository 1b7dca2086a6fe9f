/*
 * Popup shown when online services are unavailable. It picks a platform-specific localized
 * message. On Continue it returns to the menu if it was opened from the game scene with forced
 * quit, and otherwise just closes.
 */
using UnityEngine;
using UnityEngine.UI;


public class OfflineMode : MonoBehaviour
{
    public Text m_title;

    public bool m_forceQuit = false;

    void Start()
    {
        if (m_title != null)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_title.text = LanguageManager.GetStringForKey("info.nogamecenter");
            }
            else
            {
                m_title.text = LanguageManager.GetStringForKey("info.notauthenticated");
            }
        }
    }

    public void Continue()
    {
        if (SceneSystem.LastScene == "SceneGame" && m_forceQuit)
        {
            SceneSystem.Load("SceneMenu");
        }
        else
        {
            Popup.ClosePopup(transform);
        }
    }
}
