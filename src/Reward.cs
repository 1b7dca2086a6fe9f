/*
 * Holds a reward as a skin flag and an integer value.
 */
using Bloop;
using UnityEngine;

public class Reward
{
    public bool m_skin;
    public int m_value;
}
