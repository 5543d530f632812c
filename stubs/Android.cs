// Stand-in for the engine's Android bridge (UnityEngine.AndroidJavaObject and AndroidJavaClass).
// No device is here: each call prints one line with the class, the method and the arguments, so a
// run shows what would have been asked of Android.
using System;

namespace UnityEngine {
	public class AndroidJavaObject {
		string className;

		public AndroidJavaObject (string className) {
			this.className = className;
		}

		public void Call (string methodName, params object[] args) {
			Console.WriteLine ("Android " + className + "." + methodName + "(" + string.Join (", ", args) + ")");
		}

		/// <summary>
		/// Returns the object itself, as the setters of an Intent do.
		/// </summary>
		public T Call<T> (string methodName, params object[] args) where T : AndroidJavaObject {
			Call (methodName, args);
			return (T)this;
		}

		/// <summary>
		/// A static field: its class and name, or an object of that name.
		/// </summary>
		public T GetStatic<T> (string fieldName) {
			string field = className + "." + fieldName;
			if (typeof(T) == typeof(string)) {
				return (T)(object)field;
			}
			return (T)(object)new AndroidJavaObject (field);
		}

		public override string ToString () {
			return className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {
		}
	}
}
