// Stand-in for the Unity engine: plain physics (Rigidbody integration, box overlap tests, trigger and collision messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public Vector3 inertiaTensor { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		/// <summary>
		/// The velocity changes at once here, while Unity applies added forces and torques during
		/// the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += Change(force, mode, new Vector3(mass, mass, mass));
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			angularVelocity += Change(torque, mode, inertiaTensor);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - this.position, force), mode);
		}

		static Vector3 Change(Vector3 f, ForceMode mode, Vector3 m)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force:
					return Per(f, m) * dt;
				case ForceMode.Acceleration:
					return f * dt;
				case ForceMode.Impulse:
					return Per(f, m);
				default:
					return f;
			}
		}

		static Vector3 Per(Vector3 f, Vector3 m)
		{
			return new Vector3(m.x == 0f ? 0f : f.x / m.x, m.y == 0f ? 0f : f.y / m.y, m.z == 0f ? 0f : f.z / m.z);
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				return;
			}
			if (useGravity)
			{
				velocity += new Vector3(0f, -9.81f, 0f) * dt;
			}
			// Velocity and angular velocity are never damped here, while a Unity Rigidbody has
			// drag and angular drag, with angular drag at 0.05 by default.
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f)
			{
				transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
			}
		}
	}

	public class Collider : Component
	{
		public bool isTrigger { get; set; }
		public bool enabled { get; set; } = true;

		// Half the size of the world box, before any scale.
		internal virtual Vector3 HalfSize(Vector3 scale)
		{
			return Vector3.zero;
		}

		// The Rigidbody on this object or the nearest parent.
		internal Rigidbody Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Rigidbody rb = t.GetComponent<Rigidbody>();
				if (rb != null)
				{
					return rb;
				}
			}
			return null;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 HalfSize(Vector3 scale)
		{
			return new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) / 2f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override Vector3 HalfSize(Vector3 scale)
		{
			float r = Math.Abs(radius) * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			return new Vector3(r, r, r);
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}

	// One fixed step: integrate the bodies, then test every pair of colliders for overlap.
	internal static class PhysicsStep
	{
		class Box
		{
			public Collider col;
			public Rigidbody body;
			public Vector3 center;
			public Vector3 half;
		}

		static Dictionary<long, Box[]> triggers = new Dictionary<long, Box[]>();
		static Dictionary<long, Box[]> contacts = new Dictionary<long, Box[]>();

		internal static void Clear()
		{
			triggers.Clear();
			contacts.Clear();
		}

		internal static void Step(float dt)
		{
			List<Box> boxes = new List<Box>();
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					Rigidbody rb = c as Rigidbody;
					if (rb != null)
					{
						rb.Integrate(dt);
					}
				}
			}
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled)
					{
						Box b = new Box();
						b.col = col;
						b.body = col.Body();
						b.center = col.transform.position;
						b.half = col.HalfSize(col.transform.lossyScale);
						boxes.Add(b);
					}
				}
			}
			Dictionary<long, Box[]> nowTriggers = new Dictionary<long, Box[]>();
			Dictionary<long, Box[]> nowContacts = new Dictionary<long, Box[]>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Box a = boxes[i];
					Box b = boxes[j];
					if ((a.body == null && b.body == null) || (a.body != null && (object)a.body == b.body))
					{
						continue;
					}
					// Every collider is tested as a box aligned with the world axes, so rotation
					// is ignored and a sphere counts as the cube around it; overlapping bodies are
					// never pushed apart, while Unity tests the real shapes and resolves the
					// contact.
					if (!Overlap(a, b) || IsAncestor(a.col.transform, b.col.transform) || IsAncestor(b.col.transform, a.col.transform))
					{
						continue;
					}
					long key = Key(a.col, b.col);
					if (a.col.isTrigger || b.col.isTrigger)
					{
						nowTriggers[key] = new Box[] { a, b };
					}
					else if ((a.body != null && !a.body.isKinematic) || (b.body != null && !b.body.isKinematic))
					{
						nowContacts[key] = new Box[] { a, b };
					}
				}
			}
			Dictionary<long, Box[]> before = triggers;
			Dictionary<long, Box[]> beforeContacts = contacts;
			triggers = nowTriggers;
			contacts = nowContacts;
			foreach (KeyValuePair<long, Box[]> p in nowTriggers)
			{
				if (!before.ContainsKey(p.Key))
				{
					Send(p.Value[0].col, "OnTriggerEnter", p.Value[1].col);
					Send(p.Value[1].col, "OnTriggerEnter", p.Value[0].col);
				}
			}
			// A pair that stops overlapping gets OnTriggerExit; one whose collider went away is just forgotten.
			foreach (KeyValuePair<long, Box[]> p in before)
			{
				if (!nowTriggers.ContainsKey(p.Key) && Live(p.Value[0].col) && Live(p.Value[1].col))
				{
					Send(p.Value[0].col, "OnTriggerExit", p.Value[1].col);
					Send(p.Value[1].col, "OnTriggerExit", p.Value[0].col);
				}
			}
			// Only the first frame of a contact is reported, while Unity also sends
			// OnCollisionStay and OnCollisionExit, and OnTriggerStay for triggers, none of which
			// this step ever sends.
			foreach (KeyValuePair<long, Box[]> p in nowContacts)
			{
				if (!beforeContacts.ContainsKey(p.Key))
				{
					Send(p.Value[0].col, "OnCollisionEnter", MakeCollision(p.Value[0], p.Value[1]));
					Send(p.Value[1].col, "OnCollisionEnter", MakeCollision(p.Value[1], p.Value[0]));
				}
			}
		}

		static bool Overlap(Box a, Box b)
		{
			return Math.Abs(a.center.x - b.center.x) < a.half.x + b.half.x
				&& Math.Abs(a.center.y - b.center.y) < a.half.y + b.half.y
				&& Math.Abs(a.center.z - b.center.z) < a.half.z + b.half.z;
		}

		static bool IsAncestor(Transform a, Transform b)
		{
			for (Transform t = b.parent; t != null; t = t.parent)
			{
				if (t == a)
				{
					return true;
				}
			}
			return false;
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID();
			long y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		static bool Live(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		static void Send(Collider to, string message, object arg)
		{
			if (!to.destroyed)
			{
				to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Seen from self: the normal points from the other's centre to this one's.
		static Collision MakeCollision(Box self, Box other)
		{
			Vector3 n = (self.center - other.center).normalized;
			ContactPoint cp = new ContactPoint();
			cp.normal = n.sqrMagnitude > 0f ? n : Vector3.up;
			cp.point = (self.center + other.center) / 2f;
			Collision c = new Collision();
			c.collider = other.col;
			c.contacts = new ContactPoint[] { cp };
			c.relativeVelocity = (other.body != null ? other.body.velocity : Vector3.zero) - (self.body != null ? self.body.velocity : Vector3.zero);
			return c;
		}
	}
}
