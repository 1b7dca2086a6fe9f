/*
 * Hurts Blobs on collision or trigger entry, chosen by m_collideType, and removes any Stain it
 * touches. A hit spawns one fx object, which inherits m_sender, and may return this object to the
 * pool. OnEnable resets all state so pooled copies start fresh. Update ends the attack animation
 * after a cooldown and forces release once the lifetime m_timer has passed.
 */
using UnityEngine;

public class Kill : MonoBehaviour
{
    public Collide2DType m_collideType;

    public bool m_onlyBlob;
    public bool m_destroyOnCollision;
    public GameObject m_fx;
    public Blob m_sender;

    bool _fx;

    public float m_timer;
    float _timer;

    public Animator m_animator;

    float _cooldown;

    bool _destroyed;

    public string m_soundHit;

	void OnEnable()
	{
        _fx = false;
        _destroyed = false;
        _timer = 0;
        _cooldown = 0;
	}

    void OnCollisionEnter2D(Collision2D p_collision)
    {
        if (m_collideType == Collide2DType.Collision2D)
        {
	        Collision(p_collision.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D p_collider)
    {
        if (m_collideType == Collide2DType.Trigger2D)
        {
            Collision(p_collider.gameObject);
        }
    }

    void Collision(GameObject p_gameObject)
    {
        var blob = p_gameObject.GetComponentInParent<Blob>();
        // The hit counts when the blob is not the sender (or there is no sender), and either a
        // blob was hit or m_onlyBlob is off; e.g. with m_onlyBlob set, hitting a wall does nothing
        // here.
        if (((m_sender != blob) || (m_sender == null)) && ((blob != null) || !m_onlyBlob))
        {
            if (blob != null)
            {
                if (m_animator != null)
                {
                    m_animator.SetBool("Attack", true);
                }

                _cooldown = 0.5f;

                // Invincible or shielded blobs still play the attack animation and still trigger
                // SelfDestroy, but take no damage.
                if(!blob.Invincibility && !blob.HasShield)
                {
                    var damage = 2f;
                    if (!string.IsNullOrEmpty(m_soundHit) && m_sender != null)
                    {
                        AudioSystem.PlaySFX(m_soundHit, m_sender.m_audioSource, false);
                    }
                    blob.Kill(damage);

                    NotificationSystem.Publish(new KillEvent(blob, damage));
                }
            }

            // Reached with no blob at all when m_onlyBlob is off, so hitting scenery can also
            // spawn fx and release this object.
            SelfDestroy(false);
        }

        // Runs whether or not the hit counted above.
        var stain = p_gameObject.GetComponentInParent<Stain>();

        if (stain != null)
        {   
            stain.SelfDestroy(false);
        }
    }

    void SelfDestroy(bool p_force)
    {
        // _fx limits the fx to one spawn per enable, however many hits follow.
        if ((m_fx != null) && !_fx)
        {
            _fx = true;
            var go = PoolManager.SpawnObject(m_fx, transform.position, Quaternion.identity);
            var kill = go.GetComponent<Kill>();
            if (kill != null)
            {
                // Passing the sender on means damaging fx also spare the Blob that fired them.
                kill.m_sender = m_sender;
            }
        }

        if (m_destroyOnCollision || p_force)
        {
            // Marks this object released so Update's timer stops calling SelfDestroy again.
            _destroyed = true;
            PoolManager.ReleaseObject(gameObject);
        }
    }

    void Update()
    {
        if (_cooldown > 0)
        {
            _cooldown -= Time.deltaTime;

            if ((_cooldown <= 0) && (m_animator != null))
            {
                m_animator.SetBool("Attack", false);
            }
        }

        // An m_timer of 0 turns the lifetime off; e.g. m_timer 3 releases on the first frame after
        // 3 seconds.
        if ((m_timer > 0) && !_destroyed)
        {
            _timer += Time.deltaTime;

            if (_timer > m_timer)
            {
                SelfDestroy(true);
            }
        }
    }
}
