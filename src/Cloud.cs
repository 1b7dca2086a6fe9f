/*
 * Drives a cloud that chases a Blob's transform with growing speed, strikes once it is nearly
 * above the Blob, then returns itself to the pool. SetTarget starts the chase. Update lerps toward
 * the target plus m_offset, and once the cloud is within 1 unit horizontally and above, it plays
 * Attack and schedules AttackDone for 0.5 s later. AttackDone hides the thunder, stops following
 * and schedules Release for 2 s later. A KilledEvent for the followed Blob ends the attack early
 * if the attack is underway or the cloud is within 5 units horizontally.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
    public Animator m_animator;
    public float m_speed;
    public Vector3 m_offset;
    public Transform m_thunder;

    private float _speed;
    private Transform _transform;
    private Transform _target;
    private Vector3 _targetPos;
    private Blob _blob;
    private bool _attack = false;

    void Start() {
        _transform = transform;
        NotificationSystem.Subscribe(this);
    }

    private void OnEnable() {
        _attack = false;
        // Resets the strike state and base speed each time a pooled cloud is reused.
        _speed = m_speed;
    }

    public void HandleEvent(KilledEvent p_event) {
        if (p_event.m_blob == _blob && _blob != null && _blob.Killed) {
            if (_attack || Mathf.Abs(_transform.position.x - _targetPos.x) <= 5f) {
                m_animator.CrossFade("Disappear", 0f);
                // The attack's own pending call is dropped, so the cloud is released once.
                CancelInvoke("AttackDone");
                AttackDone();
            }
        }
    }

    private void Release() {
        PoolManager.ReleaseObject(gameObject);
    }

    void Update () {
        if (_target != null) {
            // Speed grows by 2 per second from m_speed, so the lerp factor deltaTime·_speed pulls
            // harder the longer the chase lasts.
            _speed += Time.deltaTime * 2f;

            _targetPos.x = _target.position.x + m_offset.x;
            _targetPos.y = _target.position.y + m_offset.y;
            // Depth comes from the offset alone, not from the target.
            _targetPos.z = m_offset.z;

            _transform.position = Vector3.Lerp(_transform.position, _targetPos, Time.deltaTime * _speed);

            if (!_attack) {
                Vector3 pos = _transform.position;
                if (Mathf.Abs(pos.x - _targetPos.x) <= 1f) {
                    if (pos.y > _targetPos.y) {
                        _attack = true;
                        m_animator.CrossFade("Attack", 0f);

                        Invoke("AttackDone", 0.5f);
                    }
                }
            }
        }
    }

    void AttackDone()
    {
        m_thunder.gameObject.SetActive(false);
        _target = null;
        Invoke("Release", 2f);
    }

    public void SetTarget(Blob p_blob, Transform p_target) {
        _blob = p_blob;
        _target = p_target;
    }
}
