/*
 * Serializable level pattern data: placed obstacles, left-edge height offsets and a difficulty;
 * IsValid checks the obstacles against an environment.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PatternElement
{
	public Obstacle m_obstacle;
	public Vector3 m_position;
	public Vector3 m_rotation;
	public Vector3 m_scale;
}

[System.Serializable]
public class PatternEdge
{
	public List<float> m_offsetsLeft;
}

[System.Serializable]
public class Pattern
{
	public string m_name;
	public PatternEdge m_edge;
	public List<PatternElement> m_elements = new List<PatternElement>();
	public PatternDifficulty m_difficulty;

	public bool IsValid(LevelEnvironment p_environment)
	{
		bool valid = true;
		for (int i = 0; i < m_elements.Count; i++)
		{
			// All bits of p_environment must be set in each obstacle's flags; one failing obstacle
			// rejects the whole pattern.
			if((m_elements[i].m_obstacle.m_environment & p_environment) != p_environment)
			{
				valid = false;
				break;
			}
		}

		return valid;
	}
}
