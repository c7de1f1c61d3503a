// Stand-in for the Unity engine: plain top-down physics in the XY plane: Rigidbody, box-like colliders, contacts with their trigger/collision messages, overlap queries and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic;
		internal Vector3 pending;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// Forces wait for the next physics step, as in Unity.
		public void AddForce(Vector3 force) { pending += force * (Time.fixedDeltaTime / mass); }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		bool off;

		public bool enabled { get { return !off; } set { off = !value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parentTr)
				{
					Rigidbody r = t.go.GetComponent<Rigidbody>();
					if ((object)r != null) return r;
				}
				return null;
			}
		}

		internal virtual Vector3 HalfSize() { return Vector3.zero; }

		// The world box in XY from the transform's position and lossy scale (rotation ignored).
		internal Box Bounds()
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.position;
			Vector3 h = Vector3.Scale(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)), HalfSize());
			return new Box(c.x - h.x, c.y - h.y, c.x + h.x, c.y + h.y);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 HalfSize() { return size / 2f; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		/// <summary>
		/// The sphere acts as a square with sides of twice the radius, scaled per axis, whereas
		/// Unity tests a round shape scaled by the largest axis.
		/// </summary>
		internal override Vector3 HalfSize() { return new Vector3(radius, radius, radius); }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;

		/// <summary>
		/// The capsule is also a plain box here, with square corners instead of Unity's rounded
		/// ends.
		/// </summary>
		internal override Vector3 HalfSize() { return new Vector3(radius, Math.Max(height / 2f, radius), radius); }
	}

	public class Collision
	{
		internal Collision(Collider other) { collider = other; }

		public Collider collider { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	internal struct Box
	{
		public float x0, y0, x1, y1;

		public Box(float ax, float ay, float bx, float by)
		{
			x0 = ax;
			y0 = ay;
			x1 = bx;
			y1 = by;
		}

		public float OverlapX(Box b) { return Math.Min(x1, b.x1) - Math.Max(x0, b.x0); }
		public float OverlapY(Box b) { return Math.Min(y1, b.y1) - Math.Max(y0, b.y0); }

		// Squared distance from the point to the box.
		public float Dist2(float px, float py)
		{
			float dx = Math.Max(Math.Max(x0 - px, 0f), px - x1), dy = Math.Max(Math.Max(y0 - py, 0f), py - y1);
			return dx * dx + dy * dy;
		}
	}

	public struct LayerMask
	{
		// Unity's built-in layers, then the user layers the scripts name.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Hero", "Walls", "DoorUp", "DoorRight", "DoorDown", "DoorLeft", "Portal", "Things", "Chest", "Obstacle", "ObstacleHole", "Damage", "Bullet" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public static class Physics
	{
		const float eps = 1e-4f;
		static int[] ignored = new int[32];
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		class Contact
		{
			public Collider a, b;
			public bool trigger;
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
			{
				ignored[layer1] |= 1 << layer2;
				ignored[layer2] |= 1 << layer1;
			}
			else
			{
				ignored[layer1] &= ~(1 << layer2);
				ignored[layer2] &= ~(1 << layer1);
			}
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignored[layer1] & (1 << layer2)) != 0; }

		/// <summary>
		/// Only x and y count here, with the z of the point and of the boxes ignored, whereas Unity
		/// tests in 3D.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) { return Overlap(position, position, radius, layerMask); }
		public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = -1) { return Overlap(point0, point1, radius, layerMask); }

		static bool Live(Collider c) { return !c.destroyed && c.enabled && c.go.activeInHierarchy; }

		// The colliders whose box comes within radius of the segment p0-p1 (in XY).
		static Collider[] Overlap(Vector3 p0, Vector3 p1, float radius, int layerMask)
		{
			List<Collider> res = new List<Collider>();
			foreach (Collider c in Engine.cols)
			{
				if (!Live(c) || (layerMask & (1 << c.go.layer)) == 0) continue;
				Box b = c.Bounds();
				Vector3 d = p1 - p0;
				float len2 = d.x * d.x + d.y * d.y, k = 0f;
				// Distance is measured from the one segment point nearest the box's centre,
				// whereas Unity's capsule test uses the whole segment.
				if (len2 > 0f) k = Math.Max(0f, Math.Min(1f, (((b.x0 + b.x1) / 2f - p0.x) * d.x + ((b.y0 + b.y1) / 2f - p0.y) * d.y) / len2));
				if (b.Dist2(p0.x + d.x * k, p0.y + d.y * k) <= radius * radius) res.Add(c);
			}
			return res.ToArray();
		}

		// One fixed step: bodies move, then contacts are found and their messages sent.
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Collider> live = new List<Collider>();
			List<Rigidbody> owner = new List<Rigidbody>();
			foreach (Collider c in Engine.cols)
			{
				if (!Live(c)) continue;
				live.Add(c);
				owner.Add(c.attachedRigidbody);
			}
			foreach (Rigidbody r in Engine.bodies.ToArray())
			{
				if (r.destroyed || !r.go.activeInHierarchy) continue;
				Vector3 dv = r.pending;
				r.pending = Vector3.zero;
				if (r.isKinematic) continue;
				r.velocity += dv;
				if (r.velocity != Vector3.zero) Move(r, dt, live, owner);
			}
			List<Box> boxes = new List<Box>();
			foreach (Collider c in live) boxes.Add(c.Bounds());
			// grid of cells: only boxes in a shared cell are compared, and only pairs with a body
			Dictionary<long, List<int>> grid = new Dictionary<long, List<int>>();
			for (int i = 0; i < live.Count; i++)
				foreach (long cell in Cells(boxes[i]))
				{
					List<int> l;
					if (!grid.TryGetValue(cell, out l)) grid[cell] = l = new List<int>();
					l.Add(i);
				}
			int[] seen = new int[live.Count];
			for (int i = 0; i < seen.Length; i++) seen[i] = -1;
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			for (int i = 0; i < live.Count; i++)
			{
				if ((object)owner[i] == null) continue;
				foreach (long cell in Cells(boxes[i]))
					foreach (int j in grid[cell])
					{
						if (j == i || seen[j] == i) continue;
						seen[j] = i;
						Rigidbody ra = owner[i], rb = owner[j];
						if ((object)rb != null && j < i || (object)ra == rb) continue;
						Collider a = live[i], b = live[j];
						if (GetIgnoreLayerCollision(a.go.layer, b.go.layer)) continue;
						if (boxes[i].OverlapX(boxes[j]) <= -eps || boxes[i].OverlapY(boxes[j]) <= -eps) continue;
						Contact k = new Contact();
						k.a = a;
						k.b = b;
						k.trigger = a.isTrigger || b.isTrigger;
						now[Key(a, b)] = k;
						// Messages are sent for any pair where one side has a body, even a
						// kinematic one against a static solid, whereas Unity sends collision
						// messages only when a non-kinematic body is involved.
						if (!k.trigger) Separate(a, ra, b, rb);
					}
			}
			foreach (KeyValuePair<long, Contact> p in now) Notify(p.Value, contacts.ContainsKey(p.Key) ? "Stay" : "Enter");
			foreach (KeyValuePair<long, Contact> p in contacts)
				if (!now.ContainsKey(p.Key) && Live(p.Value.a) && Live(p.Value.b)) Notify(p.Value, "Exit");
			contacts = now;
		}

		const float cell = 2f, slice = 0.2f;

		static IEnumerable<long> Cells(Box b)
		{
			for (long x = (long)Math.Floor(b.x0 / cell); x <= (long)Math.Floor(b.x1 / cell); x++)
				for (long y = (long)Math.Floor(b.y0 / cell); y <= (long)Math.Floor(b.y1 / cell); y++)
					yield return (x << 32) ^ (y & 0xffffffffL);
		}

		// A fast body moves in slices no longer than a thin wall, each pushed out of the solids it meets, so it cannot pass through them.
		static void Move(Rigidbody r, float dt, List<Collider> live, List<Rigidbody> owner)
		{
			float len = (r.velocity * dt).magnitude;
			if (len <= slice)
			{
				r.transform.position += r.velocity * dt;
				return;
			}
			int n = (int)Math.Ceiling(len / slice);
			Vector3 d = r.velocity * dt;
			List<Collider> mine = new List<Collider>(), near = new List<Collider>();
			for (int i = 0; i < live.Count; i++) if ((object)owner[i] == r && !live[i].isTrigger) mine.Add(live[i]);
			// the solids within the swept area
			foreach (Collider a in mine)
			{
				Box b0 = a.Bounds();
				Box sw = new Box(Math.Min(b0.x0, b0.x0 + d.x), Math.Min(b0.y0, b0.y0 + d.y), Math.Max(b0.x1, b0.x1 + d.x), Math.Max(b0.y1, b0.y1 + d.y));
				for (int j = 0; j < live.Count; j++)
				{
					Collider b = live[j];
					if ((object)owner[j] == r || b.isTrigger || near.Contains(b) || GetIgnoreLayerCollision(a.go.layer, b.go.layer)) continue;
					Box bb = b.Bounds();
					if (sw.OverlapX(bb) > 0f && sw.OverlapY(bb) > 0f) near.Add(b);
				}
			}
			for (int k = 0; k < n && r.velocity != Vector3.zero; k++)
			{
				r.transform.position += r.velocity * (dt / n);
				foreach (Collider a in mine)
					foreach (Collider b in near)
						if (!GetIgnoreLayerCollision(a.go.layer, b.go.layer)) Separate(a, r, b, b.attachedRigidbody);
			}
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		// A solid contact pushes the moving body (or both, half each) out along the axis of least overlap.
		static void Separate(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
		{
			bool ma = (object)ra != null && !ra.isKinematic, mb = (object)rb != null && !rb.isKinematic;
			if (!ma && !mb) return;
			Box ba = a.Bounds(), bb = b.Bounds();
			float ox = ba.OverlapX(bb), oy = ba.OverlapY(bb);
			if (ox <= 0f || oy <= 0f) return;
			Vector3 push = ox < oy
				? new Vector3(ba.x0 + ba.x1 < bb.x0 + bb.x1 ? -ox : ox, 0f, 0f)
				: new Vector3(0f, ba.y0 + ba.y1 < bb.y0 + bb.y1 ? -oy : oy, 0f);
			float share = ma && mb ? 0.5f : 1f;
			if (ma) Push(ra, push * share);
			if (mb) Push(rb, push * -share);
		}

		static void Push(Rigidbody r, Vector3 d)
		{
			r.transform.position += d;
			Vector3 v = r.velocity;
			// Only the part of the velocity that points into the solid is zeroed, with no bounce
			// or friction as Unity's physic materials give.
			if (d.x * v.x < 0f) v.x = 0f;
			if (d.y * v.y < 0f) v.y = 0f;
			r.velocity = v;
		}

		static void Notify(Contact k, string phase)
		{
			Send(k.a, k.b, phase, k.trigger);
			Send(k.b, k.a, phase, k.trigger);
		}

		// The message goes to the collider's object and to its rigidbody's object.
		static void Send(Collider self, Collider other, string phase, bool trigger)
		{
			if (self.destroyed || other.destroyed) return;
			string msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
			object arg = trigger ? (object)other : new Collision(other);
			Type argType = trigger ? typeof(Collider) : typeof(Collision);
			SendTo(self.go, msg, arg, argType);
			Rigidbody r = self.attachedRigidbody;
			if ((object)r != null && (object)r.go != self.go) SendTo(r.go, msg, arg, argType);
		}

		static void SendTo(GameObject go, string msg, object arg, Type argType)
		{
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy) Engine.Send((MonoBehaviour)c, msg, arg, argType);
		}

		internal static void Reset()
		{
			ignored = new int[32];
			contacts.Clear();
		}
	}
}
