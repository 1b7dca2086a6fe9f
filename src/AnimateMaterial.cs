using UnityEngine;

/// <summary>
/// Scrolls a material's main texture offset by a speed per second.
/// </summary>
public class AnimateMaterial : MonoBehaviour
{
    public Material m_material;
    public Vector2 m_speed;

    /// <summary>
    /// Each instance keeps its own offset, so it scrolls at its own speed.
    /// </summary>
    Vector2 _offset;

    //---

    void Awake()
    {
        UpdateMaterial();
    }

    void OnEnable()
    {
        UpdateMaterial();
    }

    void UpdateMaterial()
    {
        _offset.x += Time.deltaTime * m_speed.x;
        _offset.y += Time.deltaTime * m_speed.y;
        m_material.SetTextureOffset("_MainTex", _offset);
    }

    void Update()
    {
        UpdateMaterial();
    }
}
