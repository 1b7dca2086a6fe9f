using System.Collections.Generic;
using MonsterLove.Collections;
using UnityEngine;

/// <summary>
/// Reuses released clones of each prefab instead of instantiating one for every spawn.
/// </summary>
public static class PoolManager
{
    private static Dictionary<GameObject, List<ObjectPoolContainer<GameObject>>> _pools = new Dictionary<GameObject, List<ObjectPoolContainer<GameObject>>>();
    private static Dictionary<GameObject, ObjectPoolContainer<GameObject>> _containers = new Dictionary<GameObject, ObjectPoolContainer<GameObject>>();

    public static GameObject SpawnObject(GameObject p_prefab, Vector3 p_position, Quaternion p_rotation)
    {
        List<ObjectPoolContainer<GameObject>> pool;
        if (!_pools.TryGetValue(p_prefab, out pool))
        {
            pool = new List<ObjectPoolContainer<GameObject>>();
            _pools.Add(p_prefab, pool);
        }

        // A clone destroyed with its scene is never handed out again.
        var container = pool.Find(c => !c.Used && c.Item != null);
        if (container == null)
        {
            container = new ObjectPoolContainer<GameObject>();
            container.Item = Object.Instantiate(p_prefab, p_position, p_rotation);
            pool.Add(container);
            _containers[container.Item] = container;
        }
        container.Consume();

        var item = container.Item;
        item.transform.position = p_position;
        item.transform.rotation = p_rotation;
        // Pooled objects reset themselves in OnEnable, so a reused clone is activated again.
        item.SetActive(true);
        return item;
    }

    public static void ReleaseObject(GameObject p_object)
    {
        p_object.SetActive(false);

        ObjectPoolContainer<GameObject> container;
        if (_containers.TryGetValue(p_object, out container))
        {
            container.Release();
        }
    }

    /// <summary>
    /// Called when a scene is swapped, which destroys every clone.
    /// </summary>
    public static void ClearAll()
    {
        _pools.Clear();
        _containers.Clear();
    }
}
