// Stand-in for Unity's UnityEngine.Object: name, instance id, the "destroyed object == null" rule, Instantiate (deep copy), Destroy, DontDestroyOnLoad, FindObjectOfType(s).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id;
		string objName;
		internal bool destroyed;

		public string name
		{
			get => this is Component c ? c.go.name : objName;
			set { if (this is Component c) c.go.name = value; else objName = value; }
		}

		public int GetInstanceID() => id != 0 ? id : id = ++lastId;
		public override int GetHashCode() => GetInstanceID();
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object exists) => !IsNull(exists);
		public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);

		/// <summary>Deferred to the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine.toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Any object here is marked to survive scene loads, while Unity keeps only root
			// GameObjects, and components on them, and warns for anything else.
			var g = target as GameObject ?? (target as Component)?.go;
			if (g != null) g.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => Active<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Active<T>().ToArray();
		/// <summary>
		/// Only components on active GameObjects are searched, so asking for GameObject or a
		/// ScriptableObject type finds nothing here, whereas Unity returns those too.
		/// </summary>
		static IEnumerable<T> Active<T>() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>();

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			var src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				var copy = (Object)Serialization.New(original.GetType());
				map[original] = copy;
				Serialization.Copy(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.position = place ? position : src.transform.position;
			root.transform.rotation = place ? rotation : src.transform.rotation;
			foreach (var kv in map)
				if (kv.Key is Component c)
					Serialization.Copy(c, kv.Value, map, 0);
			root.SetActive(src.self);
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { self = parent != null && src.self, layer = src.layer, tag = src.tag };
			if (src.transform is RectTransform) g.AddComponent<RectTransform>();
			var t = g.transform;
			t.SetParentRaw(parent);
			t.CopyLocal(src.transform);
			map[src] = g;
			map[src.transform] = t;
			foreach (var c in src.comps)
				if (!(c is Transform))
				{
					var n = (Component)Serialization.New(c.GetType());
					g.Attach(n);
					map[c] = n;
				}
			foreach (var child in src.transform.kids) CloneTree(child.go, t, map);
			return g;
		}
	}
}
