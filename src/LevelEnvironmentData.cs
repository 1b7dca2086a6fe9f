/*
 * Serializable set of assets for one level environment: sprite atlas, background sprite and
 * objects, camera object, background and foreground particles, decorator prefabs, and border and
 * plan materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

[Serializable]
public class LevelEnvironmentData
{
    public LevelEnvironment m_environment;

    public SpriteAtlas m_atlas;

    public Sprite m_background;

    public GameObject m_backgroundObject;

    public GameObject m_additionalObject;

    public GameObject m_cameraObject;

    public GameObject m_backgroundParticle;

    public GameObject m_foregroundParticle;

    public List<GameObject> m_decorators;

    public Material m_materialBorder;

    public Material m_materialPlan;
}
