/*
 * Spawns a pooled bomb every m_delay seconds at a point 0.75 units from this object. It throws the
 * bomb outward with an impulse and a spin, and passes the sending Blob to the bomb's Kill
 * component.
 */
using UnityEngine;

public class BombLauncher : MonoBehaviour {

    public Blob m_sender;
    public float m_delay;
    public GameObject m_bomb;
    private float _current;
    private Transform _transform;

    void Start() {
        _transform = transform;
    }
	
	void Update () {
        _current += Time.deltaTime;
        if (_current > m_delay) {

            float val = Random.Range(-1f, 1f);

            // val in [-1,1] maps to an angle from PI/2 to PI, which is straight up to straight
            // left. For example, val 0 gives 0.75·PI, or 135 degrees; the torque direction follows
            // the sign of val.
            float angle = Mathf.PI * (0.75f + val * 0.25f);
            _current = 0f;

            GameObject bomb = PoolManager.SpawnObject(m_bomb, _transform.position + new Vector3(Mathf.Cos(angle) * 0.75f, Mathf.Sin(angle) * 0.75f), Quaternion.identity);

            Rigidbody2D rb = bomb.GetComponent<Rigidbody2D>();
            rb.AddForce(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 300f, ForceMode2D.Impulse);
            rb.AddTorque(5000f * Mathf.Sign(val));

            Kill kill = bomb.GetComponent<Kill>();
            kill.m_sender = m_sender;

        }
	}
}
