/*
 * Runs an eel hazard that surfaces on request, stays up for a random 3 to 5 seconds, then hides
 * and cannot surface again for another 3 to 5 seconds. Init runs on the first Update after each
 * enable: it flips the sprite by rotation and resets the eel to hidden. Update counts down both
 * timers and passes the display flag to the animator every frame. While the eel is surfaced, any
 * Blob that enters without invincibility or a shield is killed with a 2-second timer and a
 * KillEvent.
 */
using UnityEngine;

public class Eel : MonoBehaviour
{
    public Animator m_animator;
    public AudioSource m_audioSource;
    public SpriteRenderer m_renderer;
    public ParticleEmitterControler m_particleEmitter;
    private bool _init;
    private bool _display;
    private float _cooldownToHide;
    private float _cooldownToAppear;

    void OnEnable()
    {
        _init = false;
    }

    void Init() {
        _init = true;

        float z = transform.rotation.eulerAngles.z % 360f;
        if ((z > -180f && z < 0f) || (z > 180f && z < 360f)) {
            m_renderer.flipX = true;
        }
        else {
            m_renderer.flipX = false;
        }

        _display = false;
        _cooldownToHide = 0f;
        _cooldownToAppear = 0f;
        m_animator.CrossFade("Hide", 0f);
    }

    void Update()
    {
        if (!_init) {
            Init();
        }
        // Hide runs once, on the frame the hide timer crosses zero.
        if (_cooldownToHide > 0f) {
            _cooldownToHide -= Time.deltaTime;
            if (_cooldownToHide <= 0f) {
                Hide();
            }
        }

        if (_cooldownToAppear > 0f) {
            _cooldownToAppear -= Time.deltaTime;
        }
        m_animator.SetBool("Display", _display);
    }

    public void Appear() {
        // Ignored while the eel is already surfaced or the reappear cooldown is still running.
        if (!_display && _cooldownToAppear <= 0f) {
            AudioSystem.PlaySFX("Earthshake", m_audioSource, true);
            m_particleEmitter.Emit();
            _cooldownToHide = Random.Range(3f, 5f);
            _display = true;
        }
    }

    private void Hide()
    {
        if (_display) {
            AudioSystem.PlaySFX("Earthshake", m_audioSource, true);
            m_particleEmitter.Emit();
            _cooldownToAppear = Random.Range(3f, 5f);
            _display = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D p_collider)
    {
        Blob blob = p_collider.gameObject.GetComponentInParent<Blob>();
        if (blob != null && _display && _cooldownToAppear <= 0f) {
            if (!blob.Invincibility && !blob.HasShield) {
                float timer = 2f;
                blob.Kill(timer);
                NotificationSystem.Publish(new KillEvent(blob, timer));
            }
            // Eat plays for every Blob hit while the eel is surfaced, including protected ones.
            Eat();
        }
    }

    public void Eat()
    {
        m_animator.CrossFade("Eat", 0f);
    }
}
