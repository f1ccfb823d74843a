/*
 * Stand-in for the game engine's physics (UnityEngine): colliders with world bounds, rigidbodies
 * that hold a pose and a velocity, joints that carry their connected body along, and ray and
 * sphere queries over the colliders' bounds. There is no simulated gravity or collision; trigger
 * contacts are handed in by the host (Physics.Contact), and a body lying in a moving body's trigger
 * box rides with it. Not the engine.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					b.Encapsulate(transform.TransformPoint(corner));
				}
				return b;
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public Vector3 centerOfMass;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public struct SoftJointLimit
	{
		public float limit;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true;
		public Vector3 connectedAnchor;
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit swing1Limit, swing2Limit, highTwistLimit, lowTwistLimit;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		static IEnumerable<Collider> Colliders(int mask)
		{
			return Engine.AllObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Colliders(layerMask).Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders(layerMask))
			{
				float t = Enter(c.bounds, origin, d);
				if (t >= 0 && t <= maxDistance && t < hitInfo.distance)
					hitInfo = new RaycastHit { distance = t, point = origin + d * t, collider = c };
			}
			return hitInfo.collider != null;
		}

		/// <summary>Distance along the ray to where it enters the box, or -1 when it misses.</summary>
		static float Enter(Bounds b, Vector3 o, Vector3 d)
		{
			float near = 0, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < lo[i] || os[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far) return -1;
			}
			return near;
		}

		/// <summary>Host side: the two objects' colliders start (or stop) touching, so each object,
		/// and the body its collider belongs to, is sent OnTriggerEnter (or OnTriggerExit) with the
		/// other's collider.</summary>
		public static void Contact(GameObject a, GameObject b, bool enter = true)
		{
			Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
			string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
			Send(a, ca, cb, message);
			Send(b, cb, ca, message);
		}

		static void Send(GameObject g, Collider own, Collider other, string message)
		{
			g.SendMessage(message, other);
			Rigidbody body = own?.attachedRigidbody;
			if (body != null && body.gameObject != g) body.gameObject.SendMessage(message, other);
		}

		static Dictionary<BoxCollider, (Bounds bounds, Vector3 position, Quaternion rotation)> last_loads = new Dictionary<BoxCollider, (Bounds, Vector3, Quaternion)>();

		/// <summary>Moves each joint's connected body to the joint's anchor; a body that lay in a
		/// trigger box of another body at the last step rides with that box, as contacts carry it.</summary>
		internal static void Step()
		{
			GameObject[] live = Engine.AllObjects().Where(g => g.activeInHierarchy).ToArray();
			foreach (Joint j in live.SelectMany(g => g.GetComponents<Joint>()))
			{
				if (j.connectedBody != null) j.connectedBody.position = j.transform.TransformPoint(j.anchor);
			}
			BoxCollider[] loads = live.SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled && b.isTrigger && b.attachedRigidbody != null).ToArray();
			foreach (BoxCollider box in loads.Where(b => last_loads.ContainsKey(b)))
			{
				var last = last_loads[box];
				Quaternion turn = box.transform.rotation * Quaternion.Inverse(last.rotation);
				foreach (Rigidbody body in live.SelectMany(g => g.GetComponents<Rigidbody>()).Where(r => r.transform.root != box.transform.root && last.bounds.Contains(r.position)))
				{
					body.position = box.transform.position + turn * (body.position - last.position);
					body.rotation = turn * body.rotation;
				}
			}
			last_loads = loads.ToDictionary(b => b, b => (b.bounds, b.transform.position, b.transform.rotation));
		}
	}
}
