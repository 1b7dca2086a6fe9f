/*
 * Bounces any Move whose object touches this collider along this object's local up direction and
 * plays the bounce animation. Trigger can also be called directly and ignores null.
 */
using UnityEngine;

public class Bounce : MonoBehaviour {

    public Animator m_animator;
    public AudioSource m_audioSource;

    private Transform _transform;

	void Start () {
        _transform = transform;
	}

    private void OnCollisionEnter2D(Collision2D p_collision) {
        Move m = p_collision.gameObject.GetComponentInParent<Move>();
        Trigger(m);
    }

    public void Trigger(Move p_move) {
        if (p_move != null) {
            p_move.Bounce(_transform.localRotation * Vector3.up);
            m_animator.CrossFade("Bounce", 0.1f);
        }
    }
}
