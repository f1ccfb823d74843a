/*
 * Stand-in for the game engine's Transform (UnityEngine): position, rotation and scale kept local
 * to the parent, with world values worked out through the parent chain. Not the engine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 local_position;
		Quaternion local_rotation = Quaternion.identity;
		Vector3 local_scale = Vector3.one;
		Transform parent_transform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get { return parent_transform; } set { SetParent(value, true); } }
		public Transform root { get { return parent_transform == null ? this : parent_transform.root; } }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		/// <summary>
		/// Matches only direct children by exact name; Unity's Find also follows a slash-separated
		/// path such as "a/b", which finds nothing in this stub.
		/// </summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }

		/// <summary>
		/// Keeps world position and rotation but leaves localScale as it is, so world scale changes
		/// under a scaled parent; Unity also adjusts scale when worldPositionStays is true.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool was_active = gameObject.activeInHierarchy;
			parent_transform?.children.Remove(this);
			parent_transform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			if (!was_active && gameObject.activeInHierarchy) Engine.Activate(gameObject);
			else if (was_active && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
		}

		public Vector3 localPosition { get { return local_position; } set { local_position = value; } }
		public Vector3 localScale { get { return local_scale; } set { local_scale = value; } }
		public Vector3 localEulerAngles { get { return local_rotation.eulerAngles; } set { local_rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parent_transform == null ? local_scale : Vector3.Scale(parent_transform.lossyScale, local_scale); } }

		public Vector3 position
		{
			get { return parent_transform == null ? local_position : parent_transform.TransformPoint(local_position); }
			set { local_position = parent_transform == null ? value : parent_transform.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent_transform == null ? local_rotation : parent_transform.rotation * local_rotation; }
			set { local_rotation = parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		/// <summary>Turns by Euler angles about the object's own axes.</summary>
		public void Rotate(Vector3 euler) { local_rotation = local_rotation * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 point)
		{
			Vector3 d = point - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}
	}
}
