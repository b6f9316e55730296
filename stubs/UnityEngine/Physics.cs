// Stand-in for the game engine's physics API: world-axis-aligned colliders, rigidbodies moved by their
// velocity, ray and sphere queries, trigger and collision messages, breakable joints.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int value) { LayerMask m = new LayerMask(); m.m_Mask = value; return m; }
	}

	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>World shape of a collider: an axis-aligned box, or a vertical capsule (a sphere when y0 == y1).</summary>
	internal struct Shape {
		public bool box;
		public Vector3 min, max, centre;
		public float x, z, y0, y1, r;
		public static Shape Box(Vector3 c, Vector3 half) {
			Shape s = new Shape(); s.box = true; s.centre = c; s.min = c - half; s.max = c + half; return s;
		}
		public static Shape Capsule(Vector3 c, float r, float halfSegment) {
			Shape s = new Shape(); s.centre = c; s.x = c.x; s.z = c.z; s.y0 = c.y - halfSegment; s.y1 = c.y + halfSegment; s.r = r; return s;
		}
	}

	public abstract class Collider : Component {
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal abstract Shape GetShape();
		internal Vector3 WorldCentre(Vector3 center) { return transform.position + Physics.Mul(center, transform.lossyScale); }
		internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		internal override Shape GetShape() {
			Vector3 s = Physics.Mul(size, transform.lossyScale);
			// The box stays aligned to the world axes and ignores the transform's rotation in this
			// stub; Unity rotates box colliders with their transform.
			return Shape.Box(WorldCentre(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f);
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal override Shape GetShape() {
			Vector3 l = transform.lossyScale;
			return Shape.Capsule(WorldCentre(center), radius * Math.Max(MaxAbs(l.x, l.y), Math.Abs(l.z)), 0f);
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		internal override Shape GetShape() {
			Vector3 l = transform.lossyScale;
			float r = radius * MaxAbs(l.x, l.z);
			return Shape.Capsule(WorldCentre(center), r, Math.Max(0f, height * Math.Abs(l.y) * 0.5f - r));
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true, isKinematic;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		/// <summary>Changes the velocity by the mode's rule and breaks joints on this body whose breakForce the force exceeds.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			float dt = Time.fixedDeltaTime;
			bool massFree = mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange;
			bool once = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange;
			if (!isKinematic)
				velocity += force * ((massFree ? 1f : 1f / mass) * (once ? 1f : dt));
			float applied = force.magnitude * (massFree ? mass : 1f) / (once ? dt : 1f);
			foreach (Joint joint in gameObject.GetComponents<Joint>()) {
				if (joint == null || joint.m_Broken || !(applied > joint.breakForce)) continue;
				joint.m_Broken = true;
				gameObject.SendMessageToAll("OnJointBreak", joint.breakForce);
				Object.Destroy(joint);
			}
		}
		/// <summary>
		/// The position is ignored in this stub, so no torque results; Unity also adds torque when
		/// the position is away from the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
	}

	public class Joint : Component {
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
		[NonSerialized] internal bool m_Broken;
	}
	public class FixedJoint : Joint { }

	public struct RaycastHit {
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		/// <summary>The transform of the rigidbody hit, or of the collider when it has none.</summary>
		public Transform transform { get { Rigidbody b = rigidbody; return b != null ? b.transform : m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct ContactPoint {
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision {
		internal Collider m_Collider;
		internal Rigidbody m_Body;
		internal Vector3 m_RelativeVelocity;
		internal ContactPoint[] m_Contacts;
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Body; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public static class Physics {
		public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;

		class Pair {
			public Collider a, b;
			public GameObject ga, gb, bodyA, bodyB;
			public Rigidbody ra, rb;
			public Vector3 ca, cb;
			public bool trigger;
		}
		// Pairs overlapping after the last step, keyed by the ordered instance ids and the trigger flag.
		static Dictionary<(int, int, bool), Pair> s_Pairs = new Dictionary<(int, int, bool), Pair>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
			RaycastHit hit; return Cast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
			return Cast(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
			RaycastHit hit; return Cast(ray.origin, ray.direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
			return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
			RaycastHit hit; return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
			return Cast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
		}

		/// <summary>Every enabled collider in the layer mask whose shape touches the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
			Shape sphere = Shape.Capsule(position, radius, 0f);
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
				if (Overlap(sphere, c.GetShape())) result.Add(c);
			return result.ToArray();
		}

		static List<Collider> Candidates(int layerMask, QueryTriggerInteraction qti) {
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && qti == QueryTriggerInteraction.Ignore))
					list.Add(c);
			return list;
		}

		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction qti) {
			hit = new RaycastHit();
			float length = direction.magnitude;
			if (length < 1e-6f) return false;
			direction = direction / length;
			bool found = false;
			foreach (Collider c in Candidates(layerMask, qti)) {
				float t; Vector3 n;
				if (!RayShape(origin, direction, c.GetShape(), out t, out n) || t > maxDistance || (found && t >= hit.m_Distance)) continue;
				found = true;
				hit.m_Point = origin + direction * t; hit.m_Normal = n; hit.m_Distance = t; hit.m_Collider = c;
			}
			return found;
		}

		/// <summary>Entry distance of a ray into a shape; a ray starting inside the shape does not hit it.</summary>
		static bool RayShape(Vector3 o, Vector3 d, Shape s, out float t, out Vector3 n) {
			t = 0f; n = Vector3.zero;
			if (s.box) {
				float[] O = { o.x, o.y, o.z }, D = { d.x, d.y, d.z }, A = { s.min.x, s.min.y, s.min.z }, B = { s.max.x, s.max.y, s.max.z };
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++) {
					if (Math.Abs(D[i]) < 1e-9f) {
						if (O[i] < A[i] || O[i] > B[i]) return false;
						continue;
					}
					float t1 = (A[i] - O[i]) / D[i], t2 = (B[i] - O[i]) / D[i];
					if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
					if (t1 > near) { near = t1; axis = i; }
					if (t2 < far) far = t2;
				}
				if (axis < 0 || near < 0f || near > far) return false;
				float[] N = new float[3];
				N[axis] = D[axis] > 0f ? -1f : 1f;
				t = near; n = new Vector3(N[0], N[1], N[2]);
				return true;
			}
			float ox = o.x - s.x, oz = o.z - s.z;
			if (ox * ox + oz * oz + Sq(Gap(o.y, o.y, s.y0, s.y1)) < s.r * s.r) return false;
			float best = float.PositiveInfinity;
			float a = d.x * d.x + d.z * d.z;
			if (a > 1e-12f) {
				float b = ox * d.x + oz * d.z, disc = b * b - a * (ox * ox + oz * oz - s.r * s.r);
				if (disc >= 0f) {
					float tc = (-b - (float)Math.Sqrt(disc)) / a, y = o.y + d.y * tc;
					if (tc >= 0f && y >= s.y0 && y <= s.y1) best = tc;
				}
			}
			SphereEntry(o, d, new Vector3(s.x, s.y0, s.z), s.r, ref best);
			SphereEntry(o, d, new Vector3(s.x, s.y1, s.z), s.r, ref best);
			if (float.IsPositiveInfinity(best)) return false;
			t = best;
			Vector3 p = o + d * t;
			n = (p - new Vector3(s.x, Math.Min(Math.Max(p.y, s.y0), s.y1), s.z)).normalized;
			return true;
		}

		static void SphereEntry(Vector3 o, Vector3 d, Vector3 c, float r, ref float best) {
			Vector3 oc = o - c;
			float b = oc.x * d.x + oc.y * d.y + oc.z * d.z, disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0f) return;
			float t = -b - (float)Math.Sqrt(disc);
			if (t >= 0f && t < best) best = t;
		}

		static bool Overlap(Shape a, Shape b) {
			if (a.box && b.box)
				return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
			if (a.box) { Shape x = a; a = b; b = x; }
			if (b.box)
				return Sq(Gap(a.x, a.x, b.min.x, b.max.x)) + Sq(Gap(a.y0, a.y1, b.min.y, b.max.y)) + Sq(Gap(a.z, a.z, b.min.z, b.max.z)) <= a.r * a.r;
			float dx = a.x - b.x, dz = a.z - b.z;
			return dx * dx + dz * dz + Sq(Gap(a.y0, a.y1, b.y0, b.y1)) <= Sq(a.r + b.r);
		}

		static float Gap(float a0, float a1, float b0, float b1) { return Math.Max(0f, Math.Max(a0, b0) - Math.Min(a1, b1)); }
		static float Sq(float v) { return v * v; }
		internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		/// <summary>One fixed step: moves non-kinematic bodies by their velocity, then sends trigger and collision messages.</summary>
		internal static void Simulate(float dt) {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (!body.isKinematic) body.transform.position += body.velocity * dt;

			List<Collider> cols = new List<Collider>();
			List<Shape> shapes = new List<Shape>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) { cols.Add(c); shapes.Add(c.GetShape()); bodies.Add(c.attachedRigidbody); }

			Dictionary<(int, int, bool), Pair> now = new Dictionary<(int, int, bool), Pair>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Rigidbody ri = bodies[i], rj = bodies[j];
					if ((ri == null && rj == null) || (ri != null && ReferenceEquals(ri, rj)) || ReferenceEquals(cols[i].gameObject, cols[j].gameObject)) continue;
					bool trigger = cols[i].isTrigger || cols[j].isTrigger;
					// Solid contacts need a body that the simulation moves.
					if (!trigger && (ri == null || ri.isKinematic) && (rj == null || rj.isKinematic)) continue;
					if (!Overlap(shapes[i], shapes[j])) continue;
					Pair p = new Pair();
					p.a = cols[i]; p.b = cols[j]; p.ga = p.a.gameObject; p.gb = p.b.gameObject; p.ra = ri; p.rb = rj;
					p.bodyA = ri != null ? ri.gameObject : null; p.bodyB = rj != null ? rj.gameObject : null;
					p.ca = shapes[i].centre; p.cb = shapes[j].centre; p.trigger = trigger;
					int ia = p.a.GetInstanceID(), ib = p.b.GetInstanceID();
					now[(Math.Min(ia, ib), Math.Max(ia, ib), trigger)] = p;
				}

			Dictionary<(int, int, bool), Pair> before = s_Pairs;
			s_Pairs = now;
			foreach (KeyValuePair<(int, int, bool), Pair> kv in now) {
				Pair p = kv.Value;
				bool entered = !before.Remove(kv.Key);
				if (p.trigger) {
					string message = entered ? "OnTriggerEnter" : "OnTriggerStay";
					Send(p.ga, p.bodyA, message, p.b);
					Send(p.gb, p.bodyB, message, p.a);
				} else if (entered) {
					Send(p.ga, p.bodyA, "OnCollisionEnter", MakeCollision(p.a, p.ra, p.ca, p.b, p.rb, p.cb));
					Send(p.gb, p.bodyB, "OnCollisionEnter", MakeCollision(p.b, p.rb, p.cb, p.a, p.ra, p.ca));
				}
			}
			foreach (Pair p in before.Values)
				if (p.trigger) {
					Send(p.ga, p.bodyA, "OnTriggerExit", p.b);
					Send(p.gb, p.bodyB, "OnTriggerExit", p.a);
				}
		}

		static Collision MakeCollision(Collider self, Rigidbody selfBody, Vector3 selfCentre, Collider other, Rigidbody otherBody, Vector3 otherCentre) {
			Vector3 normal = (selfCentre - otherCentre).normalized;
			if (normal.sqrMagnitude == 0f) normal = Vector3.up;
			ContactPoint contact = new ContactPoint();
			contact.m_Point = (selfCentre + otherCentre) * 0.5f; contact.m_Normal = normal; contact.m_This = self; contact.m_Other = other;
			Collision c = new Collision();
			c.m_Collider = other; c.m_Body = otherBody; c.m_Contacts = new ContactPoint[] { contact };
			c.m_RelativeVelocity = (otherBody != null ? otherBody.velocity : Vector3.zero) - (selfBody != null ? selfBody.velocity : Vector3.zero);
			return c;
		}

		/// <summary>Sends to the collider's object and, when different, to its rigidbody's object; gone or inactive objects get nothing.</summary>
		static void Send(GameObject go, GameObject bodyGo, string message, object arg) {
			if (go != null && go.activeInHierarchy) go.SendMessageToAll(message, arg);
			if (bodyGo != null && !ReferenceEquals(bodyGo, go) && bodyGo.activeInHierarchy) bodyGo.SendMessageToAll(message, arg);
		}

		internal static void ResetState() {
			s_Pairs.Clear();
		}
	}
}
