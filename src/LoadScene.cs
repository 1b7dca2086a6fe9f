/*
 * Loads the scene named m_sceneName through SceneSystem, either when Load is called or
 * automatically m_autoLoad seconds after Start.
 */
using Bloop;
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    public string m_sceneName;
    public float m_autoLoad;
    public bool m_disableMenu;

    public void Start()
    {
        if (m_autoLoad > 0)
        {
            Invoke("Load", m_autoLoad);
        }
    }

    public void Load()
    {
        SceneSystem.Load(m_sceneName);
    }
}
