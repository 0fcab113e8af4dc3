// Stand-in for the Unity engine's physics (UnityEngine): axis-aligned box colliders with trigger
// messages, raycasts against solid boxes, and bodies moved by their wheels. No gravity, no collision
// response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The box stays axis-aligned in world space and ignores the object's rotation, whereas
		/// Unity's BoxCollider turns with its transform.
		/// </summary>
		internal (Vector3 min, Vector3 max) Bounds()
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
			return (c - half, c + half);
		}
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;

		/// <summary>
		/// Gives the wheel object's own position and only the steer turn, while Unity's pose also
		/// follows suspension travel and wheel spin.
		/// </summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		public float mass = 1;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> Boxes()
		{
			var list = new List<BoxCollider>();
			foreach (var c in Engine.components)
				if (c is BoxCollider b && Live(b)) list.Add(b);
			return list;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			var hits = RaycastAll(origin, direction, maxDistance);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		// Solid boxes along the ray, nearest first; a box holding the origin is not hit.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (var b in Boxes())
			{
				// Triggers are always skipped here, while Unity's raycasts hit trigger colliders
				// by default.
				if (b.isTrigger) continue;
				var (min, max) = b.Bounds();
				float near = 0, far = maxDistance;
				bool inside = true;
				for (int axis = 0; axis < 3 && near <= far; axis++)
				{
					float o = Axis(origin, axis), v = Axis(d, axis), lo = Axis(min, axis), hi = Axis(max, axis);
					if (o < lo || o > hi) inside = false;
					if (Math.Abs(v) < 1e-8f)
					{
						if (o < lo || o > hi) far = -1;
						continue;
					}
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (!inside && near <= far)
					hits.Add(new RaycastHit { point = origin + d * near, distance = near, collider = b });
			}
			// Sorted nearest first here; Unity's RaycastAll returns its hits in no guaranteed
			// order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		// One physics step: wheeled bodies move, then trigger messages for the boxes that overlap.
		internal static void Step()
		{
			foreach (var c in Engine.components.ToArray())
				if (c is Rigidbody rb && !rb.destroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy) Drive(rb);

			var boxes = Boxes();
			var bounds = boxes.ConvertAll(b => b.Bounds());
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					// Overlaps count without any Rigidbody here, unlike Unity, where one collider
					// of the pair needs a Rigidbody for trigger messages.
					if (!boxes[i].isTrigger && !boxes[j].isTrigger) continue;
					var (a, b) = (bounds[i], bounds[j]);
					if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z)
					{
						var pair = (boxes[i], boxes[j]);
						now.Add(pair);
						Message(touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair);
					}
				}
			foreach (var pair in touching)
				if (!now.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)) Message("OnTriggerExit", pair);
			touching = now;
		}

		static bool Live(BoxCollider b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void Message(string name, (BoxCollider a, BoxCollider b) pair)
		{
			Tell(name, pair.a, pair.b);
			Tell(name, pair.b, pair.a);
		}

		// To the scripts on the collider's object and on the object of the Rigidbody above it.
		static void Tell(string name, BoxCollider to, BoxCollider other)
		{
			var targets = new List<GameObject> { to.gameObject };
			for (var t = to.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null)
				{
					if (t.gameObject != to.gameObject) targets.Add(t.gameObject);
					break;
				}
			foreach (var go in targets)
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && Live(to) && Live(other)) Engine.Send(mb, name, other);
		}

		// Wheels push the body along its heading; the front wheels' steer angle turns it.
		static void Drive(Rigidbody rb)
		{
			var wheels = new List<WheelCollider>();
			rb.gameObject.CollectInChildren(wheels);
			if (wheels.Count == 0) return;
			Transform t = rb.transform;
			float dt = Time.fixedDeltaTime, motor = 0, brake = 0, steer = 0, front = 0, rear = 0;
			int fronts = 0;
			foreach (var w in wheels)
			{
				motor += w.motorTorque;
				brake += w.brakeTorque;
				float z = t.InverseTransformPoint(w.transform.position).z;
				if (z > 0) { steer += w.steerAngle; front += z; fronts++; }
				else rear += z;
			}
			float grip = rb.mass * wheels[0].radius;
			float speed = Vector3.Dot(rb.velocity, t.forward) + motor / grip * dt;
			float slow = brake / grip * dt;
			speed = speed > 0 ? Math.Max(0, speed - slow) : Math.Min(0, speed + slow);
			float wheelbase = fronts > 0 && fronts < wheels.Count ? front / fronts - rear / (wheels.Count - fronts) : 0;
			if (wheelbase > 0)
			{
				float yaw = speed * MathF.Tan(steer / fronts * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt;
				t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
			}
			rb.velocity = t.forward * speed;
			t.position += rb.velocity * dt;
		}
	}
}
