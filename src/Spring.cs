/*
 * Simulates a damped spring one step per simulate call: position moves by the old velocity, then
 * velocity takes the new acceleration. Nothing sets _neutralPosition, so it stays 0. E.g. position
 * 0.5 and velocity 0.2 give acceleration -0.0215, position 0.7 and velocity 0.1785.
 */
using UnityEngine;

public class Spring {

    public float m_springConstant = 0.015f;
    public float m_damping = 0.07f;
    public float m_velocity;
    public float m_acceleration;

    private float _springPosition;
    private float _neutralPosition;

    public float simulate()
    {
        float springForce = m_springConstant * (_springPosition - _neutralPosition) + m_velocity * m_damping;
        m_acceleration = -springForce;
        _springPosition += m_velocity;
        m_velocity += m_acceleration;
        return _springPosition;
    }

    public void applyForceStartingAtPosition(float force, float position)
    {
        // Resets acceleration so a caller checking it for rest does not see a value left from a
        // previous run.
        m_acceleration = 0;
        _springPosition = position;
        m_velocity = force;
    }

    public void applyAdditiveForce(float force)
    {
        m_velocity += force;
    }
}
