// Stand-in for the Unity engine (UnityEngine) for this project: AndroidJavaObject/AndroidJavaClass (no Android here: calls do nothing and return default values; an object result is a stand-in object, but none for another app's launch intent, as on a device without that app).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string m_className;
		public AndroidJavaObject(string className, params object[] args) { m_className = className; }
		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(methodName); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(methodName); }
		public FieldType Get<FieldType>(string fieldName) { return Result<FieldType>(fieldName); }
		public void Set<FieldType>(string fieldName, FieldType val) { }
		public FieldType GetStatic<FieldType>(string fieldName) { return Result<FieldType>(fieldName); }
		public void SetStatic<FieldType>(string fieldName, FieldType val) { }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		public void Dispose() { }

		static T Result<T>(string name)
		{
			return typeof(T) == typeof(AndroidJavaObject) && name != "getLaunchIntentForPackage" ? (T)(object)new AndroidJavaObject(name) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
		public virtual AndroidJavaObject Invoke(string methodName, object[] args) { return null; }
	}
}
