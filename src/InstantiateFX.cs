/*
 * Spawns m_prefab from the pool once per enable, on the first Update after OnEnable.
 */
using UnityEngine;

public class InstantiateFx : MonoBehaviour
{
    public GameObject m_prefab;

    bool _init = false;

    void Update()
    {
        if(!_init)
        {
            _init = true;
            PoolManager.SpawnObject(m_prefab, transform.position, Quaternion.identity);
        }
    }

    void OnEnable()
    {
        _init = false;
    }
}
