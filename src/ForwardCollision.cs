/*
 * Relays each 2D collision this object enters to the handler given through SetForward, and does
 * nothing until one is set.
 */
using UnityEngine;

public class ForwardCollision : MonoBehaviour
{
    private IForwardCollision2D _handler;

    public void SetForward(IForwardCollision2D p_handler)
    {
        _handler = p_handler;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(_handler != null)
        {
            _handler.HandleCollision2D(collision);
        }
    }
}
