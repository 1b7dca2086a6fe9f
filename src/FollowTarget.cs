/*
 * Moves this object toward a scaled, clamped and offset copy of a target's position, easing at
 * m_speed once the game has started. With m_camera set, it also drives the main camera. The
 * vertical position and the orthographic size are both lerped from one percentage: the larger of
 * the target's height within the clamp range and a boost ramp.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Vector3 m_offset;
    public float m_speed = 5;
    public Transform m_target;

    public bool m_clampX;
    public float m_minX;
    public float m_maxX;

    public bool m_clampY;
    public float m_minY;
    public float m_maxY;

    public float m_minSpeed;
    public float m_maxSpeed;

    public float m_posMinY;
    public float m_posMaxY;

    public float m_orthographicSizeMin;
    public float m_orthographicSizeMax;

    public Vector3 m_coef;

    public bool m_camera;

    private Camera _camera;
    private Transform _transform;

    private Vector3 _position;
    private Vector3 _targetPosition;
    private Vector3 _nextPosition;

    private float _targetOrthographicSize;

    private float _percentSpeed;
    private float _percentPos;
    private float _percent;

    private void Start()
    {
        _camera = Camera.main;
        _transform = transform;
    }

    public void SetTarget(Transform p_target)
    {
        m_target = p_target;
    }

    public void SetCoef(float p_x, float p_y, float p_z)
    {
        m_coef.x = p_x;
        m_coef.y = p_y;
        m_coef.z = p_z;
    }

    private void Update()
    {
        if (m_target != null)
        {
            // A zero coefficient leaves that axis at its last value, 0 at first, so the axis does
            // not follow the target; a coefficient of 0.5 makes the object follow half of the
            // target's coordinate.
            if (m_coef.x != 0)
            {
                _targetPosition.x = m_target.position.x * m_coef.x;
            }

            if (m_coef.y != 0)
            {
                _targetPosition.y = m_target.position.y * m_coef.y;
            }

            if(m_coef.z != 0)
            {
                _targetPosition.z = m_target.position.z * m_coef.z;
            }

            if (m_clampX)
            {
                _targetPosition.x = Mathf.Clamp(_targetPosition.x, m_minX, m_maxX);
            }

            if (m_clampY)
            {
                _targetPosition.y = Mathf.Clamp(_targetPosition.y, m_minY, m_maxY);
            }

            _nextPosition = _targetPosition + m_offset;

            if (m_camera)
            {
                // Camera
                if(GameplayController.PlayerIsBoosted)
                {
                    // The boost percentage rises by 4 per second and falls by 2 per second, so it
                    // takes 0.25 s to reach 1 and 0.5 s to drop back to 0.
                    _percentSpeed = Mathf.Clamp01(_percentSpeed + Time.deltaTime * 4f);
                }
                else if (_percentSpeed > 0)
                {
                    _percentSpeed = Mathf.Clamp01(_percentSpeed - Time.deltaTime * 2f);
                }

                // This uses m_minY and m_maxY even when m_clampY is off. Example: with a range of
                // 0 to 10 and a next y of 5, the percent is 0.5, and a position range of 2 to 6
                // gives y 4.
                _percentPos = Mathf.Clamp01((_nextPosition.y - m_minY) / (m_maxY - m_minY));
                _percent = Mathf.Max(_percentPos, _percentSpeed);
                _nextPosition.y = Mathf.Lerp(m_posMinY, m_posMaxY, _percent);

                // During the race the size snaps to its target; before the race it eases toward
                // the target by deltaTime per frame.
                if (GameController.IsStarted)
                {
                    _targetOrthographicSize = Mathf.Lerp(m_orthographicSizeMin, m_orthographicSizeMax, _percent);
                    _camera.orthographicSize = _targetOrthographicSize;
                }
                else
                {
                    _targetOrthographicSize = Mathf.Lerp(m_orthographicSizeMin, m_orthographicSizeMax, _percent);
                    _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, _targetOrthographicSize, Time.deltaTime);
                }
            }

            if (GameController.IsStarted)
            {
                // The easing depends on frame rate: each frame covers deltaTime times m_speed of
                // the remaining distance, about 8% at 60 fps with the default of 5.
                _transform.position = Vector3.Lerp(_transform.position, _nextPosition, Time.deltaTime * m_speed);
            }
        }
    }
}
