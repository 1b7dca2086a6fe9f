using UnityEngine;

/// <summary>
/// Slime, poo, jelly or web: slows the racer it touches, unless that racer dropped or threw it, or
/// is invincible or shielded. The player's stain also shows on screen, through StainEvent.
/// </summary>
public class Stain : MonoBehaviour
{
    public Blob m_sender;
    public StainType m_type;
    public float m_slowdown = 2;
    public bool m_destroyOnCollision;
    public GameObject m_fx;

    bool _fx;

    void OnEnable()
    {
        _fx = false;
    }

    void OnCollisionEnter2D(Collision2D p_collision)
    {
        Collision(p_collision.gameObject);
    }

    void OnTriggerEnter2D(Collider2D p_collider)
    {
        Collision(p_collider.gameObject);
    }

    void Collision(GameObject p_gameObject)
    {
        var blob = p_gameObject.GetComponentInParent<Blob>();
        if (blob != null && blob != m_sender)
        {
            if (!blob.Invincibility && !blob.HasShield)
            {
                blob.GetComponent<Move>().SetSlowdown(m_slowdown);
                blob.m_display.SetStain(m_slowdown);

                if (blob.m_player)
                {
                    NotificationSystem.Publish(new StainEvent(m_type));
                }
            }

            SelfDestroy(false);
        }
    }

    public void SelfDestroy(bool p_force)
    {
        if ((m_fx != null) && !_fx)
        {
            _fx = true;
            PoolManager.SpawnObject(m_fx, transform.position, Quaternion.identity);
        }

        if (m_destroyOnCollision || p_force)
        {
            PoolManager.ReleaseObject(gameObject);
        }
    }
}
