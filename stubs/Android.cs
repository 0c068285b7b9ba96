// Stand-in for the Android device's Java bridge (AndroidJavaClass / AndroidJavaObject). The device is
// not rebuilt: each call on a Java object prints one line "android: METHOD(ARGS)", so a vibration can
// be seen on the output.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("android: " + methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
		}
		/// <summary>A static field of the class, as an object named after it.</summary>
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(className + "." + fieldName);
		}
		/// <summary>What a static method returns, as an object named after it.</summary>
		public T CallStatic<T>(string methodName, params object[] args) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(className + "." + methodName + "()");
		}
		public void Dispose() { }
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
