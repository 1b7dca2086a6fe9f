/*
 * Moves a background decoration horizontally at a random speed and scale between two x edges
 * measured from the player's position. It respawns at an edge, facing the other way, once it
 * leaves that range.
 */
using UnityEngine;

public class AutoLoopMove : MonoBehaviour
{
    public float m_offset;
    public float m_minX;
    public float m_maxX;
    public float m_minSpeed;
    public float m_maxSpeed;
    public float m_minScale;
    public float m_maxScale;

    float _speed;
    Transform _transform;
    Vector3 _pos;
    Vector3 _scale;
    float _direction;

    //---

    void Start()
    {
        _transform = transform;
        Init();
        _pos = _transform.position;
        // After Init places it at an edge, the first spawn is spread randomly across the whole
        // range, so objects don't all start at the edges.
        _pos.x = Random.Range(GameplayController.PlayerPosition.x + m_minX, GameplayController.PlayerPosition.x + m_maxX);
        _transform.position = _pos;
    }

    void Init()
    {
        //Initialize
        _direction = Random.Range(0, 2) != 0 ? 1 : -1;
        _pos = _transform.position;
        _pos.y = m_offset;
        // Moving right (+1) starts at the min edge; moving left starts at the max edge.
        _pos.x = _direction > 0 ? GameplayController.PlayerPosition.x + m_minX : GameplayController.PlayerPosition.x + m_maxX;
        _transform.position = _pos;
        _scale = Vector3.one * Random.Range(m_minScale, m_maxScale);
        // The sprite is mirrored on x when moving right.
        _scale.x *= _direction > 0 ? -1 : 1;
        _transform.localScale = _scale;
        _speed = Random.Range(m_minSpeed, m_maxSpeed);
    }

    void Update()
    {
        //Move
        _pos = _transform.position;
        _pos.x += _direction * _speed * Time.deltaTime;
        _transform.position = _pos;

        //Restart
        if (_direction < 0 && _pos.x < GameplayController.PlayerPosition.x + m_minX || _pos.x < GameplayController.PlayerPosition.x + m_minX - 5 || _direction > 0 && _pos.x > GameplayController.PlayerPosition.x + m_maxX)
        {
            Init();
        }
    }
}
