/*
 * Defines KillEvent, which is published when a hazard kills a Blob, and a plant hazard that kills
 * unprotected Blobs on contact. On its first Update after each enable, the plant flips its sprite
 * according to its rotation. It plays its eat animation for every Blob that enters, protected or
 * not.
 */
using UnityEngine;

public class KillEvent {
    public Blob m_blob;
    public float m_timer;

    public KillEvent(Blob p_blob, float p_timer) {
        m_timer = p_timer;
        m_blob = p_blob;
    }
}

public class CarnivorPlant : MonoBehaviour {

    public Animator m_animator;
    public SpriteRenderer m_renderer;

    private bool _init;

    void OnEnable() {
        _init = false;
    }

    void Update() {
        if (!_init) {
            float z = transform.rotation.eulerAngles.z % 360f;
            // Rotations strictly between 180 and 360 degrees flip the sprite. For example, 270
            // flips and 90 does not, and exactly 0 or 180 stays unflipped.
            if ((z > -180f && z < 0f) || (z > 180f && z < 360f)) {
                m_renderer.flipX = true;
            }
            else {
                m_renderer.flipX = false;
            }

            _init = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D p_collider) {
        Blob blob = p_collider.gameObject.GetComponentInParent<Blob>();
        if (blob != null) {
            if (!blob.Invincibility && !blob.HasShield) {
                // The same 2-second timer goes to both the kill and the published event.
                float timer = 2f;
                blob.Kill(timer);
                NotificationSystem.Publish(new KillEvent(blob, timer));
            }
            m_animator.CrossFade("Eat", 0f);
        }
    }
}
