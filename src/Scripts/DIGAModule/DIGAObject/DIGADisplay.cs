using UnityEngine;

/// <summary>
/// Picks between a network sprite and an ad sprite on the attached SpriteRenderer, and reports
/// which one is showing and whether it is in view.
/// </summary>
public class DIGADisplay : MonoBehaviour
{
	//This variable holds DisplayState at which DIGA Display is currently
	//DisplayStates are NULL = 0, NETWORK = 1, AD = 2
	[HideInInspector]
	public int DIGARenderState;
	[HideInInspector]
	public Sprite networkSprite;
	[HideInInspector]
	public Sprite adSprite;
	[HideInInspector]
	public bool chronalTrigger;
	[HideInInspector]
	public string DIGAObjectName = string.Empty;
    private SpriteRenderer _digarenderer;
    private Bounds _bounds;

	public void Awake()
	{
		if(_digarenderer == null) {
			_digarenderer = GetComponent<SpriteRenderer>();
		}
		// With no network sprite set, the sprite already on the renderer becomes it, so Start only
		// assigns one when the renderer starts empty.
		if(networkSprite == null) {
			networkSprite = _digarenderer.sprite;
		}
	}
	public void Start() {
		if(_digarenderer.sprite == null) {
			SetNetworkSprite();
		}
	}
    void Update()
    {
        Plane[] p = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        // chronalTrigger is true only on frames where the collider bounds intersect the main
        // camera frustum.
        _bounds = GetComponent<Collider2D>().bounds;
        if (GeometryUtility.TestPlanesAABB(p, _bounds))
        {
            chronalTrigger = true;
        }
        else
        {
            chronalTrigger = false;
        }
    }
	//OnRenderObject method gets RenderState everytime Display is rendered
	//Then Assess to set DIGARenderState
	void OnRenderObject() {
		// The state is left unchanged when the current sprite matches neither assigned sprite. The
		// ad check runs last, so if both fields hold the same sprite the state is 2.
		if(networkSprite == null && adSprite == null) {
			DIGARenderState = 0;
		}
		if(networkSprite != null && adSprite == null) {
			if(_digarenderer.sprite.Equals(networkSprite)) {
				DIGARenderState = 1;
			}
		}
		if(networkSprite != null && adSprite != null) {
			if(_digarenderer.sprite.Equals(networkSprite)) {
				DIGARenderState = 1;
			}
			if(_digarenderer.sprite.Equals(adSprite)) {
				DIGARenderState = 2;
			}
		}
	}


	//Method To Set NetworkSprite
	public void SetNetworkSprite() {
		// A null sprite is ignored and the current sprite stays.
		if(networkSprite != null)
		_digarenderer.sprite = networkSprite;
	}

	//Method to Set AdSprite
	public void SetAdSprite() {
		if(adSprite != null)
		_digarenderer.sprite = adSprite;
	}
}
