// Stand-in for the Unity engine: Transform, the position, rotation and scale of an object in its parent's space, and the hierarchy of children.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTr;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return (object)parentTr == null ? localPosition : parentTr.TransformPoint(localPosition); }
			set { localPosition = (object)parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentTr == null ? localRotation : parentTr.rotation * localRotation; }
			set { localRotation = (object)parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		/// <summary>
		/// Component-wise product of the scales up the chain, ignoring every parent's rotation.
		/// Unity derives lossyScale from the full world matrix, so the two differ under rotated
		/// parents with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return (object)parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, position);
			return (object)parentTr == null ? v : parentTr.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = (object)parentTr == null ? position : parentTr.InverseTransformPoint(position);
			return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : a.x, b.y != 0f ? a.y / b.y : a.y, b.z != 0f ? a.z / b.z : a.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == parentTr) return;
			for (Transform t = p; (object)t != null; t = t.parentTr) if (t == this) return;
			bool was = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if ((object)parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				localScale = (object)p == null ? ws : Div(ws, p.lossyScale);
			}
			if (was && !go.activeInHierarchy) Engine.Deactivate(go);
			else if (!was && go.activeInHierarchy) Engine.Activate(go);
		}

		public Transform root { get { Transform t = this; while ((object)t.parentTr != null) t = t.parentTr; return t; } }
		/// <summary>
		/// A root object gets 0 here, while Unity gives its index among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return (object)parentTr == null ? 0 : parentTr.children.IndexOf(this); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform f = null;
				foreach (Transform c in t.children) if (c.name == part) { f = c; break; }
				if ((object)f == null) return null;
				t = f;
			}
			return t;
		}

		// A RectTransform added to an object takes over its plain Transform's place and values.
		internal void TakeOver(Transform old)
		{
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			parentTr = old.parentTr;
			if ((object)parentTr != null) parentTr.children[parentTr.children.IndexOf(old)] = this;
			children = old.children;
			foreach (Transform c in children) c.parentTr = this;
		}
	}
}
