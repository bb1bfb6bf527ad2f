/*
 * JsonUtility target for the plugin's ad JSON; field names match its keys.
 */
using UnityEngine;
[System.Serializable]
public class ImNativeAdResponse {
	public string adtitle;
	public string primaryurl;
}
