using System;

/// <summary>
/// The tokens collected toward one power of one skin.
/// </summary>
[Serializable]
public class TokenData
{
    public int m_skinId;
    public int m_indexPower;
    public int m_count;

    public bool Unlocked
    {
        get { return m_count >= Max(m_skinId, m_indexPower); }
    }

    /// <summary>
    /// Tokens a power needs: 1 for power A, 3 for B, 5 for C.
    /// </summary>
    public static int Max(int p_skinId, int p_powerIndex)
    {
        return 1 + 2 * p_powerIndex;
    }
}
