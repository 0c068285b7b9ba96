/*
 * Level tile base that draws stars and a 1-based level number, leaving the other behaviour to
 * overrides.
 */
using UnityEngine;

public class SelectorTile : MonoBehaviour {

	[HideInInspector]
	public int level {get; protected set;}
	
	public SpriteRenderer stars;
	public Sprite[] starSprites;
	public TextMesh numberText;
	
	public virtual void Initialize (int level) {
		
	}
	
	public virtual void Unlock () {
		
	}
	
	public virtual void Lock () {
		
	}
	
	/// <summary>
	/// A count of 0 hides the stars; any n above 0 shows starSprites[n-1], so the array needs one
	/// sprite for each possible count.
	/// </summary>
	public void SetStars (int starCount) {
		if(starCount==0) { stars.enabled = false; }
		else {
			stars.enabled = true;
			stars.sprite = starSprites[starCount-1];
		}
	}
	
	public void SetNumber (int number) {
		numberText.gameObject.SetActive(true);
		numberText.text = (number+1).ToString();
	}
	
	public virtual void BounceDown () {
		
	}
	
	public virtual void BounceUp () {
		
	}
}
