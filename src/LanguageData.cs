/*
 * An asset whose m_strings table LanguageManager looks texts up in.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageData : ScriptableObject
{
    public Dictionary<string, string> m_strings;
}
