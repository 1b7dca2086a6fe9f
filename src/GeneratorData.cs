/*
 * Serializable obstacle definitions: each holds an id, icon, prefab, draw order, the environment
 * flags it may appear in, and per-environment prefab overrides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Obstacle
{
    public string m_id;

    public Texture2D m_icon;

    public GameObject m_prefab;

    public float m_zOrder;

    [EnumFlags] public LevelEnvironment m_environment;

    public List<OverrideObstacle> m_overrides;
}

[Serializable]
public class OverrideObstacle
{
    public LevelEnvironment m_environment;

    public GameObject m_prefab;
}
