/*
 * Shrinks and shifts the m_root child as the cell's horizontal offset from a reference point
 * grows, recomputed every frame and on SetPosRef.
 */
using UnityEngine;

public class ScalableCell : MonoBehaviour
{
    public float m_cellWidth;
    public float m_maxScaleDown;
    public Transform m_root;
    public int m_index;

    private Vector3 _localPos, _scale, _posRef;
    private Transform _transform;

    private void Awake()
    {
        _transform = transform;
    }

    public void SetPosRef(Vector3 p_posRef)
    {
        _posRef = p_posRef;
        UpdateDisplay();
    }

    private void Update()
    {
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        var cellWidthMin = m_maxScaleDown * m_cellWidth;
        // The cast truncates before halving: a width of 301 and a scale-down of 0.6 give 301 -
        // 180.6 = 120.4, which truncates to 120, so the offset is 60.
        var cellWidthOffset = (int)(m_cellWidth - cellWidthMin) / 2;

        // Lerp clamps this ratio, so from one minimum width away onward the root stays at
        // m_maxScaleDown scale with the full offset, pushed outward on the cell's side.
        float dist = Mathf.Abs(_posRef.x + _transform.localPosition.x) / cellWidthMin;

        _scale = m_root.localScale;
        _scale = Vector3.one * Mathf.Lerp(1, m_maxScaleDown, dist);
        m_root.localScale = _scale;

        _localPos = m_root.localPosition;
        _localPos.x = Mathf.Lerp(0, _transform.localPosition.x + _posRef.x < 0 ? -cellWidthOffset : cellWidthOffset, dist);
        m_root.localPosition = _localPos;
    }
}
