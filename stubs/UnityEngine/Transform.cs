// Stand-in for Unity's UnityEngine.Transform: hierarchy with real local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform p;
		internal readonly List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		internal Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			get => p == null ? localPosition : p.TransformPoint(localPosition);
			set => localPosition = p == null ? value : p.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => p == null ? localRotation : p.rotation * localRotation;
			set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
		}

		Vector3 lossyScale => p == null ? localScale : Mul(p.lossyScale, localScale);

		public Transform parent => p;
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		/// <summary>
		/// Built from world position, rotation and lossyScale, so it cannot show the skew that a
		/// rotated child of a non-uniformly scaled parent gets in Unity, where the matrix is the
		/// product of the local ones.
		/// </summary>
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

		public Vector3 TransformPoint(Vector3 position)
		{
			var v = localPosition + localRotation * Mul(localScale, position);
			return p == null ? v : p.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 world)
		{
			var v = Quaternion.Inverse(localRotation) * ((p == null ? world : p.InverseTransformPoint(world)) - localPosition);
			return Div(v, localScale);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var pos = position;
			var rot = rotation;
			var scale = lossyScale;
			bool was = go.activeInHierarchy;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = Div(scale, p == null ? Vector3.one : p.lossyScale);
			}
			if (was != go.activeInHierarchy) go.Refresh();
		}

		internal void SetParentRaw(Transform parent)
		{
			p?.kids.Remove(this);
			p = parent;
			p?.kids.Add(this);
		}

		internal void CopyLocal(Transform from)
		{
			localPosition = from.localPosition;
			localRotation = from.localRotation;
			localScale = from.localScale;
		}

		/// <summary>Takes the place of old in the hierarchy (AddComponent&lt;RectTransform&gt;).</summary>
		internal void Replace(Transform old)
		{
			CopyLocal(old);
			p = old.p;
			if (p != null) p.kids[p.kids.IndexOf(old)] = this;
			kids.AddRange(old.kids);
			foreach (var k in kids) k.p = this;
		}

		static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
	}
}
