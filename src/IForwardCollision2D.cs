using UnityEngine;

/// <summary>
/// Receives the collisions that ForwardCollision passes on from a child collider.
/// </summary>
public interface IForwardCollision2D
{
    void HandleCollision2D(Collision2D p_collision);
}
