/*
 * Measures distances to obstacles in three directions ahead of the object using 2D raycasts on
 * m_layerMask. Initialize must run first to allocate the per-direction data. UpdateRays then
 * recomputes the ray vectors and casts them, and GetDistance reads the stored result, where 0
 * means nothing was hit.
 */
using UnityEngine;

public class Raycast : MonoBehaviour
{
    public LayerMask m_layerMask;

    private Data[] _raycastData;
    private Transform _transform;

    void Awake()
    {
        _transform = transform;
    }

    public void Initialize(float p_lineOfSight)
    {
        var rayCount = (int)Direction.Count;
        _raycastData = new Data[rayCount];

        for(int i = 0; i < rayCount; ++i)
        {
            _raycastData[i].m_distance = 0;
        }

        CalculateDirections(p_lineOfSight);
    }

    public void UpdateRays(float p_lineOfSight)
    {
        CalculateDirections(p_lineOfSight);
        CastRays(p_lineOfSight);
    }

    private void CalculateDirections(float p_lineOfSight)
    {
        float dir = 0;

        // Each vector has length p_lineOfSight, and the diagonal rays sit 36 degrees (PI/5) below
        // and above straight right; a sight of 5 gives DownRight at about (4.05, -2.94).
        _raycastData[(int)Direction.Right].m_coordinates = new Vector3(Mathf.Cos(dir), Mathf.Sin(dir), 0) * p_lineOfSight;

        dir = -Mathf.PI / 5;

        _raycastData[(int)Direction.DownRight].m_coordinates = new Vector3(Mathf.Cos(dir), Mathf.Sin(dir), 0) * p_lineOfSight;

        dir = Mathf.PI / 5;

        _raycastData[(int)Direction.UpRight].m_coordinates = new Vector3(Mathf.Cos(dir), Mathf.Sin(dir), 0) * p_lineOfSight;
    }

    private void CastRays(float p_lineOfSight)
    {
        CastRay(Direction.Right, Color.red, p_lineOfSight);
        CastRay(Direction.DownRight, Color.yellow, p_lineOfSight);
        CastRay(Direction.UpRight, Color.yellow, p_lineOfSight);
    }

    private void CastRay(Direction direction, Color debugColour, float p_lineOfSight)
    {
        int d = (int)direction;

        var hit = Physics2D.Raycast(_transform.position, _raycastData[d].m_coordinates, p_lineOfSight, m_layerMask);

        // The debug line is drawn only on a hit.
        if (hit.distance != 0)
        {
            Debug.DrawLine(_transform.position, _transform.position + _raycastData[d].m_coordinates, debugColour);
        }

        _raycastData[d].m_distance = hit.distance;
    }

    public float GetDistance(Direction direction)
    {
        return _raycastData[(int)direction].m_distance;
    }

    public enum Direction
    {
        Right,
        DownRight,
        UpRight,
        /// <summary>
        /// Count is the array length, not a direction.
        /// </summary>
        Count
    }

    public struct Data
    {
        public Vector3 m_coordinates;       
        public float m_distance;
    }
}
