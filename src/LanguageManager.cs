using UnityEngine;

/// <summary>
/// Looks texts up in the "Language" asset.
/// </summary>
public static class LanguageManager
{
    private static LanguageData _data;

    /// <summary>
    /// A missing key gives the key itself, so an untranslated text still shows something.
    /// </summary>
    public static string GetStringForKey(string p_key)
    {
        if (_data == null)
        {
            _data = Resources.Load<LanguageData>("Language");
        }

        string result;
        return _data.m_strings.TryGetValue(p_key, out result) ? result : p_key;
    }
}
