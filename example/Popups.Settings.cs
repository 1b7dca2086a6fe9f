/*
 * Builds the Settings popup: two mute toggles and a restore-purchases button that calls
 * RestorePurchase.Reset.
 */
using UnityEngine;

public static partial class Popups
{
    // The settings popup: music and SFX mute, and restore purchases.
    static void Settings()
    {
        GameObject settings = Closable("Settings");
        MuteButton(settings, "MuteMusic", MuteType.Music);
        MuteButton(settings, "MuteSfx", MuteType.SFX);
        GameObject restore = Build.Child(settings, "RestorePurchase");
        Scenes.Button(restore, null, Build.Add<RestorePurchase>(restore), "Reset");
    }

    static void MuteButton(GameObject p_parent, string p_name, MuteType p_type)
    {
        GameObject go = Build.Child(p_parent, p_name);
        Mute mute = Build.Add<Mute>(go);
        mute.m_type = p_type;
        // The Mute component is filled before its button is wired, and the button calls SwitchMute
        // for that mute type.
        Scenes.Button(go, null, Build.Fill(mute), "SwitchMute");
    }
}
