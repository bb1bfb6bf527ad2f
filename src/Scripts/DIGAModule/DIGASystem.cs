/*
 * Fetches a native ad and reports impressions. Each frame, Update steps an integer state machine
 * (asmstate): it checks plugin init, asks the plugin to fetch ads, then runs a coroutine that
 * parses the returned JSON and downloads the creative into nativeSprite, which in turn sets
 * adsAvaliable. As an Observer, it receives impression notifications from DIGAObject subjects,
 * forwards changed counts to the plugin and posts them as a form to baseUrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torlara.NativeCore;

public class DIGASystem : Observer
{
	public Sprite nativeSprite;
	public bool adsAvaliable = false;
	[HideInInspector]
	public ImNativeAdResponse imnar;
	ImSDK sdk = new ImSDK();
	/// <summary>
	/// Starts at -2 so the first frame checks init. The state methods rewrite it, and a value with
	/// no case, such as 3, makes the machine do nothing.
	/// </summary>
	public int asmstate = -2;			//current ad serving machine state

	[SerializeField]					//SerializeField for debug purpose
	private string baseUrl = "https://docs.google.com/forms/d/e/FORM_ID/formResponse";
	/// <summary>
	/// Keyed by GetName(), so objects whose GameObjects share a name share one entry.
	/// </summary>
	private Dictionary<string, int> reportedImpressions = new Dictionary<string, int>();	//impressions last reported per DIGA object


	void Start()
	{
		imnar = new ImNativeAdResponse();
		sdk.init();
	}
	
	void Update()
	{
		AdServingStatesMachine(asmstate);
		if(nativeSprite != null) {
			adsAvaliable = true;
		}
		else {
			adsAvaliable = false;
		}
	}
	// AdServingStatesMachine
	//-2 : checkSdkInitStatus
	//-1 : LoadNativeAds
	// 0 : Idle
	// 1 : LoadAdsFromStartApp
	// 2 : LoadNativeAds if no native sprite is available
	void AdServingStatesMachine(int state) {
		Debug.Log("asmstate : " + state);
		switch(state) {
			case -2:
					CheckSdkInitStatus();	
					break;
			case -1:
					LoadNativeAds();
					break;
			case  0:
					break;
			case  1:
					LoadAdsFromStartApp();
					break;
			case  2: 
					if(nativeSprite == null) {
						LoadNativeAds();
					}
					break;
		}
	}
	// FUNCTIONS - FUNCTIONS FOR ASSET UNIT
	void CheckSdkInitStatus() {
		// Traces: 1 (initialized) goes 1, 2, 3. 0 stays Idle. -1 (off Android) runs LoadNativeAds
		// once and ends at 0.
		asmstate = sdk.isinit();
	}
	void LoadAdsFromStartApp() {
		sdk.loadAdsFromStartApp();
		asmstate++;
	}

	void LoadNativeAds() {
		// Advances before starting the coroutine, so the next frame does not start a second load.
		asmstate++;
		StartCoroutine(LoadAdSprite());
	}
	//Creating Native Ad Sprite
	IEnumerator LoadAdSprite() {
		yield return new WaitForSeconds(3);
		string json = sdk.getStartAppAds();
		Debug.Log("TORLARA-StartApp Ad Response : " + json);
		imnar = JsonUtility.FromJson<ImNativeAdResponse>(json);
		Debug.Log("TORLARA-StartApp Ad Title : " + imnar.adtitle);
		Debug.Log("TORLARA-StartApp Ad Primary URL : " + imnar.primaryurl);
		// The plugin returns adtitle "none" when it is uninitialized or off Android, so nothing is
		// downloaded and nativeSprite stays null.
		if(imnar.adtitle != "none") {
			WWW adPrimaryCreative = new WWW(imnar.primaryurl);
			yield return adPrimaryCreative;
			if(string.IsNullOrEmpty(adPrimaryCreative.error)) {
				Texture2D texture = adPrimaryCreative.texture;
				nativeSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}
	}
	//FUNCTIONS - FUNCTIONS ENDS FOR ASSET UNIT
	//---------------------------------------------------
	//---------------------------------------------------
	//---------------------------------------------------

	//FUNCTIONS - OBSERVER UNIT
	public override void OnImpressions(ImpVal value, NotificationType notificationType)
	{
		if(notificationType ==  NotificationType.IMPRESSIONS) {
			int reported;
			// Reports on first sight of a name and on any count change. DIGAObject takes exposure
			// mod 60, so 12 s gives 1, and 61 s falls back to 0 and reports again.
			if(!reportedImpressions.TryGetValue(value.GetName(), out reported) || reported != value.impressions) {	//once per whole ten seconds of exposure
				reportedImpressions[value.GetName()] = value.impressions;
				Debug.Log(value.GetName() + "> Trigger Impression Sending Request");
			    // Register impressions to AdSDK
			    sdk.registerImpressionsToStartApp();
			    // Register impressions to google sheet
			    // Data To be Sent To Google Sheet
			    string soe = value.secondsofexposure.ToString();
			    string imps = value.impressions.ToString();
			    string digaobjname = value.GetName();
			    StartCoroutine(PostData(digaobjname, soe, imps));
			}
		}
	}
	
	//Post data To Spreadsheet
	IEnumerator PostData(string digaobjname, string soe, string imps) {
		WWWForm form = new WWWForm();


		form.AddField("entry.807480550", soe);
		form.AddField("entry.784542179", imps);
		form.AddField("entry.120600013", digaobjname);




        WWW www = new WWW(baseUrl, form.data);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Data Posted Successfully");
        }
        else
        {
             Debug.Log("Data Posting Error : " + www.error);
        }
	}
}
