using UnityEngine;

public static partial class Scenes
{
    // The menu's shop button opens the shop popup; each promote opens it at the page it promotes.
    static void ShopButtons(GameObject p_menu, MenuController p_controller)
    {
        Popup shop = Build.Add<Popup>(Build.Child(p_menu, "Shop"));
        shop.m_popup = Bloop.Game.Data.m_shop;
        Button(shop.gameObject, null, shop, "DisplayPopup");
        foreach (GameObject promote in p_controller.m_promote)
        {
            Button(promote, null, p_controller, "OpenPromote");
        }
    }
}
