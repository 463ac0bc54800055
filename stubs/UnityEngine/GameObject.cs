// Stand-in for Unity's UnityEngine.GameObject (engine: not rebuilt; components, activity, tags and Find as the code relies on).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		/// <summary>
		/// Any string is accepted as a tag here, where Unity throws for a tag not defined in its
		/// tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			Attach(rect ? new RectTransform() : new Transform());
			live.Add(this);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		// A bare object for Instantiate: not registered and with no life cycle until the copy is complete.
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Attach(rect ? new RectTransform() : new Transform());
		}

		internal static IEnumerable<GameObject> Live() => live.ToArray();
		internal static void Register(IEnumerable<GameObject> objects) => live.AddRange(objects);

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			UpdateActivation();
		}

		// Brings each component in this subtree in line with its activity (Awake, OnEnable, OnDisable).
		internal void UpdateActivation()
		{
			if (EngineLoop.Deferring || destroyed) return;
			foreach (Component c in components.ToArray()) c.UpdateState();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.UpdateActivation();
		}

		// --- Components ---
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.BecomeRect();
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!EngineLoop.Deferring) c.UpdateState();
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform.children) Collect(child.gameObject, type, includeInactive, found);
		}

		// --- Find ---
		public static GameObject[] FindGameObjectsWithTag(string tag) => live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		// --- Destruction ---
		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) c.Teardown();
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			live.Remove(this);
		}

		internal static void DestroyAll(bool includeKept)
		{
			foreach (GameObject go in live.Where(g => g.transform.parent == null).ToArray())
				go.DestroyNow();
			if (includeKept) live.Clear();
		}
	}
}
