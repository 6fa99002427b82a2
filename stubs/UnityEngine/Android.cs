// Stand-in for Unity's Java bridge (UnityEngine.dll): AndroidJavaObject/AndroidJavaClass hand static calls to the Java-side stand-in registered with EngineHost.RegisterJavaClass.
using System;
using System.Collections.Generic;
using System.Globalization;
namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		internal readonly string className;
		/// <summary>
		/// Arguments are ignored and no Java object is made, unlike Unity, whose constructor
		/// creates one and throws AndroidJavaException for an unknown class; here that is only
		/// logged, per call.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		object Dispatch(string method, object[] args) {
			if (disposed) { Debug.LogError("AndroidJavaObject " + className + " is disposed (" + method + ")"); return null; }
			if (EngineHost.javaClasses.TryGetValue(className, out Func<string, object[], object> call)) return call(method, args ?? new object[0]);
			Debug.LogError("AndroidJavaException: java.lang.ClassNotFoundException: " + className + " (" + method + ")");
			return null;
		}
		internal static T Convert<T>(object r) {
			if (r == null) return default(T);
			if (r is T t) return t;
			Type to = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (to == typeof(string)) return (T)(object)System.Convert.ToString(r, CultureInfo.InvariantCulture);
			if (to.IsEnum) return (T)Enum.ToObject(to, System.Convert.ToInt32(r, CultureInfo.InvariantCulture));
			return (T)System.Convert.ChangeType(r, to, CultureInfo.InvariantCulture);
		}
		public void CallStatic(string methodName, params object[] args) => Dispatch(methodName, args);
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Convert<ReturnType>(Dispatch(methodName, args));
		bool disposed;
		public void Dispose() => disposed = true;
	}
	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
