using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The gift button of the menu's bottom bar (MenuController hides it on start): the countdown
    // shows while the gift waits, the ready mark once it is due.
    static void Gift(GameObject p_bottom)
    {
        GameObject gift = Build.Child(p_bottom, "Gift");
        NextGiftTimer timer = Build.Add<NextGiftTimer>(gift);
        timer.m_image = Build.Add<Image>(gift);
        timer.m_animator = Build.Add<Animator>(gift);
        timer.m_enabledIfDisplay = new List<GameObject> { Build.Child(gift, "Ready") };
        timer.m_disabledIfDisplay = new List<GameObject> { Build.Child(gift, "Countdown") };
        timer.m_text = Build.Add<Text>(timer.m_disabledIfDisplay[0]);
        Build.Fill(timer);
        Button(gift, null, timer, "OpenGift");
    }

    // The settings button opens its popup, and hides while any popup is open. The data privacy
    // button beside it hides once a popup opens.
    static void Settings(GameObject p_menu)
    {
        Build.Child(p_menu, "Button_DataPrivacy");
        GameObject settings = Build.Child(p_menu, "Settings");
        Popup popup = Build.Add<Popup>(settings);
        popup.m_popup = Resources.Load<GameObject>("Settings");
        Build.Add<DisableOnPopup>(settings);
        Button(settings, null, popup, "DisplayPopup");
    }
}
