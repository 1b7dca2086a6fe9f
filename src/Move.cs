/*
 * Drives a rolling body, for the player or an AI, across every Rigidbody2D registered through
 * AddRigidbody. FixedUpdate spins the first body, pushes all bodies along x and caps their
 * horizontal speed, scaling both by the boost, slowdown and ground factors. For AI bodies it adds
 * difficulty scaling and catch-up relative to the player. An overlap-circle ground check feeds
 * both the force scaling and Jump. Timed effects (boost, slowdown, jump, bounce) are cooldowns
 * counted down each frame or fixed step.
 */
using System.Collections.Generic;
using Bloop;
using UnityEngine;

public class Move : MonoBehaviour
{
    public bool m_player;

    public AudioSource m_audioSource;

    public float m_speed;

    public float m_torque = 10;

    public float m_speedMax = 10;

    public Vector2 m_jump;

    public LayerMask m_groundCheckLayer;

    Blob _blob;

    Transform _transform;

    List<Rigidbody2D> _allRigidbody;

    Vector2 _force;

    Vector2 _tempVelocity;

    float _coefAI;

    float _coefSpeed;

    float _coefSlowdown;

    float _speedCooldown;

    float _slowdownCooldown;

    float _boostCooldown;

    float _jumpCooldown;
    float _bounceCooldown;

    float _speed;

    bool _enablePhysics;

    bool _grounded;

    Vector2 _groundCheckCenter;

    Collider2D[] _groundCheckColliders;

    public bool IsBoosted
    {
        get { return _boostCooldown > 0; }
    }

    public bool IsGrounded
    {
        get { return _grounded; }
    }

    void Awake()
    {
        // Reused buffer for the non-alloc overlap; hits beyond eight are dropped.
        _groundCheckColliders = new Collider2D[8];

        _blob = GetComponent<Blob>();

        _transform = transform;

        _allRigidbody = new List<Rigidbody2D>();

        _enablePhysics = true;

        // Lerp clamps difficulty to 0..1, so the AI factor ranges from 0.9 at difficulty 0 to 1.2
        // at difficulty 1.
        _coefAI = 1.0f + Mathf.Lerp(-0.1f, 0.2f, Game.Difficulty);

        // During the first three races the AI factor is fixed at 0.8, whatever the difficulty.
        if (Game.User.m_raceCount < 3)
        {
            _coefAI = 0.8f;
        }

        _coefSpeed = 1.0f;

        _coefSlowdown = 1.0f;
    }

    /// <summary>
    /// Works at most once per 0.15 s. Vertical velocity is cleared first so the impulse is not
    /// added to a fall; a direction of (0,1) gives an impulse of (0,3).
    /// </summary>
    public void Bounce(Vector3 p_dir)
    {
        if (_bounceCooldown <= 0)
        {
            AudioSystem.PlaySFX("Bounce", m_audioSource);
            ResetVelocityY();
            _bounceCooldown = 0.15f;
            Vector2 force = Vector2.one;
            force.x = p_dir.x * 3;
            force.y = p_dir.y * 3;
            AddForce(force, ForceMode2D.Impulse);
        }
    }

    void ResetVelocityY()
    {
        for (int i = 0; i < _allRigidbody.Count; i++)
        {
            _tempVelocity = _allRigidbody[i].velocity;
            _tempVelocity.y = 0;
            _allRigidbody[i].velocity = _tempVelocity;
        }
    }

    /// <summary>
    /// Drops the speed factor to 0.4 for p_timer seconds; FixedUpdate restores 1 once the timer
    /// goes below zero.
    /// </summary>
    public void SetSlowdown(float p_timer)
    {
        _coefSlowdown = .4f;
        _slowdownCooldown = p_timer;
    }

    /// <summary>
    /// Doubles both the pushing force and the speed cap for p_timer seconds.
    /// </summary>
    public void SetBoost(float p_timer)
    {
        _coefSpeed = 2.0f;
        _speedCooldown = p_timer;
    }

    /// <summary>
    /// Limited to once per 0.1 s. It needs ground contact, a forced jump, or an open bounce window.
    /// A forced jump clears vertical speed and uses twice the jump impulse.
    /// </summary>
    public void Jump(bool p_force = false)
    {
        if (_jumpCooldown <= 0)
        {
            if (_grounded || p_force || _bounceCooldown > 0)
            {
                _jumpCooldown = 0.1f;

                if (p_force)
                {
                    AudioSystem.PlaySFX("ExtraJump", m_audioSource);
                }
                else
                {
                    AudioSystem.PlaySFX("Jump", m_audioSource);
                }

                if (p_force)
                {
                    ResetVelocityY();
                }

                AddForce(!p_force ? m_jump : m_jump * 2, ForceMode2D.Impulse);

                if (_blob != null)
                {
                    _blob.Impact();
                }

                // Probes 0.5 below the body so the buffer holds what was under it at take-off; any
                // Bounce among those colliders is triggered. This call also overwrites _grounded.
                CheckGrounded(.5f);
                
                for (var i = 0; i < _groundCheckColliders.Length; ++i)
                {
                    var collider = _groundCheckColliders[i];
                    if (collider != null)
                    {
                        var bounce = collider.GetComponent<Bounce>();

                        if (bounce != null)
                        {
                            bounce.Trigger(this);
                        }
                    }
                }
            }
        }
    }

    public void AddForce(Vector2 p_force, ForceMode2D p_forceMode)
    {
        for (var i = 0; i < _allRigidbody.Count; ++i)
        {
            _allRigidbody[i].AddForce(p_force, p_forceMode);
        }
    }

    /// <summary>
    /// Zeroes every body's velocity. Gravity scale becomes 0 when disabled and 2 when enabled;
    /// while disabled, FixedUpdate applies no drive forces but still checks the ground.
    /// </summary>
    public void EnablePhysics(bool p_enable)
    {
        _enablePhysics = p_enable;

        for (var i = 0; i < _allRigidbody.Count; ++i)
        {
            _allRigidbody[i].velocity = Vector2.zero;
            _allRigidbody[i].gravityScale = !p_enable ? 0 : 2.0f;
        }
    }

    public void AddRigidbody(Rigidbody2D p_rigidbody)
    {
        _allRigidbody.Add(p_rigidbody);
    }

    void Update()
    {
        if (_bounceCooldown > 0)
        {
            _bounceCooldown -= Time.deltaTime;
        }
    }

    void FixedUpdate()
    {
        if (GameController.IsStarted)
        {
            if (_speedCooldown > 0)
            {
                _speedCooldown -= Time.deltaTime;

                if (_speedCooldown <= 0)
                {
                    _coefSpeed = 1.0f;
                }
            }

            if (_slowdownCooldown >= 0.0f)
            {
                _slowdownCooldown -= Time.deltaTime;

                if (_slowdownCooldown < 0)
                {
                    _coefSlowdown = 1.0f;
                }
            }

            if (_enablePhysics)
            {
                // The jump cooldown only runs while the game is started and physics is enabled.
                _jumpCooldown -= Time.deltaTime;

                var coefGrounded = 1.0f;

                // Airborne bodies get half force and torque. Example: airborne, boosted and slowed
                // gives 0.5 * 2 * 0.4 = 0.4.
                if (!_grounded)
                {
                    coefGrounded = 0.5f;
                }

                coefGrounded *= _coefSpeed;
                coefGrounded *= _coefSlowdown;

                var speedRef = m_speedMax * _coefSpeed;

                // Assumes at least one registered body. Negative torque spins it clockwise,
                // matching the positive x push.
                _allRigidbody[0].AddTorque(-m_torque * coefGrounded);

                _force.x = m_speed * coefGrounded;

                _force.y = 0;

                // AI catch-up: if the player is more than 18 units ahead, force and cap double. If
                // the AI leads by more than 20, both drop to 0.75. With an AI factor of 1.2 and
                // the player 20 ahead, force is scaled by 2.4.
                if (!m_player)
                {
                    _force *= _coefAI;
                    speedRef *= _coefAI;

                    var playerPosition = GameplayController.PlayerPosition;

                    if (playerPosition.x - _transform.position.x > 18)
                    {
                        _force *= 2;
                        speedRef *= 2;
                    }
                    else
                    {
                        var posCurrent = _transform.position;

                        if (posCurrent.x - GameplayController.PlayerPosition.x > 20)
                        {
                            _force *= 0.75f;
                            speedRef *= 0.75f;
                        }
                    }
                }

                AddForce(_force, ForceMode2D.Force);

                // During the 0.5 s after Boost, the cap becomes three times the maximum speed,
                // replacing all other scaling.
                if (_boostCooldown > 0)
                {
                    _boostCooldown -= Time.fixedDeltaTime;
                    speedRef = m_speedMax * 3;
                }

                for (var i = 0; i < _allRigidbody.Count; ++i)
                {
                    var rb = _allRigidbody[i];

                    var velocity = rb.velocity;
                    velocity.x = Mathf.Clamp(velocity.x, -speedRef, speedRef);
                    rb.velocity = velocity;
                }

                // Only the first body's spin is limited, to ±10.
                _allRigidbody[0].angularVelocity = Mathf.Clamp(_allRigidbody[0].angularVelocity, -10.0f, 10.0f);
            }

            CheckGrounded(.18f);
        }
    }

    void CheckGrounded(float p_offsetY)
    {
        _groundCheckCenter.x = _transform.position.x;
        _groundCheckCenter.y = _transform.position.y - p_offsetY;

        for (var i = 0; i < _groundCheckColliders.Length; ++i)
        {
            _groundCheckColliders[i] = null;
        }

        // Grounded only when the 0.6-radius circle finds two or more colliders on the ground
        // layers.
        _grounded = Physics2D.OverlapCircleNonAlloc(_groundCheckCenter, 0.6f, _groundCheckColliders,
                        m_groundCheckLayer.value) > 1;
    }

    /// <summary>
    /// Opens a 0.5 s raised speed cap and pushes all bodies with 250 times the direction as a force
    /// for this step.
    /// </summary>
    public void Boost(Vector3 p_direction)
    {
        AudioSystem.PlaySFX("Speedboost", m_audioSource);
        _boostCooldown = 0.5f;
        AddForce(new Vector2(p_direction.x * 250, p_direction.y * 250), ForceMode2D.Force);
    }

    /// <summary>
    /// Moves every body to the same point; velocities are kept.
    /// </summary>
    public void TeleportTo(Vector3 p_pos)
    {
        for (var i = 0; i < _allRigidbody.Count; i++)
        {
            _allRigidbody[i].position = p_pos;
        }
    }
}
