using Bloop;
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public Transform m_target;

    public Vector2 m_coef;

    public Vector3 m_offset;

    Transform _transform;

    Vector3 _position;

    public bool m_fixY;

    public float m_fixPosY;

    // Start is called before the first frame update
    void Start()
    {
        _transform = transform;

        NotificationSystem.Subscribe(this);

        SetTarget(GameplayController.Player);
    }

    public void HandleEvent(FinishEvent p_event)
    {
        // Following stops when the player finishes; opponents finishing change nothing.
        if (p_event.m_blob.m_player)
        {
            SetTarget(null);
        }
    }

    public void SetTarget(Transform p_target)
    {
        m_target = p_target;
    }

    // Update is called once per frame
    void Update()
    {
        if (_transform != null && m_target != null)
        {
            _position = _transform.localPosition;
            // Position follows the target scaled per axis; a coefficient of 0 on an axis keeps
            // only the offset. Depth follows nothing, so it is the offset's alone.
            _position.x = m_target.position.x * m_coef.x;
            _position.y = m_target.position.y * m_coef.y;
            _position.z = 0f;
            _position = _position + m_offset;
            _transform.localPosition = _position;
        }

        // The vertical pin is applied after the follow step, in world space, so it wins over the
        // computed height.
        if (_transform != null && m_fixY)
        {
            _position = _transform.position;
            _position.y = m_fixPosY;
            _transform.position = _position;
        }
    }
}
