/*
 * Bends a grass mesh while a 2D trigger collider passes through it, then lets it spring back once
 * the collider leaves. The trigger callbacks project the collider's offset onto the grass's
 * rotated x axis. Once the collider has crossed from its entry side, that offset is remapped and
 * moves vertices 1 and 3. On exit the last offset seeds a Spring, and Update feeds the spring's
 * position into the same vertices each frame until it settles.
 */
using UnityEngine;

public class Grass : MonoBehaviour {

    // inspector accessible settings
    public MeshFilter m_meshFilter;
    public float m_forceOnExit = 0.2f;
    public float m_bendFactor = 0.2f;

    private float _enterOffset;
    private float _exitOffset;
    private bool _isRebounding;
    private bool _isBending;
    private Spring _spring;

    private Transform _transform;

    void Start () {
		_transform = transform;
		_spring = new Spring ();
	}

	void OnTriggerEnter2D(Collider2D col){
		float theta;
		theta = _transform.eulerAngles.z*Mathf.Deg2Rad;

		// Signed distance along the grass's own x axis; at zero rotation it is just the x
		// difference.
		_enterOffset = (col.transform.position.x - transform.position.x)*	Mathf.Cos (theta) + 
			(col.transform.position.y - transform.position.y)*Mathf.Sin (theta);
	}

	void OnTriggerStay2D(Collider2D col){
		float theta;
		theta = _transform.eulerAngles.z*Mathf.Deg2Rad;
		
		float stayOffset = (col.transform.position.x - transform.position.x)*Mathf.Cos (theta) + 
			(col.transform.position.y - transform.position.y)*Mathf.Sin (theta);

	    // Bending starts only after the collider crosses the centre from its entry side, and then
	    // follows every later stay.
	    if (_isBending || Mathf.Sign (_enterOffset) != Mathf.Sign (stayOffset)) {
			_isRebounding = false;
			_isBending = true;
			float halfWidth = col.bounds.size.x*.5f;

			// Scales by the collider's width, e.g. width 1 (halfWidth 0.5) and stayOffset 0.25
			// give 0.5.
			_exitOffset = map (stayOffset, -halfWidth, halfWidth, -1, 1);
		
			setVertHorizontalOffset (_exitOffset);
		
		}
	}

    public static float map(float value, float leftMin, float leftMax, float rightMin, float rightMax)
    {
       
        return rightMin + (value - leftMin) * (rightMax - rightMin) / (leftMax - leftMin);
    }

	private void setVertHorizontalOffset(float offset){
		Vector3[] verts = m_meshFilter.mesh.vertices;
		// Dividing by localScale.x keeps the shift at offset*m_bendFactor in world units, whatever
		// the scale.
		verts[1].x = 0.5f + offset*m_bendFactor/transform.localScale.x;
		verts[3].x = -0.5f + offset*m_bendFactor/transform.localScale.x;
		m_meshFilter.mesh.vertices = verts;
	}

	void OnTriggerExit2D(Collider2D col){
		if (_isBending) {
			// The spring starts at the last offset, pushed further in that offset's direction.
			_spring.applyForceStartingAtPosition(m_forceOnExit*Mathf.Sign (_exitOffset), _exitOffset);
		}
		_isBending = false;
		_isRebounding = true;
	}

	void Update () {
		if (_isRebounding) {
			setVertHorizontalOffset(_spring.simulate());
			// Snaps back to rest once the spring's acceleration falls below this threshold.
			if (Mathf.Abs(_spring.m_acceleration) < 0.00005) {
				setVertHorizontalOffset(0);
				_isRebounding = false;
			}
		}
	}
}
