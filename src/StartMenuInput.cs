/*
 * Tracks the single pointer for the menu screens. Each frame it raycasts at the mouse, publishes
 * the hit object and this frame's button state as static properties, and raises static enter,
 * leave and stay events. Subscribers must unsubscribe when disabled.
 */
using UnityEngine;

public class StartMenuInput : MonoBehaviour {
	
	public static StartMenuInput SMI;
	
	public delegate void EnterMain (GameObject G);
	public static event EnterMain OnMainEnter;
	public delegate void EnterStay (GameObject G);
	public static event EnterStay OnMainStay;
	public delegate void LeaveMain (GameObject G);
	public static event LeaveMain OnMainLeave;
	public static bool getMainDown {get; protected set;}
	public static bool getMain {get; protected set;}
	public static bool getMainUp {get; protected set;}
	public static GameObject getLastMainGO {get; protected set;}
	public static GameObject getMainGO {get; protected set;}
	public static GameObject getMainGOEnter {get; protected set;}
	public static float getMainEnterTime {get; protected set;}
	
	public LayerMask mask;
	public RaycastHit2D[] hit;
	
	[HideInInspector]
	public bool canControl = true;
	
	int maxTouches = 1;
	
	void Awake () {
		if(!SMI) {SMI = this;}
		// Undoes any time or audio pause whenever this object wakes.
		Time.timeScale = 1;
		AudioListener.pause = false;
		AudioListener.volume = 1;
	}
	
	// Use this for initialization
	void Start () {
		getMainDown = false;
		getMain = false;
		getMainUp = false;
		getMainGO = null;
		getLastMainGO = null;
		hit = new RaycastHit2D[maxTouches];
	}
	
	// Update is called once per frame
	void Update () {
		if(!canControl) { return; }
		
		getMainDown = false;
		getMain = false;
		getMainUp = false;
		
		hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, mask);
		if(hit[0]) {
			getMainGO = hit[0].collider.gameObject;
		} else {
			getMainGO = null;
			// While nothing is under the pointer, the enter time keeps following the clock.
			getMainEnterTime = Time.time;
		}
			
		if(Input.GetMouseButtonDown(0)) { getMainDown = true; }
		if(Input.GetMouseButton(0)) { getMain = true; }
		if(Input.GetMouseButtonUp(0)) { getMainUp = true; }
		
		
		// CHECKS FOR LEAVES AND ENTERS
		if(getMainGO!=getLastMainGO) {
			if(getLastMainGO && OnMainLeave!=null) { OnMainLeave(getLastMainGO); }
			getLastMainGO = getMainGO;
			if(getMainGO && OnMainEnter!=null) { getMainEnterTime = Time.time; OnMainEnter(getMainGO); getMainGOEnter = getMainGO; }
		}
		if(getLastMainGO && getMainGO==getLastMainGO && OnMainStay!=null) { OnMainStay(getMainGO); }
	}
}
