/*
 * Drives a soft-body blob: Init, called from Awake when a skin is already assigned, applies the
 * skin and then builds a ring of child physics bodies joined by springs. It also builds a grid
 * mesh whose vertices, like the attach points, are tied to those bodies by inverse-distance
 * weights. Each FixedUpdate rebuilds the vertex and attach-point positions from where the ring
 * bodies have moved, so the mesh wobbles with the physics. Collisions on the ring bodies come back
 * through ForwardCollision into HandleCollision2D. Update counts down the impact, respawn,
 * invincibility, killer, shield and laser-ring timers. Init must run before FixedUpdate touches
 * the arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blob : MonoBehaviour, IForwardCollision2D
{
	//Setting
	public SkinSetting m_setting;
	public OpponentSetting m_opponentSetting;
	public AudioSource m_audioSource;
	private Transform _transform;
	private int _referencePointLayer;

	//Object references
	public PhysicsMaterial2D m_physicsMaterial;
	public MeshFilter m_meshFilter;
	public List<Transform> m_attachPoints;
	public GameObject m_prefabImpact;
	public bool m_player;

	//Customization
	public SkinSetting m_skinSetting;
	public SkinDisplay m_display;
	public GameObject m_bubbles;

	//Reference points (adjusted from http://gamedevelopment.tutsplus.com/tutorials/creating-vertex-wobbling-soft-body-physics-in-unity--gamedev-8969)
	private Transform[] _referencePoints;

	private int _vertexCount;
	private Vector3[] _vertices;
	private Vector3[] _verticesAttachPoints;
	private int[] _triangles;
	private Vector2[] _uv;
	private Vector3[,] _offsets;
	private Vector3[,] _offsetAttachPoints;
	private float[,] _weights;
	private float[,] _weightsAttachPoints;
	private float _size = 1;

	public int m_width = 6;
	public int m_height = 6;
	public int m_referencePointsCount = 6;
	public float m_referencePointRadius = 0.25f;
	public float m_mappingDetail = 3;
	public float m_springDampingRatio = 0.75f;
	public float m_springFrequency = 5;

	//Physics
	private Rigidbody2D _rigidbody;
	private Move _move;
	private float _resetTimer;
	private float _impactCooldown;
	private Vector3 _impact;
	private ContactPoint2D[] _contactPoints;

	//Shield, Invincibility and Killer
	private bool _killed;
	private float _invincibility;
	private float _killer; //prevents blobs from killing each other after they're spawned
	private float _shield;
	private float _laserRing;
	public bool m_raceFinish;

	/// <summary>
	/// True while the invincibility timer is positive or the race is finished; Kill itself tests
	/// the timer, not this property.
	/// </summary>
	public bool Invincibility { get { return _invincibility > 0 || m_raceFinish; } }
	public bool Killed { get { return _killed; } }
	public bool HasShield { get { return _shield > 0; } }
	public bool HasLaserRing { get { return _laserRing > 0; } }

	void Awake()
	{
		if (EnvironmentController.SelectedEnvironment == LevelEnvironment.Underwater)
			Instantiate(m_bubbles, transform, false);
	
		if (m_skinSetting != null) // for testing inside editor
			Init(m_skinSetting);
	}

	public void Init(SkinSetting p_setting, OpponentSetting p_opponentSetting = null)
	{
		m_setting = p_setting;
		m_opponentSetting = p_opponentSetting;

		if (m_opponentSetting != null)
		{
			m_display.SetOpponentSetting(m_opponentSetting);
		}

		m_skinSetting = p_setting;
		m_display.SetSkin(p_setting);
		_transform = transform;

		_contactPoints = new ContactPoint2D[10];
		_rigidbody = GetComponent<Rigidbody2D>();
		_move = GetComponent<Move>();

		// Set before InitMesh because CreateReferencePoints multiplies every collider radius by
		// it.
		_size = 1.25f;

		if (_move != null)
			_move.AddRigidbody(_rigidbody);

		// Must come after the rigidbody and Move lookups, because every ring body copies
		// _rigidbody's settings and registers with _move.
		InitMesh();
	}

	private void InitMesh()
	{
		// Order matters: the mesh needs nothing from the ring, but the mapping needs both the ring
		// positions and _vertices.
		CreateReferencePoints();
		CreateMesh();
		MapVerticesToReferencePoints();
	}

	private void CreateReferencePoints()
	{
		_referencePointLayer = LayerMask.NameToLayer("Softbody");
		_referencePoints = new Transform[m_referencePointsCount];
		// Keeps each circle collider inside the unit square; with radius 0.25 the centres sit 0.25
		// from the middle.
		Vector3 distance = (0.5f - m_referencePointRadius) * Vector3.up;
		// With 6 points the spacing is 60 degrees.
		float degree = 360f / m_referencePointsCount;

		for (int i = 0; i < m_referencePointsCount; i++)
		{
			GameObject referencePoint = new GameObject();
			referencePoint.tag = gameObject.tag;
			referencePoint.layer = _referencePointLayer;

			_referencePoints[i] = referencePoint.transform;
			_referencePoints[i].parent = _transform;

			// Rotating by degree*(i-1) puts point 1 straight up and spaces the others evenly
			// around the Vector3.back axis.
			Quaternion angle = Quaternion.AngleAxis(degree * (i - 1), Vector3.back);
			_referencePoints[i].localPosition = angle * distance;

			Rigidbody2D rigidbody = referencePoint.AddComponent<Rigidbody2D>();
			rigidbody.sharedMaterial = m_physicsMaterial;
			// Copying the main body's settings makes each ring point fall and slide like the blob
			// itself.
			rigidbody.interpolation = _rigidbody.interpolation;
			rigidbody.collisionDetectionMode = _rigidbody.collisionDetectionMode;
			rigidbody.gravityScale = _rigidbody.gravityScale;
			rigidbody.mass = _rigidbody.mass;
			rigidbody.drag = _rigidbody.drag;

			if (_move != null)
				_move.AddRigidbody(rigidbody);

			ForwardCollision forwardCollision = referencePoint.AddComponent<ForwardCollision>();
			forwardCollision.SetForward(this);

			CircleCollider2D collider = referencePoint.AddComponent<CircleCollider2D>();
			// Radius follows the x scale and _size, for example 0.25*1*1.25 = 0.3125.
			collider.radius = m_referencePointRadius*transform.localScale.x* _size;

			if (m_physicsMaterial != null)
				collider.sharedMaterial = m_physicsMaterial;

			// Each point is first sprung to the centre body, so the ring cannot drift away from
			// it.
			AttachWithSpringJoint(_referencePoints[i], _transform);

		}

		for (int i = 0; i < m_referencePointsCount; i++)
		{
			// Loop wraps the ends, so with 6 points point 0 links to 5 and 1. Each adjacent pair
			// gets two joints, one from each side.
			AttachWithSpringJoint(_referencePoints[i], _referencePoints[Loop(i - 1, m_referencePointsCount)]);
			AttachWithSpringJoint(_referencePoints[i], _referencePoints[Loop(i + 1, m_referencePointsCount)]);
		}

		IgnoreCollisionsBetweenReferencePoints();
	}

	/// <summary>
	/// Behaves like a Cycle with a maximum of p_maxValue and a continous range of ]-infinite;p_maxValue].
	/// Examples: 
	/// Loop(0, 5) = 0
	/// Loop(3, 5) = 3
	/// Loop(5, 5) = 0
	/// Loop(6, 5) = 1
	/// Loop(-1,5) = 4 
	/// </summary>
	/// <param name="p_value">Value.</param>
	/// <param name="p_maxValue">Max value.</param>
	private int Loop(int p_value, int p_maxValue)
	{
		// Negative input is handled by adding, not by modulo, so -1 becomes p_maxValue - 1.
		if (p_value < 0)
			return p_maxValue + p_value;

		return p_value % p_maxValue;
	}

	private void AttachWithSpringJoint(Transform referencePoint, Transform connected)
	{
		SpringJoint2D springJoint = referencePoint.gameObject.AddComponent<SpringJoint2D>();
		springJoint.connectedBody = connected.GetComponent<Rigidbody2D>();
		// The current offset, measured in the blob's local space, becomes the rest place; with
		// distance 0 the spring pulls the point back onto that anchor.
		springJoint.connectedAnchor = LocalPosition(referencePoint) - LocalPosition(connected);
		springJoint.distance = 0;
		springJoint.dampingRatio = m_springDampingRatio;
		springJoint.frequency = m_springFrequency;
	}

	private void IgnoreCollisionsBetweenReferencePoints()
	{
		// j starts at i, so each pair is visited once and the ring points never push each other
		// apart.
		for (int i = 0; i < m_referencePointsCount; i++)
			for (int j = i; j < m_referencePointsCount; j++)
			{
				CircleCollider2D a = _referencePoints[i].gameObject.GetComponent<CircleCollider2D>();
				CircleCollider2D b = _referencePoints[j].gameObject.GetComponent<CircleCollider2D>();
				Physics2D.IgnoreCollision(a, b, true);
			}
	}

	private void CreateMesh()
	{
		// A 6x6 grid has 49 vertices, and 216 triangle indices: two triangles of three indices per
		// cell.
		_vertexCount = (m_width + 1) * (m_height + 1);
		int triangleCount = m_width * m_height * 6;

		_vertices  = new Vector3[_vertexCount];
		_verticesAttachPoints = new Vector3[m_attachPoints.Count];
		_triangles = new int[triangleCount];
		_uv        = new Vector2[_vertexCount];

		for (int y = 0; y <= m_height; y++)
		{
			for (int x = 0; x <= m_width; x++)
			{
				// Row-major index: vertex (x, y) sits at (m_width+1)*y + x.
				int vertex = (m_width + 1) * y + x;

				// Positions span -0.5..0.5 around the centre, while UVs span 0..1.
				_vertices[vertex] = new Vector3((float)x / m_width - 0.5f, (float)y / m_height - 0.5f, 0);
				_uv[vertex]       = new Vector2((float)x / m_width, (float)y / m_height);

				if (x < m_width && y < m_height)
				{
					// Each cell owns six indices, starting at 6*(m_width*y + x); with m_width 6,
					// cell (1,0) starts at 6.
					int triangle = 3 * (2 * m_width * y + 2 * x);

					// Cell split into (vertex, above, above-right) and (vertex, above-right,
					// right).
					_triangles[triangle]   = vertex;
					_triangles[++triangle] = vertex + m_width + 1;
					_triangles[++triangle] = vertex + m_width + 2;
					_triangles[++triangle] = vertex;
					_triangles[++triangle] = vertex + m_width + 2;
					_triangles[++triangle] = vertex + 1;
				}
			}
		}

		for (int i = 0; i < m_attachPoints.Count; i++)
			_verticesAttachPoints[i] = m_attachPoints[i].localPosition;
		
		Mesh mesh     = m_meshFilter.mesh;
		mesh.vertices = _vertices;
		mesh.uv       = _uv;
		mesh.triangles = _triangles;
	}

	private void MapVerticesToReferencePoints()
	{
		//Calculates the offset between vertices and every reference point.
		_offsetAttachPoints = new Vector3[m_attachPoints.Count, m_referencePointsCount];
		_offsets = new Vector3[_vertexCount, m_referencePointsCount];
		_weights = new float[_vertexCount, m_referencePointsCount];
		_weightsAttachPoints = new float[m_attachPoints.Count, m_referencePointsCount];

		for (int v = 0; v < _vertexCount; v++)
		{
			float weightSum = 0f;
			for (int mp = 0; mp < m_referencePointsCount; mp++)
			{
				// Rest offset from the reference point to the vertex, reapplied each frame to that
				// point's current position.
				_offsets[v, mp] = _vertices[v] - LocalPosition(_referencePoints[mp]);
				// Inverse distance raised to m_mappingDetail; with detail 3, distances 0.5 and 1
				// give raw weights 8 and 1.
				_weights[v, mp] = 1f / Mathf.Pow(_offsets[v, mp].magnitude, m_mappingDetail);

				weightSum += _weights[v, mp];
			}

			for (int mp = 0; mp < m_referencePointsCount; mp++)
			{
				// Normalising makes the weights sum to 1, so the 8 and 1 above become 8/9 and 1/9
				// and an unmoved ring reproduces the rest grid.
				_weights[v, mp] /= weightSum;
			}
		}

		for (int ap = 0; ap < m_attachPoints.Count; ap++)
		{
			float weightSum = 0;
			for (int mp = 0; mp < m_referencePointsCount; mp++)
			{
				// Same weighting as the vertices, so attached objects deform with the mesh.
				_offsetAttachPoints[ap, mp] = _verticesAttachPoints[ap] - LocalPosition(_referencePoints[mp]);
				_weightsAttachPoints[ap, mp] = 1f / Mathf.Pow(_offsetAttachPoints[ap, mp].magnitude, m_mappingDetail);

				weightSum += _weightsAttachPoints[ap, mp];
			}

			for (int mp = 0; mp < m_referencePointsCount; mp++)
			{
				_weightsAttachPoints[ap, mp] /= weightSum;
			}
		}
	}

	public void Kill(float p_timer)
	{
		// Ignored while already dead, invincible or shielded.
		if (!_killed && _invincibility <= 0 && _shield <= 0)
		{
			DestroyLaserRing();

			_killed = true;
			NotificationSystem.Publish(new KilledEvent(this));

            // The death effect spawns at the position before the teleport below.
            GameObject deathFx = PoolManager.SpawnObject(Bloop.Game.Data.m_deathBlob, _transform.position, Quaternion.identity);
            deathFx.GetComponent<DeathFx>().SetSkin(m_skinSetting);

            m_display.Hide(true);

            //add small offset to prevent camera glitch when teleporting
            Vector3 position = _transform.position;
			position.x -= 1f;
			// Respawn spot is one unit left of the death point at a fixed height of 15.
			position.y = 15;

			// Invincibility outlasts the respawn by 4 s: with p_timer 2 the blob returns after 2 s
			// and can be killed again only after 6 s.
			_resetTimer = p_timer;
			_invincibility = p_timer + 4;
            m_display.SetBlink(true);
            m_display.EndStain();

            // Physics stays off until Update sees _resetTimer drop below zero and turns it back
            // on.
            _move.TeleportTo(position);
            _move.EnablePhysics(false);
			_move.SetSlowdown(0);
		}
	}

	public void SetInvincibility(float p_timer)
	{
		// Overwrites the timer instead of extending it, so a shorter value can cut off a longer
		// one.
		_invincibility = p_timer;
        m_display.SetBlink(true);
        m_display.EndStain();
        _move.SetSlowdown(0);
	}

	public void SetShield(float p_timer)
	{
		// While positive, Kill does nothing; Update calls DestroyShield once it runs out.
		_shield = p_timer;
        m_display.SetShield(true);
        AudioSystem.PlaySFX("PowerAppear", m_audioSource, false);
    }

    public void SetLaserRing(float p_timer, bool p_ulti)
	{
		_laserRing = p_timer;
        m_display.SetLaserRing(true, p_ulti);
        AudioSystem.PlaySFX("PowerAppear", m_audioSource, false);
    }

    public void DestroyShield()
    {
        _shield = 0;
        // Kill stays blocked for at least one second after the shield is lost.
        _invincibility = Mathf.Max(_invincibility, 1);
        // Blinking shows the grace period that DestroyShield grants.
        m_display.SetBlink(true);
        m_display.SetShield(false);
    }

    public void DestroyLaserRing()
    {
        _laserRing = 0;
        m_display.SetLaserRing(false, false);
    }

    private void FixedUpdate()
    {
        // Runs on physics steps so the mesh follows the ring bodies right after they move.
        UpdateVertexPositions();
    }

    private void Update()
    {
        // Each timer counts down by frame time, and its action runs only in the frame it crosses
        // zero.
        if (_impactCooldown > 0)
        {
            _impactCooldown -= Time.deltaTime;
            if (_impactCooldown <= 0)
                m_display.OpenEyes();
        }

        if (_resetTimer > 0)
        {
            _resetTimer -= Time.deltaTime;
            if (_resetTimer < 0)
            {
                _killed = false;
                _move.EnablePhysics(true);
                m_display.Hide(false);
            }
        }

        if (_invincibility > 0)
        {
            _invincibility -= Time.deltaTime;
            if (_invincibility < 0)
                m_display.SetBlink(false);
        }

        if (_killer > 0)
        {
            _killer -= Time.deltaTime;
            if (_killer < 0)
            {
                // When the killer time runs out, the Kill component added by SetKiller is removed.
                Kill killer = gameObject.GetComponent<Kill>();

                if (killer != null)
                    Destroy(killer);
            }
        }

        if (_shield > 0)
        {
            _shield -= Time.deltaTime;
            if (_shield < 0)
            {
                DestroyShield();
            }
        }

        if (_laserRing > 0)
        {
            // The display's ring removal fires once, in the frame the timer crosses 0.5: 0.52
            // minus a 0.03 frame gives 0.49.
            if (_laserRing > 0.5f && _laserRing - Time.deltaTime <= 0.5f)
                m_display.DestroyLaserRing();

            _laserRing -= Time.deltaTime;

            if (_laserRing < 0)
            {
                DestroyLaserRing();
            }
        }
    }

    private void UpdateVertexPositions()
	{
		for (int v = 0; v < _vertexCount; v++)
		{
			// Cleared because the loop below adds each point's share into these arrays.
			_vertices[v] = Vector3.zero;
		}

		for (int ap = 0; ap < m_attachPoints.Count; ap++)
		{
			_verticesAttachPoints[ap] = Vector3.zero;
		}

		for (int mp = 0; mp < m_referencePointsCount; mp++)
		{
			// Ring points are children of _transform, so localPosition matches what LocalPosition
			// returned at setup.
			Vector3 position = _referencePoints[mp].localPosition;

			for (int v = 0; v < _vertexCount; v++)
			{
				// Each vertex is the weighted sum of (point position + rest offset); z stays 0.
				_vertices[v].x += _weights[v, mp] * (position.x + _offsets[v, mp].x);
				_vertices[v].y += _weights[v, mp] * (position.y + _offsets[v, mp].y);
			}

			for (int ap = 0; ap < m_attachPoints.Count; ap++)
			{
				_verticesAttachPoints[ap].x += _weightsAttachPoints[ap, mp] * (position.x + _offsetAttachPoints[ap, mp].x);
				_verticesAttachPoints[ap].y += _weightsAttachPoints[ap, mp] * (position.y + _offsetAttachPoints[ap, mp].y);
			}
		}

		for (int ap = 0; ap < m_attachPoints.Count; ap++)
			m_attachPoints[ap].localPosition = _verticesAttachPoints[ap];
		
		m_meshFilter.mesh.vertices = _vertices;
		// Bounds are recalculated so culling matches the deformed shape.
		m_meshFilter.mesh.RecalculateBounds();
	}

	private Vector3 LocalPosition(Transform obj)
	{
		return _transform.InverseTransformPoint(obj.position);
	}

	public void HandleCollision2D(Collision2D collision)
	{
		// Contacts are written into the preallocated 10-entry array, and count says how many were
		// filled.
		int count = collision.GetContacts(_contactPoints);

		// Only the first contact counts, and only when its impulse exceeds 1.5 and no impact
		// cooldown is running.
		if (count > 0 && _impactCooldown <= 0 && _contactPoints[0].normalImpulse > 1.5f)
		{
			_impact = _contactPoints[0].point;
			_impact.z = 0.5f;

			PoolManager.SpawnObject(m_prefabImpact, _impact, Quaternion.identity);
			Impact();

            AudioSystem.PlaySFX("Hit", m_audioSource, false);

        }
	}

	public void SetKiller(float p_killer)
	{
		// Repeated calls refresh the timer but add the Kill component only once.
		_killer = p_killer;

		Kill killer = gameObject.GetComponent<Kill>();
		if (killer == null)
		{
			killer = gameObject.AddComponent<Kill>();
			killer.m_sender = this;
		}
	}

	public void Impact()
	{
		// The 0.25 s cooldown blocks new impact effects; Update reopens the eyes when it expires.
		_impactCooldown = 0.25f;
		m_display.CloseEyes();
	}

	public void SetUlti(float p_ulti)
	{
		m_display.SetUlti(p_ulti);
        AudioSystem.PlaySFXLoop("EpicMode", m_audioSource);

        if(m_player)
            AudioSystem.PauseMusic();

        // StopUlti is scheduled by name to run after p_ulti seconds.
        Invoke("StopUlti", p_ulti);
	}

    private void StopUlti()
    {
        if(m_player)
            AudioSystem.ResumeMusic();
        m_audioSource.Stop();
    }
}
