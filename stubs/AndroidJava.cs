// Stand-in for Android's Java bridge (UnityEngine.AndroidJavaObject and AndroidJavaClass): there is
// no Java. An object records the calls made on it and describes itself with them; a call with no
// result prints the object with all its calls.
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject {
		readonly string description;
		readonly List<string> calls = new List<string> ();

		public AndroidJavaObject (string className) {
			description = className;
		}

		public T Call<T> (string methodName, params object[] args) {
			calls.Add (Describe (methodName, args));
			return (T)(object)this;
		}

		public void Call (string methodName, params object[] args) {
			Call<AndroidJavaObject> (methodName, args);
			Engine.Log (ToString ());
		}

		public T GetStatic<T> (string fieldName) {
			var field = description + "." + fieldName;
			return (T)(typeof (T) == typeof (string) ? field : (object)new AndroidJavaObject (field));
		}

		public T CallStatic<T> (string methodName, params object[] args) {
			return (T)(object)new AndroidJavaObject (description + Describe (methodName, args));
		}

		static string Describe (string methodName, object[] args) => "." + methodName + "(" + string.Join (", ", args) + ")";

		public override string ToString () => description + string.Concat (calls);
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) { }
	}
}
