/*
 * Wraps calls into an Android Java plugin class through Unity's AndroidJavaClass and
 * AndroidJavaObject helpers. Each method first checks the runtime platform; off Android, it logs a
 * warning and, where a value is needed, returns a fallback. Several methods get the current
 * activity from UnityPlayer to pass to the plugin. DigaObject only holds a GameObject reference.
 */
using UnityEngine;

namespace Torlara.NativeCore {
	public class ImSDK {
		public void init() {
			if(Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaClass ImSDK = new AndroidJavaClass("com.torlara.nativecore.ImSDK");
			ImSDK.CallStatic("init",context, activity);
			}
			else {
				Debug.LogWarning("Unsupported Platform");
			}
		}
		/// <summary>
		/// Maps the plugin's boolean to 1 or 0 and returns -1 off Android. DIGASystem stores the
		/// result directly as its next state.
		/// </summary>
		public int isinit() {
			if(Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass ImSDK = new AndroidJavaClass("com.torlara.nativecore.ImSDK");
			bool isinit = ImSDK.CallStatic<bool>("isinit");
			if(isinit)
			return 1;
			else
			return 0;
			}
			else {
				Debug.LogWarning("Unsupported Platform");
				return -1;
			}
		}
		public void loadAdsFromStartApp() {
			if(Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass ImSDK = new AndroidJavaClass("com.torlara.nativecore.ImSDK");
			// A fetch is requested only after the plugin reports itself initialized; otherwise the
			// call does nothing and logs nothing.
			if(ImSDK.CallStatic<bool>("isinit")) {
			ImSDK.CallStatic("fetchadsfromstartapp", activity);
			}
			}
			else {
				Debug.LogWarning("Unsupported Platform");
			}
		}
		public string getStartAppAds() {
			if(Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass ImSDK = new AndroidJavaClass("com.torlara.nativecore.ImSDK");
			if(ImSDK.CallStatic<bool>("isinit")) {
				return ImSDK.CallStatic<string>("getadsfromstartapp");
			}
			else {
				// Same JSON as the non-Android branch; adtitle "none" tells DIGASystem to skip the
				// download.
				return ("{\"adtitle\":\"none\",\"primaryurl\":\"none\"}");
			}
			}
			else {
				Debug.LogWarning("Unsupported Platform but for testing return set is set to valid type.");
				return ("{\"adtitle\":\"none\",\"primaryurl\":\"none\"}");
			}
			
		}
		public void registerImpressionsToStartApp() {
			if(Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaClass ImSDK = new AndroidJavaClass("com.torlara.nativecore.ImSDK");
			// The plugin's boolean result is only logged, not returned to the caller.
			if(ImSDK.CallStatic<bool>("registerimpressionswithstartapp", context)) {
				Debug.Log("TORLARA-StartApp Impressions Sent Successfully");
			}
			else {
				Debug.Log("TORLARA-StartApp Impressions not Sent");
			}
			}
			else {
				Debug.LogWarning("Unsupported Platform for registering impressions");
			}
		}
	}

	public class DigaObject
	{
		public GameObject _digao;
		public DigaObject(GameObject go) {
			_digao = go;
		}
	}
}
