/*
 * Shows one opponent's name and loads its flag sprite from Resources by zero-padded country id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OpponentDisplay : MonoBehaviour
{
    public Text m_name;

    public Image m_flag;

    OpponentSetting _setting;


    public void SetOpponentSetting(OpponentSetting p_setting)
    {
        _setting = p_setting;

        UpdateDisplay();
    }


    void UpdateDisplay()
    {
        m_name.text = _setting.m_name;

        // Country 3 loads "flag_03"; ids from 100 up keep all their digits.
        m_flag.sprite = Resources.Load<Sprite>(String.Format("flag_{0:00}", _setting.m_countryId));
    }
}
