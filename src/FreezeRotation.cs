/*
 * Overwrites the object's rotation every frame with a fixed Euler rotation computed once in Awake,
 * so parent rotation never shows.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour
{
    public Vector3 m_rotation;
    private Quaternion _rotation;
    private Transform _transform;

    private void Awake()
    {
        _transform = transform;
        _rotation = Quaternion.Euler(m_rotation);
    }

    private void Update()
    {
        _transform.rotation = _rotation;
    }
}
