// Stand-in for Unity's UnityEngine.Object (engine: not rebuilt; identity, destroyed-equals-null, Instantiate, Destroy, Find*).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => objectName;
		internal virtual void SetName(string value) => objectName = value;

		public override int GetHashCode() => instanceId;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null, yn = (object)y == null;
			if (xn && yn) return true;
			if (yn) return x.destroyed;
			if (xn) return y.destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => o != null;

		// --- Instantiate ---
		public static Object Instantiate(Object original) => Instantiate(original, null, false);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Copy(original, parent, instantiateInWorldSpace);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);

		static Object Copy(Object original, Transform parent, bool worldStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object plain = (Object)original.MemberwiseClone();
				plain.instanceId = ++nextId;
				plain.name = original.name + "(Clone)";
				return plain;
			}
			var cloner = new Cloner();
			GameObject root = cloner.CopyTree(source);
			root.name = source.name + "(Clone)";
			Transform t = root.transform, from = source.transform;
			t.Reparent(parent);
			if (parent == null || worldStays) t.PlaceInWorld(from.position, from.rotation, from.lossyScale);
			GameObject.Register(cloner.created);
			root.UpdateActivation();
			return original is Component c ? (Object)cloner.Map(c) : root;
		}

		// --- Destroy ---
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			EngineLoop.QueueDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, so any object is flagged destroyed at
		/// once, while Unity refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj == null) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() => destroyed = true;

		// --- Find ---
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
