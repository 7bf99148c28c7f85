// Stand-in for Unity's UnityEngine.Physics, LayerMask and QueryTriggerInteraction: box overlaps, OnTriggerEnter, the game's layers and collision matrix.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { Collide = 2 }

	public struct LayerMask
	{
		// The project's layers: Unity's built-in ones, then the game's own.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Enemy", "Projectile", "EnemyProjectile", "Trigger" };

		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
	}

	public static class Physics
	{
		internal static HashSet<long> pairs = new HashSet<long>();

		// Layer collision matrix: Player meets Enemy, EnemyProjectile and Trigger; Enemy meets Projectile; Default meets everything.
		static int Mask(int layer)
		{
			switch (layer)
			{
				case 8: return 1 | 1 << 9 | 1 << 11 | 1 << 12;
				case 9: return 1 | 1 << 8 | 1 << 10;
				case 10: return 1 | 1 << 9;
				case 11: case 12: return 1 | 1 << 8;
				default: return -1;
			}
		}

		static bool Live(Collider c) => c.enabled && !c.destroyed && c.go.activeInHierarchy;

		static void Box(Collider c, out Vector3 min, out Vector3 max)
		{
			var t = c.transform;
			var h = c.Size * 0.5f;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				var p = t.TransformPoint(new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			var l = new List<Collider>();
			foreach (var c in Engine.colliders)
			{
				if (!Live(c) || (layerMask >> c.go.layer & 1) == 0) continue;
				Box(c, out var min, out var max);
				var d = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z)) - position;
				if (d.sqrMagnitude <= radius * radius) l.Add(c);
			}
			return l.ToArray();
		}

		/// <summary>Sends OnTriggerEnter to both sides of every pair of overlapping colliders (one a trigger, layers meeting) that did not overlap last frame.</summary>
		internal static void Step()
		{
			var cs = Engine.colliders.FindAll(Live);
			var mins = new Vector3[cs.Count];
			var maxs = new Vector3[cs.Count];
			for (int i = 0; i < cs.Count; i++) Box(cs[i], out mins[i], out maxs[i]);
			var now = new HashSet<long>();
			var hits = new List<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					int la = a.go.layer, lb = b.go.layer;
					if (!(a.isTrigger || b.isTrigger) || (Mask(la) >> lb & 1) == 0 || (Mask(lb) >> la & 1) == 0
						|| mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y
						|| mins[i].z > maxs[j].z || mins[j].z > maxs[i].z) continue;
					int x = a.GetInstanceID(), y = b.GetInstanceID();
					long key = (long)Math.Min(x, y) << 32 | (uint)Math.Max(x, y);
					now.Add(key);
					if (!pairs.Contains(key)) hits.Add((a, b));
				}
			pairs = now;
			foreach (var (a, b) in hits)
			{
				Enter(a, b);
				Enter(b, a);
			}
		}

		// Unity sends trigger messages to every script of the collider's object (disabled ones too) and of its Rigidbody's object.
		static void Enter(Collider self, Collider other)
		{
			if (!Live(self)) return;
			Send(self.go, other);
			var rb = self.go.GetComponentInParent<Rigidbody>();
			if (rb != null && !ReferenceEquals(rb.go, self.go)) Send(rb.go, other);
		}

		static void Send(GameObject g, Collider other)
		{
			foreach (var c in g.comps.ToArray())
				(c as MonoBehaviour)?.Send("OnTriggerEnter", other);
		}
	}
}
