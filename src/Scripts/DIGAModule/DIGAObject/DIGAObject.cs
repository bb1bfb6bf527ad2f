using UnityEngine;

public class DIGAObject : Subject {
	public GameObject _digaDisplay;
	private DIGADisplay _digad;
	private float exposureTime;
	private DIGASystem _digasys;
	private string _digaObjName = string.Empty;

	void Awake() {
		if(_digasys == null) {
			_digasys = FindObjectOfType<DIGASystem>();
		}
		if(_digaObjName == string.Empty) {
			_digaObjName = this.gameObject.name;
		}
		// Update reads _digad every frame, so _digaDisplay must be assigned before Awake.
		if(_digad == null) {
			if(_digaDisplay != null) {
				_digad = _digaDisplay.GetComponent<DIGADisplay>();
				_digad.DIGAObjectName = _digaObjName;
				Debug.Log("DIGA Display Initialized for DIGA Object : " + _digaObjName);
			}
			else {
				Debug.LogError("DIGA Display not assigned for DIGA Object : " + _digaObjName);
			}
		}
	}

    void Start()
	{
		if(_digasys != null)
		RegisterObserver(_digasys);
	}
	//Assessing the impressions for respective objects
	public void Update() {
		switch(_digad.DIGARenderState) {
			case 0:                                                     //DIGADisplay has no network and system sprites assigned
				Debug.Log("NULL");
			    break;
			case 1:													    //DIGA display has only network sprite assigned
				Debug.Log("NETWORK");
			    // The display stays in state 1 until the system has a sprite. After the swap,
			    // DIGADisplay reports 2 at its next render.
			    if(_digasys != null && _digasys.adsAvaliable) {         //AdNetwork is connecteed and has cached ad waiting to be served
					_digad.adSprite = _digasys.nativeSprite;            //assign the native ad sprite to digadisplay
					_digad.SetAdSprite();                               //Serve the native ad
				}
			    break;
			case 2:														//Native Ad is being served till now
				Debug.Log("AD");
			    if(_digad.chronalTrigger)
			{																//Native Ad is in view                      
				ImpVal value = new ImpVal();
				value.SetName(_digaObjName);
				exposureTime+=Time.deltaTime;
				// exposureTime grows only while in view and wraps at 60 s. For example, 75 s gives
				// 15 seconds of exposure and 1 impression, so impressions range from 0 to 5.
				value.secondsofexposure = exposureTime%60;
				value.impressions= (int)(value.secondsofexposure / 10);
				// This notifies on every in-view frame, and the observer drops repeats.
				RegisterImpressions(value, NotificationType.IMPRESSIONS);
			}
			    break;
		}
	}
}
