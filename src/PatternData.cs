/*
 * Asset holding the list of patterns the level generator draws from.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class PatternData : ScriptableObject
{
	public List<Pattern> m_patterns;
}
