// Stand-in for Unity's UnityEngine.GameObject: components, activation (drives Awake/OnEnable/OnDisable), tag, layer, tag lookup.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, keep;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeInHierarchy => self && (transform.p == null || transform.p.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Refresh();
		}

		/// <summary>Brings every behaviour of this subtree in line with its activity (Awake, OnEnable, OnDisable).</summary>
		internal void Refresh()
		{
			var gos = new List<GameObject>();
			Subtree(gos);
			foreach (var g in gos)
				foreach (var c in g.comps.ToArray())
					(c as MonoBehaviour)?.Refresh();
		}

		internal void Subtree(List<GameObject> l)
		{
			l.Add(this);
			foreach (var k in transform.kids) k.go.Subtree(l);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (c is Collider col) Engine.colliders.Add(col);
			if (c is MonoBehaviour mb)
			{
				Engine.behaviours.Add(mb);
				mb.Refresh();
			}
		}

		public T AddComponent<T>() where T : Component
		{
			if (typeof(T) == typeof(RectTransform) && !(comps[0] is RectTransform))
			{
				var r = new RectTransform { go = this };
				r.Replace(transform);
				comps[0] = r;
			}
			if (typeof(Transform).IsAssignableFrom(typeof(T))) return comps[0] as T;
			var c = (T)Serialization.New(typeof(T));
			Attach(c);
			return c;
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		// Children searches skip inactive objects below this one (prefabs kept under an inactive holder still answer, as assets do).
		public T GetComponentInChildren<T>() => InChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => InChildren<T>().ToArray();

		IEnumerable<T> InChildren<T>() => self ? comps.OfType<T>().Concat(transform.kids.SelectMany(k => k.go.InChildren<T>())) : Enumerable.Empty<T>();

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.p)
			{
				var c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that no object carries gives an empty array here, unlike Unity, which throws when
		/// the tag is not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
