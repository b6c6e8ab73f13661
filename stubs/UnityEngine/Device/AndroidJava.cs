// Stand-in for Unity's UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJavaException (engine stand-in;
// see README): the device's Java side logs each call; the permission plug-in answers as a phone that grants it.
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		const string kPermissionClass = "com.quarivik.androidnative.AndroidNativeClass";
		const string kPermissionManager = "AndroidNativeManager";

		readonly string m_className;

		/// <summary>
		/// Unlike Unity, which creates the Java object through JNI, this constructor only keeps the
		/// class name and logs the call, so no Java object exists behind it.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) {
			m_className = className;
			Debug.Log("AndroidJava: new " + className + "(" + FormatArgs(args) + ")");
		}

		internal AndroidJavaObject(string className, bool quiet) {
			m_className = className;
		}

		public void Call(string methodName, params object[] args) {
			LogCall(methodName, args);
		}

		/// <summary>
		/// Unity returns whatever the Java method returns; here the result never comes from Java
		/// and depends only on ReturnType.
		/// </summary>
		public ReturnType Call<ReturnType>(string methodName, params object[] args) {
			LogCall(methodName, args);
			return Result<ReturnType>(methodName);
		}

		public void CallStatic(string methodName, params object[] args) {
			LogCall(methodName, args);
			DeviceAnswers(methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) {
			LogCall(methodName, args);
			DeviceAnswers(methodName);
			return Result<ReturnType>(methodName);
		}

		public FieldType GetStatic<FieldType>(string fieldName) {
			Debug.Log("AndroidJava: " + m_className + "." + fieldName);
			return Result<FieldType>(fieldName);
		}

		/// <summary>
		/// Empty here, while Unity's Dispose releases the reference to the Java object.
		/// </summary>
		public void Dispose() {
		}

		void LogCall(string methodName, object[] args) {
			Debug.Log("AndroidJava: " + m_className + "." + methodName + "(" + FormatArgs(args) + ")");
		}

		// A Java object result is a new object standing for it; anything else is the type's default.
		T Result<T>(string member) {
			if (typeof(T) == typeof(AndroidJavaClass)) {
				return (T)(object)new AndroidJavaClass(m_className + "." + member, true);
			}
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) {
				return (T)(object)new AndroidJavaObject(m_className + "." + member, true);
			}
			return default(T);
		}

		// The permission plug-in: the phone grants the request and calls the game back on a later frame.
		void DeviceAnswers(string methodName) {
			if (m_className != kPermissionClass || methodName != "PermissionCheck") {
				return;
			}
			EngineServices.Later(() => {
				GameObject target = FindPermissionManager();
				if (target == null) {
					Debug.LogWarning("AndroidJava: no " + kPermissionManager + " to answer PermissionCheck");
					return;
				}
				target.SendMessage("PermissionRequestCallbackInternal", "granted", SendMessageOptions.DontRequireReceiver);
			});
		}

		static GameObject FindPermissionManager() {
			foreach (GameObject go in EngineCore.LiveObjects()) {
				foreach (Component c in go.m_components) {
					if (!c.m_destroyed && c.GetType().Name == kPermissionManager) {
						return go;
					}
				}
			}
			foreach (GameObject go in EngineCore.LiveObjects()) {
				if (go.name == kPermissionManager) {
					return go;
				}
			}
			return null;
		}

		static string FormatArgs(object[] args) {
			if (args == null) {
				return "";
			}
			var sb = new StringBuilder();
			for (int i = 0; i < args.Length; i++) {
				if (i > 0) {
					sb.Append(", ");
				}
				sb.Append(FormatArg(args[i]));
			}
			return sb.ToString();
		}

		static string FormatArg(object arg) {
			if (arg == null) {
				return "null";
			}
			if (arg is string) {
				return "\"" + arg + "\"";
			}
			AndroidJavaObject obj = arg as AndroidJavaObject;
			if (obj != null) {
				return obj.m_className;
			}
			IFormattable formattable = arg as IFormattable;
			if (formattable != null) {
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			}
			return arg.ToString();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className, true) {
			Debug.Log("AndroidJava: class " + className);
		}

		internal AndroidJavaClass(string className, bool quiet) : base(className, quiet) {
		}
	}

	public sealed class AndroidJavaException : Exception {
	}
}
