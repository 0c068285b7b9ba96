/*
 * Drag-scrolls a row of shop weapons with momentum and a rubber-band edge. Start spaces the items
 * to fill whole screen widths and works out how far the row can travel. Each Update turns drags on
 * masked hitboxes into movement, keeps the release speed as decaying momentum, and lets the row
 * overshoot each end by damp before pulling it back. It handles input only while Shop.S.canControl
 * is set.
 */
using UnityEngine;

public class ShopWeaponScroll : MonoBehaviour {

	public Transform[] items;
	public Transform itemParent;
	
	public float spacing = 1f;
	public float offset = 0f;
	float scrollLengthTotal;
	float scrollLength;
	float activeScrollLength;
	
	[HideInInspector]
	public bool scrolled = false;
	
	float scrollValue;
	float scrollAmount;
	public float damp = 0.05f;
	
	public float scrollForceMultiplier = 100f;
	float scrollForce;
	
	float screenUx;
	float screenUy;
	
	Vector3 startPos;
	Vector3 endPos;
	
	public SpriteRenderer limitMask1;
	public SpriteRenderer limitMask2;
	
	RaycastHit2D hit;
	public LayerMask mask;
	string hitControlName = string.Empty;
	
	Vector3 lastTouchPos;
	float deltaMove;
	float addedForce;
	
	public Transform scrollBar;
	float scrollBarLength = 0.2815f;
	
	void Awake () {
		screenUy = Camera.main.orthographicSize*2f;
		screenUx = screenUy * ((float) Screen.width / Screen.height);
	}
	
	// Use this for initialization
	void Start () {
		startPos = -new Vector3(screenUx*0.5f, 0f, 0f);
		transform.localPosition = startPos;
		itemParent.localPosition = itemParent.localPosition.SetX(0);
		activeScrollLength = screenUx;
		
		// Set the scroll bar graphics in place.
		scrollBar.parent.localPosition = scrollBar.parent.localPosition.SetX(startPos.x);
		scrollBar.parent.localScale = scrollBar.parent.localScale.SetX(3.15f*activeScrollLength);
		scrollBar.localScale = scrollBar.localScale.SetX(scrollBarLength);
		
		// spacing is widened so a whole number of items fills one screen: a screen 17.78 units
		// wide with spacing 4 fits 4 items, so spacing becomes 4.445. spacing must not exceed the
		// screen width, or the count is 0.
		int itemsPerScreen = (int) (activeScrollLength/spacing);
		spacing = activeScrollLength/itemsPerScreen;
		scrollLengthTotal = 2f*offset + spacing*items.Length;
		// How far the row can travel: its full length less one visible screen.
		scrollLength = scrollLengthTotal - activeScrollLength;
		
		for(int i=0; i<items.Length; i++) {
			Vector3 pos = items[i].localPosition;
			pos.x = offset + spacing*(i+0.5f);
			items[i].localPosition = pos;
		}
		
		endPos = startPos - new Vector3(scrollLength, 0f, 0f);
	}
	
	// Gets the scroll value from 0 to 1.
	float getScrollValue () {
		return (itemParent.localPosition.x-startPos.x) / (endPos.x-startPos.x);
	}
	
	// Gets the scroll value from 0 to 1 from the given world space distance.
	float getScrollValue (float x) {
		// Gives 0 at scrollAmount 0 and 1 when scrollAmount equals scrollLength.
		return x / scrollLength;
	}
	
	void Update() {
		float addScroll = 0f;
		
		if(Shop.S.canControl) {
			if(hitControlName!=string.Empty) {
				if(Input.GetMouseButtonUp(0)) {
					if(hitControlName=="Scroll Hitbox") {
						scrollForce = addedForce*scrollForceMultiplier;
						scrollForce = Mathf.Clamp(scrollForce, -30f, 30f);
					} else {
						scrollForce = addedForce*scrollForceMultiplier;
						scrollForce = -Mathf.Clamp(scrollForce, -30f, 30f);
					}
					hitControlName = string.Empty;
				}
				else if(Input.GetMouseButton (0)) {
					if(hitControlName=="Scroll Hitbox") {
						// Converts pointer travel from pixels to world units: 96 pixels on a 1920
						// pixel wide screen that is 17.78 units across moves 0.889 units.
						addScroll += ((Input.mousePosition.x-lastTouchPos.x)/Screen.width)*screenUx;
						
						// Reset added force if it has a different sign.
						if(addedForce!=0f && addScroll!=0f && Mathf.Sign(addedForce)!=Mathf.Sign(addScroll)) {
							addedForce = 0f;
						}
						addedForce += addScroll;
						addedForce = Util.Min(Mathf.Abs(addedForce)-2f*Time.deltaTime, 0f) * Mathf.Sign(addedForce);
					} else {
						// Other hitboxes move the row the opposite way to the drag.
						addScroll -= ((Input.mousePosition.x-lastTouchPos.x)/Screen.width)*screenUx;
						
						// Reset added force if it has a different sign.
						if(addedForce!=0f && addScroll!=0f && Mathf.Sign(addedForce)!=-Mathf.Sign(addScroll)) {
							addedForce = 0f;
						}
						addedForce -= addScroll;
						addedForce = Util.Min(Mathf.Abs(addedForce)-2f*Time.deltaTime, 0f) * Mathf.Sign(addedForce);
					}
					deltaMove += addScroll;
					
					// More than 0.3 units of total drag marks a scroll rather than a tap, and Shop
					// reads this flag.
					if(Mathf.Abs(deltaMove)>0.3f) {
						scrolled = true;
					}
				}
			}
			
			// This runs after the drag code, so on the press frame only the hit name and
			// lastTouchPos are recorded, and drag measuring starts on the next frame.
			if(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
				hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, mask);
				if(hit && Input.GetMouseButtonDown(0)) {
					scrollForce = 0f;
					scrolled = false;
					deltaMove = 0f;
					addedForce = 0f;
					hitControlName = hit.collider.gameObject.name;
				}
				lastTouchPos = Input.mousePosition;
			}
		} else {
			hitControlName = string.Empty;
		}
		
		float leftScale = 0f;
		float rightScale = 0f;
		
		// SCROLL MOMENTUM
		if(scrollForce<0f) {
			scrollForce = Util.Max(scrollForce+Time.deltaTime*40f, 0f);
		} else if(scrollForce>0f) {
			scrollForce = Util.Min(scrollForce-Time.deltaTime*40f, 0f);
		}
		addScroll += scrollForce*Time.deltaTime;
		
		scrollAmount -= addScroll;
		
		scrollValue = Mathf.Clamp(getScrollValue (scrollAmount), -damp, 1f+damp);
		
		// Gradually change scroll value while out of bounds
		if(scrollValue<0) {
			scrollForce = 0f;
			leftScale = -scrollValue/damp;
			scrollAmount += addScroll * leftScale;
			if(!Input.GetMouseButton(0)) {
				scrollAmount += 20f*Time.deltaTime;
			}
			
		} else if(scrollValue>1) {
			scrollForce = 0f;
			rightScale = (scrollValue-1f)/damp;
			scrollAmount -= -addScroll * rightScale;
			if(!Input.GetMouseButton(0)) {
				scrollAmount -= 20f*Time.deltaTime;
			}
		}
		limitMask1.color = limitMask1.color.SetAlpha(0.2f*leftScale);
		limitMask2.color = limitMask2.color.SetAlpha(0.2f*rightScale);
		
		itemParent.localPosition = itemParent.localPosition.SetX(-scrollAmount);
		// Maps the clamped value 0 to 1 onto a bar x from 0 to about 0.248.
		scrollBar.localPosition = scrollBar.localPosition.SetX(Mathf.Clamp(scrollValue,0f,1f) / (3.15f + scrollBarLength*3.15f));
	}
}
