// Stand-in for the engine: plain 2D physics (bodies, circle and polygon colliders, springs, queries), stepped by the frame loop.
using System.Collections.Generic;
using V = System.Numerics.Vector2;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public enum RigidbodyInterpolation2D
	{
		None,
		Interpolate,
		Extrapolate
	}

	public enum CollisionDetectionMode2D
	{
		Discrete,
		Continuous
	}

	public sealed class PhysicsMaterial2D : Object
	{
	}

	public sealed class Rigidbody2D : Component
	{
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float gravityScale { get; set; } = 1;
		// Degrees per second, as in the engine.
		public float angularVelocity { get; set; }
		/// <summary>
		/// Nothing in this physics step reads interpolation or collisionDetectionMode. Moves are
		/// discrete and poses are set once per step, whereas Unity can interpolate poses and sweep
		/// for continuous contacts.
		/// </summary>
		public RigidbodyInterpolation2D interpolation { get; set; }
		public CollisionDetectionMode2D collisionDetectionMode { get; set; }
		/// <summary>
		/// This material, like the collider's sharedMaterial, is stored but never read by the step
		/// here, so friction and bounce come from fixed values; Unity takes them from the
		/// materials.
		/// </summary>
		public PhysicsMaterial2D sharedMaterial { get; set; }

		// Pose and speeds during a step; the pose is read from and written to the transform.
		internal V _velocity;
		internal V _force;
		internal float _torque;
		internal V _position;
		internal V _start;
		internal float _angle;
		internal float _invMass;

		public Vector2 velocity
		{
			get { return new Vector2(_velocity.X, _velocity.Y); }
			set { _velocity = new V(value.x, value.y); }
		}

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void AddForce(Vector2 p_force, ForceMode2D p_mode)
		{
			if (p_mode == ForceMode2D.Impulse)
				_velocity += new V(p_force.x, p_force.y) / mass;
			else
				_force += new V(p_force.x, p_force.y);
		}

		public void AddTorque(float p_torque)
		{
			_torque += p_torque;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		// World shape: a circle (_points null) or a closed polygon with its box.
		internal Rigidbody2D _body;
		internal V _centre;
		internal float _radius;
		internal V[] _points;
		internal V _min;
		internal V _max;

		public Bounds bounds
		{
			get
			{
				Prepare();
				V min = _points == null ? _centre - new V(_radius) : _min;
				V max = _points == null ? _centre + new V(_radius) : _max;
				return new Bounds(new Vector3((min.X + max.X) / 2, (min.Y + max.Y) / 2, transform.position.z),
					new Vector3(max.X - min.X, max.Y - min.Y, 0));
			}
		}

		internal virtual void Prepare()
		{
			_body = gameObject.GetComponentInParent<Rigidbody2D>();
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override void Prepare()
		{
			base.Prepare();
			_centre = Physics2D.ToWorld(transform, Vector2.zero);
			// The radius scales with the larger axis of the transform.
			float scale = 1;
			// Unity scales a circle by the larger of the absolute lossy scale's x and y. This stub
			// multiplies each level's larger local axis, so a parent scaled (2, 1) over a child
			// scaled (1, 3) gives 6 here but 3 in Unity.
			for (Transform t = transform; t != null; t = t.parent)
				scale *= System.Math.Max(System.Math.Abs(t.localScale.x), System.Math.Abs(t.localScale.y));
			_radius = radius * scale;
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		private Vector2[] _local = new Vector2[0];
		private bool _dirty = true;
		private V _origin;
		private V _axisX;
		private V _axisY;

		// Local points, copied on assignment; the path is closed.
		public Vector2[] points
		{
			get { return (Vector2[])_local.Clone(); }
			set
			{
				_local = (Vector2[])value.Clone();
				_dirty = true;
			}
		}

		// The transform is affine, so three mapped points place them all; they are mapped again only after a change.
		internal override void Prepare()
		{
			base.Prepare();
			V origin = Physics2D.ToWorld(transform, Vector2.zero);
			V axisX = Physics2D.ToWorld(transform, new Vector2(1, 0)) - origin;
			V axisY = Physics2D.ToWorld(transform, new Vector2(0, 1)) - origin;
			if (!_dirty && origin == _origin && axisX == _axisX && axisY == _axisY)
				return;

			_dirty = false;
			_origin = origin;
			_axisX = axisX;
			_axisY = axisY;
			_points = new V[_local.Length];
			_min = new V(float.MaxValue);
			_max = new V(float.MinValue);
			for (int i = 0; i < _local.Length; i++)
			{
				_points[i] = origin + _local[i].x * axisX + _local[i].y * axisY;
				_min = V.Min(_min, _points[i]);
				_max = V.Max(_max, _points[i]);
			}
		}
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
	}

	public class AnchoredJoint2D : Joint2D
	{
		// In the connected body's local space, or in the world without a connected body.
		public Vector2 connectedAnchor { get; set; }
	}

	// A damped spring between this body and the connected anchor, solved as a soft distance constraint.
	public sealed class SpringJoint2D : AnchoredJoint2D
	{
		/// <summary>
		/// The distance starts at 0 and is never taken from the scene here, whereas Unity's
		/// autoConfigureDistance, on by default, uses the bodies' starting gap. The spring also
		/// pulls from this body's position, with no anchor on this body as Unity has.
		/// </summary>
		public float distance { get; set; }
		public float frequency { get; set; } = 1;
		public float dampingRatio { get; set; }

		private Rigidbody2D _self;
		private Rigidbody2D _other;
		private V _axis;
		private float _mass;
		private float _gamma;
		private float _bias;
		private float _impulse;

		internal void Prepare(float p_dt)
		{
			_self = GetComponent<Rigidbody2D>();
			_other = connectedBody;
			_mass = 0;
			if (_self == null || (_other != null && !_other.gameObject.activeInHierarchy))
				return;

			V anchor = _other != null ? Physics2D.ToWorld(_other.transform, connectedAnchor) : new V(connectedAnchor.x, connectedAnchor.y);
			V axis = anchor - _self._position;
			float length = axis.Length();
			float invMass = _self._invMass + (_other != null ? _other._invMass : 0);
			if (length < 1e-5f || invMass == 0)
				return;

			_axis = axis / length;
			float mass = 1 / invMass;
			float omega = 2 * System.MathF.PI * frequency;
			float k = mass * omega * omega;
			_gamma = p_dt * (2 * mass * dampingRatio * omega + p_dt * k);
			_gamma = _gamma > 0 ? 1 / _gamma : 0;
			_bias = (length - distance) * p_dt * k * _gamma;
			_mass = 1 / (invMass + _gamma);
			_impulse = 0;
		}

		internal void Solve()
		{
			if (_mass == 0)
				return;

			V other = _other != null ? _other._velocity : V.Zero;
			float impulse = -_mass * (V.Dot(_axis, other - _self._velocity) + _bias + _gamma * _impulse);
			_impulse += impulse;
			_self._velocity -= _self._invMass * impulse * _axis;
			if (_other != null)
				_other._velocity += _other._invMass * impulse * _axis;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float normalImpulse { get; internal set; }
	}

	public class Collision2D
	{
		private ContactPoint2D[] _contacts;

		public GameObject gameObject { get; private set; }

		internal Collision2D(GameObject p_gameObject, ContactPoint2D p_contact)
		{
			gameObject = p_gameObject;
			_contacts = new[] { p_contact };
		}

		public int GetContacts(ContactPoint2D[] p_contacts)
		{
			int count = System.Math.Min(_contacts.Length, p_contacts.Length);
			System.Array.Copy(_contacts, p_contacts, count);
			return count;
		}
	}

	public struct RaycastHit2D
	{
		public float distance { get; internal set; }
	}

	public static class Physics2D
	{
		private class Contact
		{
			public Collider2D m_a;
			public Collider2D m_b;
			// From b to a.
			public V m_normal;
			public float m_depth;
			public V m_point;
			public float m_normalImpulse;
			public float m_tangentImpulse;
		}

		private const int Iterations = 8;
		private const float ContactOffset = 0.01f;
		private const float Slop = 0.005f;
		// Circles do not spin from contacts here, so friction stays light to let blobs roll on.
		private const float Friction = 0.1f;
		/// <summary>
		/// Every body gets this one fixed angular drag, where Unity uses each Rigidbody2D's
		/// angularDrag, whose default is also 0.05. Contacts here never bounce and share one
		/// friction, where Unity takes both from the colliders' materials, with friction 0.4 by
		/// default.
		/// </summary>
		private const float AngularDrag = 0.05f;

		private static HashSet<(Collider2D, Collider2D)> _ignored = new HashSet<(Collider2D, Collider2D)>();
		private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
		private static HashSet<(Collider2D, Collider2D)> _triggers = new HashSet<(Collider2D, Collider2D)>();
		// Queries see the world as the last step left it, as the engine's do.
		private static List<Collider2D> _world = new List<Collider2D>();

		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

		// The layer pairs that never meet, from the project settings shipped next to the build output, like the engine's collision matrix.
		private static List<(int, int)> _ignoredLayers;

		private static bool LayersIgnored(int p_a, int p_b)
		{
			if (_ignoredLayers == null)
			{
				_ignoredLayers = new List<(int, int)>();
				string path = System.IO.Path.Combine(System.AppContext.BaseDirectory, "ProjectSettings", "Physics2DSettings.json");
				foreach (string[] pair in Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path))["ignoredLayerPairs"].ToObject<string[][]>())
					_ignoredLayers.Add((LayerMask.NameToLayer(pair[0]), LayerMask.NameToLayer(pair[1])));
			}
			return _ignoredLayers.Contains((p_a, p_b)) || _ignoredLayers.Contains((p_b, p_a));
		}

		public static void IgnoreCollision(Collider2D p_a, Collider2D p_b, bool p_ignore)
		{
			if (p_ignore)
			{
				_ignored.Add((p_a, p_b));
				_ignored.Add((p_b, p_a));
			}
			else
			{
				_ignored.Remove((p_a, p_b));
				_ignored.Remove((p_b, p_a));
			}
		}

		public static int OverlapCircleNonAlloc(Vector2 p_point, float p_radius, Collider2D[] p_results, int p_layerMask)
		{
			int count = 0;
			foreach (Collider2D collider in _world)
			{
				if (count < p_results.Length && InMask(collider, p_layerMask))
				{
					if (Depth(collider, new V(p_point.x, p_point.y), p_radius, out _, out _) > 0)
						p_results[count++] = collider;
				}
			}
			return count;
		}

		public static RaycastHit2D Raycast(Vector2 p_origin, Vector2 p_direction, float p_distance, int p_layerMask)
		{
			V origin = new V(p_origin.x, p_origin.y);
			V direction = V.Normalize(new V(p_direction.x, p_direction.y));
			float best = -1;
			foreach (Collider2D collider in _world)
			{
				if (InMask(collider, p_layerMask))
				{
					float distance = Ray(collider, origin, direction, p_distance);
					if (distance >= 0 && distance <= p_distance && (best < 0 || distance < best))
						best = distance;
				}
			}
			// No hit reads as distance 0.
			return new RaycastHit2D { distance = System.Math.Max(best, 0) };
		}

		internal static void StepInternal(float p_dt)
		{
			List<Rigidbody2D> bodies = Scene<Rigidbody2D>();
			List<Collider2D> colliders = Scene<Collider2D>();
			List<SpringJoint2D> joints = Scene<SpringJoint2D>();

			foreach (Rigidbody2D body in bodies)
			{
				Vector3 position = body.transform.position;
				body._position = body._start = new V(position.x, position.y);
				body._angle = body.transform.rotation.eulerAngles.z;
				body._invMass = 1 / body.mass;
				// A solid disc of the body's circle, or of half a unit without one.
				CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
				float radius = circle != null ? circle.radius : 0.5f;
				V acceleration = new V(gravity.x, gravity.y) * body.gravityScale + body._force * body._invMass;
				body._velocity = (body._velocity + p_dt * acceleration) / (1 + p_dt * body.drag);
				// Inertia here is that of a solid disc with the circle's unscaled radius, or 0.5
				// without a circle; Unity derives it from the shapes of all attached colliders.
				body.angularVelocity = (body.angularVelocity + p_dt * body._torque * body._invMass / (0.5f * radius * radius) / Mathf.Deg2Rad) / (1 + p_dt * AngularDrag);
				body._force = V.Zero;
				body._torque = 0;
			}

			foreach (Collider2D collider in colliders)
				collider.Prepare();

			List<Contact> contacts = new List<Contact>();
			List<(Collider2D, Collider2D)> triggers = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					// Bodies linked by a SpringJoint2D still collide here; in Unity a joint turns
					// off collision between its two bodies unless enableCollision is set.
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					// Two colliders of one body, or two without a body, never meet.
					if (a._body == b._body || _ignored.Contains((a, b)) || LayersIgnored(a.gameObject.layer, b.gameObject.layer))
						continue;

					if (a.isTrigger || b.isTrigger)
						triggers.Add((a, b));
					else
					{
						float depth = Touch(a, b, out V normal, out V point);
						if (depth > -ContactOffset)
							contacts.Add(new Contact { m_a = a, m_b = b, m_normal = normal, m_depth = depth, m_point = point });
					}
				}
			}

			foreach (SpringJoint2D joint in joints)
				joint.Prepare(p_dt);

			for (int i = 0; i < Iterations; i++)
			{
				foreach (SpringJoint2D joint in joints)
					joint.Solve();
				foreach (Contact contact in contacts)
					Solve(contact, p_dt);
			}

			foreach (Rigidbody2D body in bodies)
			{
				body._position += body._velocity * p_dt;
				body._angle += body.angularVelocity * p_dt;
			}

			// Pushes overlapping shapes apart, each body by its share of the mass.
			foreach (Contact contact in contacts)
			{
				float depth = Touch(contact.m_a, contact.m_b, out V normal, out _) - Slop;
				float invA = InvMass(contact.m_a);
				float invB = InvMass(contact.m_b);
				if (depth > 0)
				{
					if (contact.m_a._body != null)
						contact.m_a._body._position += normal * depth * invA / (invA + invB);
					if (contact.m_b._body != null)
						contact.m_b._body._position -= normal * depth * invB / (invA + invB);
				}
			}

			HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
			foreach ((Collider2D a, Collider2D b) in triggers)
			{
				if (Touch(a, b, out _, out _) > 0)
					overlaps.Add((a, b));
			}

			// Parents first, so a child body lands where it was simulated.
			bodies.Sort((p_a, p_b) => Level(p_a.transform) - Level(p_b.transform));
			foreach (Rigidbody2D body in bodies)
			{
				Transform transform = body.transform;
				transform.position = new Vector3(body._position.X, body._position.Y, transform.position.z);
				if (body.angularVelocity != 0)
				{
					Vector3 euler = transform.rotation.eulerAngles;
					euler.z = body._angle;
					transform.rotation = Quaternion.Euler(euler);
				}
				body._start = body._position;
			}
			foreach (Collider2D collider in colliders)
				collider.Prepare();
			_world = colliders;

			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (Contact contact in contacts)
			{
				touching.Add((contact.m_a, contact.m_b));
				// Only OnCollisionEnter2D is sent in this stub; Unity also sends OnCollisionStay2D
				// while a contact lasts and OnCollisionExit2D when it ends.
				if (!Known(_touching, contact.m_a, contact.m_b))
				{
					ContactPoint2D point = new ContactPoint2D { point = Unity(contact.m_point), normal = Unity(contact.m_normal), normalImpulse = contact.m_normalImpulse };
					Send(contact.m_a, "OnCollisionEnter2D", new Collision2D(contact.m_b.gameObject, point));
					point.normal = Unity(-contact.m_normal);
					Send(contact.m_b, "OnCollisionEnter2D", new Collision2D(contact.m_a.gameObject, point));
				}
			}
			_touching = touching;

			foreach ((Collider2D a, Collider2D b) in overlaps)
			{
				string message = Known(_triggers, a, b) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Send(a, message, b);
				Send(b, message, a);
			}
			foreach ((Collider2D a, Collider2D b) in _triggers)
			{
				if (!Known(overlaps, a, b))
				{
					Send(a, "OnTriggerExit2D", b);
					Send(b, "OnTriggerExit2D", a);
				}
			}
			_triggers = overlaps;
		}

		// Enabled components of type T on active scene objects.
		private static List<T> Scene<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in StandInHost.SceneObjects)
			{
				if (go.transform.parent == null && go.activeInHierarchy)
				{
					foreach (T component in go.GetComponentsInChildren<T>())
					{
						if (component.gameObject.activeInHierarchy && (!(component is Behaviour behaviour) || behaviour.enabled))
							list.Add(component);
					}
				}
			}
			return list;
		}

		// Still there, and on a layer of the mask.
		private static bool InMask(Collider2D p_collider, int p_layerMask)
		{
			return p_collider != null && p_collider.isActiveAndEnabled && (p_layerMask & (1 << p_collider.gameObject.layer)) != 0;
		}

		private static bool Known(HashSet<(Collider2D, Collider2D)> p_pairs, Collider2D p_a, Collider2D p_b)
		{
			return p_pairs.Contains((p_a, p_b)) || p_pairs.Contains((p_b, p_a));
		}

		private static void Send(Collider2D p_to, string p_message, object p_argument)
		{
			if (p_to != null && p_to.gameObject.activeInHierarchy)
				p_to.gameObject.SendMessageInternal(p_message, p_argument);
		}

		private static int Level(Transform p_transform)
		{
			int depth = 0;
			for (Transform t = p_transform.parent; t != null; t = t.parent)
				depth++;
			return depth;
		}

		private static Vector2 Unity(V p_value)
		{
			return new Vector2(p_value.X, p_value.Y);
		}

		internal static V ToWorld(Transform p_transform, Vector2 p_point)
		{
			Vector3 point = p_point;
			for (Transform t = p_transform; t != null; t = t.parent)
			{
				Vector3 scale = t.localScale;
				point = t.localRotation * new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z) + t.localPosition;
			}
			return new V(point.x, point.y);
		}

		private static float InvMass(Collider2D p_collider)
		{
			return p_collider._body != null ? p_collider._body._invMass : 0;
		}

		// How far a collider has moved in this step.
		private static V Shift(Collider2D p_collider)
		{
			return p_collider._body != null ? p_collider._body._position - p_collider._body._start : V.Zero;
		}

		private static V Velocity(Collider2D p_collider)
		{
			return p_collider._body != null ? p_collider._body._velocity : V.Zero;
		}

		private static void Solve(Contact p_contact, float p_dt)
		{
			Rigidbody2D a = p_contact.m_a._body;
			Rigidbody2D b = p_contact.m_b._body;
			float invMass = InvMass(p_contact.m_a) + InvMass(p_contact.m_b);
			V relative = Velocity(p_contact.m_a) - Velocity(p_contact.m_b);
			V normal = p_contact.m_normal;

			// A small gap may still close within this step.
			float impulse = -(V.Dot(relative, normal) + System.Math.Max(-p_contact.m_depth, 0) / p_dt) / invMass;
			float total = System.Math.Max(p_contact.m_normalImpulse + impulse, 0);
			impulse = total - p_contact.m_normalImpulse;
			p_contact.m_normalImpulse = total;

			V tangent = new V(-normal.Y, normal.X);
			float friction = -V.Dot(relative, tangent) / invMass;
			float limit = Friction * p_contact.m_normalImpulse;
			float totalFriction = System.Math.Clamp(p_contact.m_tangentImpulse + friction, -limit, limit);
			friction = totalFriction - p_contact.m_tangentImpulse;
			p_contact.m_tangentImpulse = totalFriction;

			V push = impulse * normal + friction * tangent;
			if (a != null)
				a._velocity += push * a._invMass;
			if (b != null)
				b._velocity -= push * b._invMass;
		}

		// Overlap depth of a and b (negative when apart), with the normal from b to a. Two polygons never meet here.
		private static float Touch(Collider2D p_a, Collider2D p_b, out V p_normal, out V p_point)
		{
			float depth = float.MinValue;
			p_normal = p_point = V.Zero;
			if (p_a._points == null)
			{
				depth = Depth(p_b, p_a._centre + Shift(p_a) - Shift(p_b), p_a._radius, out p_normal, out p_point);
				p_point += Shift(p_b);
			}
			else if (p_b._points == null)
			{
				depth = Depth(p_a, p_b._centre + Shift(p_b) - Shift(p_a), p_b._radius, out p_normal, out p_point);
				p_point += Shift(p_a);
				p_normal = -p_normal;
			}
			return depth;
		}

		// Overlap depth of the circle (p_centre, p_radius) into the collider as prepared, with the normal towards the circle.
		private static float Depth(Collider2D p_collider, V p_centre, float p_radius, out V p_normal, out V p_point)
		{
			p_normal = V.UnitY;
			if (p_collider._points == null)
			{
				V offset = p_centre - p_collider._centre;
				float length = offset.Length();
				if (length > 1e-6f)
					p_normal = offset / length;
				p_point = p_collider._centre + p_normal * p_collider._radius;
				return p_radius + p_collider._radius - length;
			}

			float margin = p_radius + ContactOffset;
			if (p_centre.X + margin < p_collider._min.X || p_centre.Y + margin < p_collider._min.Y
				|| p_centre.X - margin > p_collider._max.X || p_centre.Y - margin > p_collider._max.Y)
			{
				p_point = p_centre;
				return float.MinValue;
			}

			p_point = Closest(p_collider._points, p_centre, out bool inside);
			V away = p_centre - p_point;
			float distance = away.Length();
			if (distance > 1e-6f)
				p_normal = (inside ? -away : away) / distance;
			return p_radius + (inside ? distance : -distance);
		}

		// The closest point on the polygon's outline, and whether p_point lies inside it.
		private static V Closest(V[] p_polygon, V p_point, out bool p_inside)
		{
			p_inside = false;
			V best = p_point;
			float bestDistance = float.MaxValue;
			for (int i = 0, j = p_polygon.Length - 1; i < p_polygon.Length; j = i++)
			{
				V a = p_polygon[j];
				V b = p_polygon[i];
				if ((a.Y > p_point.Y) != (b.Y > p_point.Y) && p_point.X < a.X + (p_point.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
					p_inside = !p_inside;

				V edge = b - a;
				float t = System.Math.Clamp(V.Dot(p_point - a, edge) / System.Math.Max(edge.LengthSquared(), 1e-12f), 0, 1);
				V closest = a + edge * t;
				float distance = V.DistanceSquared(p_point, closest);
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = closest;
				}
			}
			return best;
		}

		// Distance along the unit direction to the collider, 0 from inside it, -1 for a miss.
		private static float Ray(Collider2D p_collider, V p_origin, V p_direction, float p_length)
		{
			if (p_collider._points == null)
			{
				V offset = p_origin - p_collider._centre;
				float along = V.Dot(offset, p_direction);
				float outside = offset.LengthSquared() - p_collider._radius * p_collider._radius;
				if (outside <= 0)
					return 0;
				float discriminant = along * along - outside;
				return along > 0 || discriminant < 0 ? -1 : -along - System.MathF.Sqrt(discriminant);
			}

			// A polygon off the ray's box is missed at once.
			V end = p_origin + p_direction * p_length;
			V low = V.Min(p_origin, end);
			V high = V.Max(p_origin, end);
			if (low.X > p_collider._max.X || low.Y > p_collider._max.Y || high.X < p_collider._min.X || high.Y < p_collider._min.Y)
				return -1;

			Closest(p_collider._points, p_origin, out bool inside);
			if (inside)
				return 0;

			float best = -1;
			for (int i = 0, j = p_collider._points.Length - 1; i < p_collider._points.Length; j = i++)
			{
				V a = p_collider._points[j];
				V edge = p_collider._points[i] - a;
				float denominator = Cross(p_direction, edge);
				if (System.Math.Abs(denominator) < 1e-9f)
					continue;
				float t = Cross(a - p_origin, edge) / denominator;
				float s = Cross(a - p_origin, p_direction) / denominator;
				if (t >= 0 && s >= 0 && s <= 1 && (best < 0 || t < best))
					best = t;
			}
			return best;
		}

		private static float Cross(V p_a, V p_b)
		{
			return p_a.X * p_b.Y - p_a.Y * p_b.X;
		}
	}
}
