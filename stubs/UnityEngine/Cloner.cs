// Stand-in for the copying part of Unity's Object.Instantiate (engine: not rebuilt; fields copied, references inside the copy re-pointed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	sealed class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		readonly List<(Component from, Component to)> pairs = new List<(Component, Component)>();
		internal readonly List<GameObject> created = new List<GameObject>();

		internal Component Map(Component c) => (Component)map[c];

		internal GameObject CopyTree(GameObject source)
		{
			var root = Create(source, null);
			foreach (var (from, to) in pairs) CopyFields(from, to);
			return root;
		}

		GameObject Create(GameObject source, Transform parent)
		{
			var go = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag };
			go.active = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			created.Add(go);
			source.transform.CopyTo(go.transform);
			if (parent != null)
			{
				go.transform.parentT = parent;
				parent.children.Add(go.transform);
			}
			for (int i = 1; i < source.components.Count; i++)
			{
				Component from = source.components[i];
				if (from.destroyed) continue;
				var to = (Component)Activator.CreateInstance(from.GetType(), true);
				go.Attach(to);
				map[from] = to;
				pairs.Add((from, to));
			}
			foreach (Transform child in source.transform.children) Create(child.gameObject, go.transform);
			return go;
		}

		void CopyFields(Component from, Component to)
		{
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
			// Unity copies only serialized fields, meaning public ones and those marked
			// SerializeField. Here every instance field not marked NonSerialized is copied,
			// private ones included.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, CopyValue(f.GetValue(from)));
		}

		// Engine objects inside the copied tree become their copies; collections, events and the code's
		// serializable classes are copied; anything else is shared.
		object CopyValue(object v)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Object) return v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsValueType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) f.SetValue(v, CopyValue(f.GetValue(v)));
				return v;
			}
			if (v is Delegate d) return Repoint(d);
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				map[v] = copy;
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(a.GetValue(i)), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object item in (IList)v) copy.Add(CopyValue(item));
				return copy;
			}
			if (IsEvent(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")))
			{
				object copy = memberwiseClone.Invoke(v, null);
				map[v] = copy;
				for (Type c = t; c != typeof(object); c = c.BaseType)
					foreach (FieldInfo f in c.GetFields(Fields))
						f.SetValue(copy, CopyValue(f.GetValue(v)));
				return copy;
			}
			// Other objects, such as a Dictionary held in a field, end up shared with the source
			// here. Unity leaves such fields to the copy's own field initializers.
			return v;
		}

		static bool IsEvent(Type t)
		{
			for (; t != null; t = t.BaseType)
				if (t.Namespace == "UnityEngine.Events") return true;
			return false;
		}

		// A listener on an object inside the copied tree now calls the copy.
		Delegate Repoint(Delegate d)
		{
			Delegate result = null;
			foreach (Delegate one in d.GetInvocationList())
			{
				Delegate call = one.Target is Object o && map.TryGetValue(o, out object copy)
					? Delegate.CreateDelegate(one.GetType(), copy, one.Method) : one;
				result = Delegate.Combine(result, call);
			}
			return result;
		}
	}
}
