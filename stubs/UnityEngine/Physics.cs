// Stand-in for the engine's physics, kept plain: exact ray tests, world bounds for overlaps, triggers,
// a character controller that is pushed out of what it overlaps, and rigidbodies with gravity and drag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	internal struct Bounds
	{
		public Vector3 min, max;

		public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }

		public Vector3 center { get { return (min + max) * 0.5f; } }
		public Vector3 extents { get { return (max - min) * 0.5f; } }

		public static Bounds Around(IEnumerable<Vector3> points)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			foreach (Vector3 p in points)
			{
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			return new Bounds(lo, hi);
		}

		public bool Intersects(Bounds o)
		{
			return min.x < o.max.x && max.x > o.min.x && min.y < o.max.y && max.y > o.min.y && min.z < o.max.z && max.z > o.min.z;
		}

		/// <summary>The shortest move that takes this box out of the other, along one axis.</summary>
		public Vector3 PushOutOf(Bounds o)
		{
			Vector3 best = Vector3.zero;
			float bestDepth = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float up = o.max[axis] - min[axis], down = max[axis] - o.min[axis];
				float depth = Math.Min(up, down);
				if (depth >= bestDepth) continue;
				bestDepth = depth;
				best = Vector3.zero;
				best[axis] = up < down ? up : -down;
			}
			return best;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>The rigidbody's transform when there is one, else the collider's.</summary>
		public Transform transform { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		/// <summary>
		/// Only contacts is filled, with a single contact whose normal comes from world bounds. The
		/// Collision in Unity also carries contact points, relative velocity, the other collider
		/// and more.
		/// </summary>
		public ContactPoint[] contacts { get; internal set; }
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>Its own rigidbody or the nearest ancestor's.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.rigidbody;
					if (r) return r;
				}
				return null;
			}
		}

		internal bool Live { get { return Alive(this) && enabled && gameObject.activeInHierarchy && !gameObject.m_IsAsset; } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, transform.position); }

		/// <summary>The moves that take a box (asked for anew after each move) out of this collider: bounds
		/// against bounds along the shallowest axis; a mesh pushes along each triangle's normal.</summary>
		internal virtual IEnumerable<Vector3> PushesOut(Func<Bounds> box)
		{
			Bounds b = box(), mine = WorldBounds();
			if (b.Intersects(mine)) yield return b.PushOutOf(mine);
		}

		/// <summary>Ray parameter and normal of the entry point; no hit when the ray starts inside.</summary>
		internal virtual bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			return false;
		}

		internal static bool IntersectBox(Transform t, Vector3 center, Vector3 half, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 o = t.InverseTransformPoint(origin) - center;
			Vector3 d = t.InverseTransformPoint(origin + direction) - center - o;
			if (!Slabs(o, d, half, out distance, out normal)) return false;
			normal = (t.rotation * Transform.Divide(normal, t.lossyScale)).normalized;
			return true;
		}

		/// <summary>A ray from o along d against the box of that half size about the origin: the entry's ray
		/// parameter and face normal; no hit when the ray starts inside.</summary>
		internal static bool Slabs(Vector3 o, Vector3 d, Vector3 half, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axisIn = -1;
			float signIn = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-12f)
				{
					if (o[axis] < -half[axis] || o[axis] > half[axis]) return false;
					continue;
				}
				float t1 = (-half[axis] - o[axis]) / d[axis], t2 = (half[axis] - o[axis]) / d[axis];
				float sign = -1f;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1f; }
				if (t1 > tmin) { tmin = t1; axisIn = axis; signIn = sign; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axisIn < 0 || tmin < -1e-5f || tmax < 0) return false;
			normal[axisIn] = signIn;
			distance = Math.Max(tmin, 0f);
			return true;
		}

		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 half)
		{
			List<Vector3> corners = new List<Vector3>();
			for (int i = 0; i < 8; i++)
				corners.Add(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z)));
			return Bounds.Around(corners);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds() { return BoxBounds(transform, center, size * 0.5f); }

		internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			return IntersectBox(transform, center, size * 0.5f, origin, direction, out distance, out normal);
		}
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// Here the center stays at zero and the radius at 0.5, because neither can be set. In
		/// Unity, both SphereCollider.center and SphereCollider.radius can be set.
		/// </summary>
		public Vector3 center { get; }
		public float radius { get; } = 0.5f;

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		internal override Bounds WorldBounds()
		{
			Vector3 c = transform.TransformPoint(center), r = Vector3.one * WorldRadius;
			return new Bounds(c - r, c + r);
		}

		internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center), oc = origin - c;
			float r = WorldRadius, b = Vector3.Dot(oc, direction), q = oc.sqrMagnitude - r * r;
			if (q < 0) return false;
			float disc = b * b - q;
			if (disc < 0) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0) return false;
			distance = t;
			normal = (origin + direction * t - c).normalized;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		IEnumerable<Vector3[]> WorldTriangles()
		{
			if (!sharedMesh) yield break;
			Vector3[] v = sharedMesh.m_Vertices;
			int[] tri = sharedMesh.m_Triangles;
			for (int i = 0; i + 2 < tri.Length; i += 3)
				yield return new[] { transform.TransformPoint(v[tri[i]]), transform.TransformPoint(v[tri[i + 1]]), transform.TransformPoint(v[tri[i + 2]]) };
		}

		internal override Bounds WorldBounds()
		{
			List<Vector3> points = new List<Vector3>();
			foreach (Vector3[] t in WorldTriangles()) points.AddRange(t);
			return points.Count == 0 ? base.WorldBounds() : Bounds.Around(points);
		}

		internal override IEnumerable<Vector3> PushesOut(Func<Bounds> box)
		{
			foreach (Vector3[] t in WorldTriangles())
			{
				Bounds b = box();
				Vector3 n = Vector3.Cross(t[1] - t[0], t[2] - t[0]).normalized;
				if (n == Vector3.zero || !b.Intersects(Bounds.Around(t)) || !Overlaps(b, t, n)) continue;
				Vector3 c = b.center, e = b.extents;
				float side = Vector3.Dot(n, c - t[0]);
				if (side < 0) { n = -n; side = -side; }
				float depth = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z) - side;
				if (depth > 0) yield return n * depth;
			}
		}

		/// <summary>Separating-axis test of a box and a triangle.</summary>
		static bool Overlaps(Bounds b, Vector3[] tri, Vector3 normal)
		{
			Vector3 c = b.center, e = b.extents;
			Vector3[] v = { tri[0] - c, tri[1] - c, tri[2] - c };
			Vector3[] edges = { v[1] - v[0], v[2] - v[1], v[0] - v[2] };
			Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
			List<Vector3> tests = new List<Vector3>(axes) { normal };
			foreach (Vector3 a in axes)
				foreach (Vector3 edge in edges) tests.Add(Vector3.Cross(a, edge));
			foreach (Vector3 axis in tests)
			{
				if (axis.sqrMagnitude < 1e-12f) continue;
				float p0 = Vector3.Dot(v[0], axis), p1 = Vector3.Dot(v[1], axis), p2 = Vector3.Dot(v[2], axis);
				float r = e.x * Math.Abs(axis.x) + e.y * Math.Abs(axis.y) + e.z * Math.Abs(axis.z);
				if (Math.Min(p0, Math.Min(p1, p2)) >= r || Math.Max(p0, Math.Max(p1, p2)) <= -r) return false;
			}
			return true;
		}

		/// <summary>The nearest triangle the ray crosses, either face.</summary>
		internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = float.MaxValue;
			normal = Vector3.zero;
			foreach (Vector3[] t in WorldTriangles())
			{
				Vector3 e1 = t[1] - t[0], e2 = t[2] - t[0], p = Vector3.Cross(direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f) continue;
				Vector3 s = origin - t[0];
				float u = Vector3.Dot(s, p) / det;
				if (u < 0 || u > 1) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Vector3.Dot(direction, q) / det;
				if (v < 0 || u + v > 1) continue;
				float d = Vector3.Dot(e2, q) / det;
				if (d < 0 || d >= distance) continue;
				distance = d;
				normal = Vector3.Cross(e1, e2).normalized;
				// A hit on the back of a triangle counts here too, and its normal is turned to
				// face the ray. By default, Unity's queries skip the back faces of mesh colliders.
				if (Vector3.Dot(normal, direction) > 0) normal = -normal;
			}
			return distance < float.MaxValue;
		}
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// The center stays at zero here because it can't be set, while Unity's
		/// CharacterController.center can. Radius and height can be set, as in Unity.
		/// </summary>
		public Vector3 center { get; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool isGrounded { get; private set; }

		Vector3 Half
		{
			get { Vector3 s = transform.lossyScale; return new Vector3(radius * Math.Abs(s.x), height * 0.5f * Math.Abs(s.y), radius * Math.Abs(s.z)); }
		}

		/// <summary>
		/// The controller is treated as an axis-aligned box as tall as height and as wide as twice
		/// the radius, scaled by lossyScale. Unity uses a capsule, so rounded edges and slopes
		/// behave differently here.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			Vector3 c = transform.TransformPoint(center), h = Half;
			return new Bounds(c - h, c + h);
		}

		internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Bounds b = WorldBounds();
			return Slabs(origin - b.center, direction, b.extents, out distance, out normal);
		}

		/// <summary>Moves, then is pushed out of each solid collider it overlaps along the shallowest axis; every
		/// contact is reported to the controller's scripts.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			// The whole motion is applied at once, and only afterwards is the controller pushed
			// out of whatever it overlaps. So a motion longer than a thin collider can carry it
			// straight through. Unity sweeps the capsule along the motion and slides it along what
			// it meets.
			transform.position += motion;
			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			foreach (Collider other in Physics.Solids())
			{
				if (other == this || Physics.Ignored(this, other)) continue;
				foreach (Vector3 push in other.PushesOut(WorldBounds))
				{
					transform.position += push;
					Vector3 n = push.normalized;
					if (n.y > 0.7f) flags |= CollisionFlags.Below;
					else if (n.y < -0.7f) flags |= CollisionFlags.Above;
					else flags |= CollisionFlags.Sides;
					hits.Add(new ControllerColliderHit { collider = other, normal = n, moveDirection = motion.normalized });
				}
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit hit in hits)
				World.Message(new[] { gameObject }, "OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public float drag { get; set; }
		/// <summary>
		/// Mass is fixed at 1 here, while Unity lets Rigidbody.mass be set. AddForce therefore
		/// changes velocity by force times dt.
		/// </summary>
		public float mass { get; } = 1f;
		[NonSerialized] internal Vector3 m_Force;

		/// <summary>Applied over the next physics step.</summary>
		public void AddForce(Vector3 force) { m_Force += force; }

		internal IEnumerable<Collider> OwnColliders()
		{
			foreach (Component c in gameObject.GetComponentsInChildren(typeof(Collider)))
				if (((Collider)c).attachedRigidbody == this) yield return (Collider)c;
		}

		/// <summary>From the centre of its first collider along the direction, past its own colliders, triggers
		/// and the layers the host's matrix keeps it from colliding with.</summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			Vector3 origin = transform.position;
			foreach (Collider c in OwnColliders()) { origin = c.WorldBounds().center; break; }
			List<Collider> own = new List<Collider>(OwnColliders());
			return Physics.Cast(origin, direction.normalized, distance, -1, c => !c.isTrigger && !own.Contains(c) && !Physics.LayersIgnored(gameObject.layer, c.gameObject.layer), out hitInfo);
		}

		internal void Step(float dt)
		{
			if (isKinematic) { m_Force = Vector3.zero; return; }
			Vector3 v = velocity;
			if (useGravity) v += Physics.gravity * dt;
			v += m_Force / (mass <= 0 ? 1f : mass) * dt;
			m_Force = Vector3.zero;
			v *= Mathf.Clamp01(1f - drag * dt);
			velocity = v;
			transform.position += v * dt;
			Vector3 w = angularVelocity;
			if (!freezeRotation && w.sqrMagnitude > 1e-12f)
				transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Scripts can't read or set gravity here because it is internal. In Unity, Physics.gravity
		/// is a public property.
		/// </summary>
		internal static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();
		static readonly int[] s_LayerMatrix = new int[32];
		static Dictionary<long, KeyValuePair<Collider, Collider>> s_Triggers = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> s_Contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		internal static void Clear()
		{
			s_IgnoredPairs.Clear();
			s_Triggers.Clear();
			s_Contacts.Clear();
		}

		internal static void ResetLayers() { Array.Clear(s_LayerMatrix, 0, 32); }

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (!collider1 || !collider2) return;
			if (ignore) s_IgnoredPairs.Add(Key(collider1, collider2));
			else s_IgnoredPairs.Remove(Key(collider1, collider2));
		}

		/// <summary>The host's layer collision matrix.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) { s_LayerMatrix[layer1] |= 1 << layer2; s_LayerMatrix[layer2] |= 1 << layer1; }
			else { s_LayerMatrix[layer1] &= ~(1 << layer2); s_LayerMatrix[layer2] &= ~(1 << layer1); }
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			return s_IgnoredPairs.Contains(Key(a, b)) || LayersIgnored(a.gameObject.layer, b.gameObject.layer);
		}

		internal static bool LayersIgnored(int a, int b) { return (s_LayerMatrix[a & 31] & (1 << (b & 31))) != 0; }

		static IEnumerable<Collider> Live()
		{
			foreach (Collider c in World.SceneComponents<Collider>())
				if (c.Live) yield return c;
		}

		internal static IEnumerable<Collider> Solids()
		{
			foreach (Collider c in Live())
				if (!c.isTrigger) yield return c;
		}

		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask, Predicate<Collider> accept, out RaycastHit hit)
		{
			foreach (RaycastHit h in CastAll(origin, direction, maxDistance, mask))
				if (accept == null || accept(h.collider)) { hit = h; return true; }
			hit = new RaycastHit();
			return false;
		}

		static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float maxDistance, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			direction = direction.normalized;
			if (direction == Vector3.zero) return hits;
			foreach (Collider c in Live())
			{
				if ((mask & (1 << (c.gameObject.layer & 31))) == 0) continue;
				float d;
				Vector3 n;
				if (!c.Intersect(origin, direction, out d, out n) || d > maxDistance) continue;
				Rigidbody body = c.attachedRigidbody;
				hits.Add(new RaycastHit { point = origin + direction * d, normal = n, distance = d, collider = c, transform = body ? body.transform : c.transform });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(origin, direction, distance, layerMask, null, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, distance, layerMask, null, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, distance, layerMask, null, out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layermask)
		{
			return CastAll(origin, direction, distance, layermask).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }

		/// <summary>Colliders whose world bounds reach into the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			// The sphere is tested against each collider's axis-aligned world bounds, not its
			// exact shape. This can report a collider that Unity, which tests the real shape,
			// would leave out.
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << (c.gameObject.layer & 31))) == 0) continue;
				Bounds b = c.WorldBounds();
				Vector3 nearest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				if ((nearest - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>One physics step after FixedUpdate: bodies move and are pushed out, then the trigger pairs
		/// are told Enter, Stay or Exit.</summary>
		internal static void Step(float dt)
		{
			Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			foreach (Rigidbody body in World.SceneComponents<Rigidbody>())
			{
				if (!body.gameObject.activeInHierarchy || body.isKinematic) continue;
				body.Step(dt);
				Resolve(body, contacts);
			}
			Report(s_Contacts, contacts, "OnCollision", true);
			s_Contacts = contacts;

			Dictionary<long, KeyValuePair<Collider, Collider>> triggers = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			List<Collider> live = new List<Collider>(Live());
			Bounds[] bounds = live.ConvertAll(c => c.WorldBounds()).ToArray();
			Rigidbody[] bodies = live.ConvertAll(c => c.attachedRigidbody).ToArray();
			for (int i = 0; i < live.Count; i++)
			{
				Collider t = live[i];
				if (!t.isTrigger) continue;
				for (int j = 0; j < live.Count; j++)
				{
					Collider c = live[j];
					if (i == j || !bounds[i].Intersects(bounds[j]) || Ignored(t, c)) continue;
					Rigidbody tr = bodies[i], cr = bodies[j];
					if (!(tr || cr || t is CharacterController || c is CharacterController) || (tr && tr == cr)) continue;
					triggers[Key(t, c)] = new KeyValuePair<Collider, Collider>(t, c);
				}
			}
			Report(s_Triggers, triggers, "OnTrigger", false);
			s_Triggers = triggers;
		}

		static void Resolve(Rigidbody body, Dictionary<long, KeyValuePair<Collider, Collider>> contacts)
		{
			List<Collider> own = new List<Collider>(body.OwnColliders());
			foreach (Collider mine in own)
			{
				if (!mine.Live || mine.isTrigger) continue;
				foreach (Collider other in Solids())
				{
					if (own.Contains(other) || Ignored(mine, other)) continue;
					foreach (Vector3 push in other.PushesOut(mine.WorldBounds))
					{
						body.transform.position += push;
						Vector3 n = push.normalized;
						float into = Vector3.Dot(body.velocity, n);
						if (into < 0) body.velocity -= n * into;
						contacts[Key(mine, other)] = new KeyValuePair<Collider, Collider>(mine, other);
					}
				}
			}
		}

		/// <summary>Enter for new pairs, Stay for kept ones, Exit for pairs gone, to both sides (and to a
		/// rigidbody's object when it is not the collider's).</summary>
		static void Report(Dictionary<long, KeyValuePair<Collider, Collider>> before, Dictionary<long, KeyValuePair<Collider, Collider>> now, string prefix, bool collision)
		{
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> e in now)
				Tell(e.Value.Key, e.Value.Value, prefix + (before.ContainsKey(e.Key) ? "Stay" : "Enter"), collision);
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> e in before)
				if (!now.ContainsKey(e.Key)) Tell(e.Value.Key, e.Value.Value, prefix + "Exit", collision);
		}

		static void Tell(Collider a, Collider b, string message, bool collision)
		{
			TellSide(a, b, message, collision);
			TellSide(b, a, message, collision);
		}

		static void TellSide(Collider receiver, Collider other, string message, bool collision)
		{
			if (!Object.Alive(receiver) || !Object.Alive(other)) return;
			object arg = other;
			if (collision)
			{
				Bounds mine = receiver.WorldBounds(), theirs = other.WorldBounds();
				Vector3 n = mine.PushOutOf(theirs);
				if (n == Vector3.zero) n = mine.center - theirs.center;
				arg = new Collision { contacts = new[] { new ContactPoint { normal = n.normalized } } };
			}
			List<GameObject> to = new List<GameObject> { receiver.gameObject };
			Rigidbody body = receiver.attachedRigidbody;
			if (body && body.gameObject != receiver.gameObject) to.Add(body.gameObject);
			World.Message(to, message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The collider under the pointer gets OnMouseDown when the host presses a mouse button.</summary>
		internal static void MouseDown()
		{
			if (!Input.AnyMouseDown) return;
			Camera cam = Camera.main;
			if (!cam) return;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Cast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers, null, out hit))
				World.Message(new[] { hit.collider.gameObject }, "OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
