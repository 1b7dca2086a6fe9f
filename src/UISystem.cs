using UnityEngine;

/// <summary>
/// The shared UI art and colours, from the "UISettings" asset.
/// </summary>
public static class UISystem
{
    private static UISettings _settings;

    public static UISettings Settings
    {
        get
        {
            if (_settings == null)
            {
                _settings = Resources.Load<UISettings>("UISettings");
            }

            return _settings;
        }
    }
}
