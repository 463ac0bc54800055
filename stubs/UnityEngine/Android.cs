// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject and UnityEngine.Android; this host is never Android: calls are recorded, nothing runs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Every call the bridge got, e.g. "new android.content.Intent", "call startActivity", "getStatic currentActivity".
		public static readonly List<string> Calls = new List<string>();
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Record("new", className, args);
		}

		protected static void Record(string kind, string member, object[] args) => Calls.Add(kind + " " + member + (args != null && args.Length > 0 ? "(" + string.Join(", ", args) + ")" : ""));

		// An answer of object type is a bridge object named by the member that gave it, so calls on it are recorded too.
		AndroidJavaObject(string member, bool answer) { className = member; }
		static T Answer<T>(string member) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member, true) : default;
		public override string ToString() => className;

		public void Call(string methodName, params object[] args) => Record("call", className + "." + methodName, args);
		public T Call<T>(string methodName, params object[] args) { Record("call", className + "." + methodName, args); return Answer<T>(className + "." + methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { Record("callStatic", className + "." + methodName, args); return Answer<T>(className + "." + methodName); }
		public T GetStatic<T>(string fieldName) { Record("getStatic", className + "." + fieldName, null); return Answer<T>(className + "." + fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Android
{
	// Placeholder so that `using UnityEngine.Android;` resolves; nothing in it is called.
	public static class Permission { }
}
