// Stand-in for the Android player ImSDK is made for: Application.platform, Unity's Java bridge (played by
// reflection over the C# classes below, named like the Java ones), the Unity activity, and Torlara's
// ImSDK plugin with the StartApp ad network behind it, an ad service, so a plain stand-in.
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace UnityEngine {
	public enum RuntimePlatform { Android }

	public static class Application {
		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform the player is
		/// running on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
	}

	public class AndroidJavaObject {
		readonly object instance;
		readonly Type type;

		internal AndroidJavaObject(object instance, Type type) { this.instance = instance; this.type = type; }

		public T GetStatic<T>(string fieldName) => Wrap<T>(type.GetField(fieldName).GetValue(null));
		public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(null, methodName, args));
		public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(instance, methodName, args));

		object Invoke(object target, string methodName, object[] args) =>
			type.GetMethod(methodName).Invoke(target, args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray());

		static T Wrap<T>(object value) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value, value.GetType()) : (T)value;
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(null, Type.GetType(className, true)) { }
	}
}

namespace com.unity3d.player {
	public static class UnityPlayer {
		public static readonly android.app.Activity currentActivity = new android.app.Activity();
	}
}

namespace android.app {
	public class Activity {
		readonly object applicationContext = new object();
		public object getApplicationContext() => applicationContext;
	}
}

namespace com.torlara.nativecore {
	// The fetched ad's title and creative URL come from the settings STARTAPP_AD_TITLE and STARTAPP_AD_URL;
	// no title is no fill.
	public static class ImSDK {
		static bool initialised;
		static string title, primaryUrl;
		public static int impressions;

		public static void init(object context, object activity) => initialised = true;
		public static bool isinit() => initialised;

		public static void fetchadsfromstartapp(object activity) {
			title = Environment.GetEnvironmentVariable("STARTAPP_AD_TITLE");
			primaryUrl = Environment.GetEnvironmentVariable("STARTAPP_AD_URL");
		}

		public static string getadsfromstartapp() => string.IsNullOrEmpty(title)
			? JsonSerializer.Serialize(new { adtitle = "none", primaryurl = "none" })
			: JsonSerializer.Serialize(new { adtitle = title, primaryurl = primaryUrl });

		public static bool registerimpressionswithstartapp(object context) {
			if (string.IsNullOrEmpty(title)) return false;
			impressions++;
			Debug.Log("StartApp: impression " + impressions + " recorded for ad " + title);
			return true;
		}
	}
}
