using UnityEngine;

/// <summary>
/// The collection popup's set-up: each cell shows the skin of its index in the data's order.
/// </summary>
public class CollectionSetup : MonoBehaviour
{
    void Awake()
    {
        foreach (CollectionCell cell in GetComponentsInChildren<CollectionCell>())
        {
            cell.SetSetting(Bloop.Game.Data.m_skins[cell.m_index]);
        }
    }
}
