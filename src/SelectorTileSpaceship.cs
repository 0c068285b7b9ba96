/*
 * Spaceship level tile that squashes on press and shows a locked sprite. While unlocked, it runs a
 * blink loop that swaps the sprite, hides the pupils, then moves them to a random position set.
 */
using UnityEngine;
using System.Collections;

public class SelectorTileSpaceship : SelectorTile {
	
	public float blinkFrequency = 10f;
	
	public Transform zombieParent;
	
	public SpriteRenderer mainRenderer;
	public Sprite[] sprites;
	
	public Transform[] pupils;
	public Vector3[] pupilsPositionSets;

	Vector3 startScale = Vector3.zero;
	Vector3 endScale = Vector3.zero;
	
	QLerp_Bounce bounce = null;
	
	bool locked = true;
	
	void Awake () {
	}
	
	
	/// <summary>
	/// The bounce runs between the current scale and 80% of it. BounceUp and BounceDown need this
	/// call first, because bounce starts as null.
	/// </summary>
	public override void Initialize (int level) {
		this.level = level;
		float amount = -0.2f;
		
		// Calculate scale based on the bounce amount.
		startScale = zombieParent.localScale; endScale = startScale * (1f+amount);
		bounce = zombieParent.Bounce(0.3f, 1, startScale, endScale, false);
	}
		
	
	IEnumerator Blink () {
		yield return new WaitForSeconds(Random.value * blinkFrequency);
		while(!locked) {
			mainRenderer.sprite = sprites[1];
			foreach(Transform P in pupils) {
				P.renderer.enabled = false;
			}
			yield return new WaitForSeconds(0.5f);
			mainRenderer.sprite = sprites[0];
			// The position sets are stored flat, pupils.Length entries per set; with 2 pupils and
			// 6 entries there are 3 sets, and set 1 uses entries 2 and 3.
			int pupilSetIndex = Random.Range(0, pupilsPositionSets.Length/pupils.Length);
			for(int i=0; i<pupils.Length; i++) {
				Transform P = pupils[i];
				P.renderer.enabled = true;
				P.localPosition = pupilsPositionSets[pupilSetIndex*pupils.Length+i];
			}
			yield return new WaitForSeconds(blinkFrequency + Random.Range(0f, blinkFrequency*0.5f));
		}
	}
	
	public override void BounceUp () {
		bounce.SetScale(endScale, startScale);
		bounce.FlipT();
		bounce.start();
	}
	public override void BounceDown () {
		bounce.SetScale(startScale, endScale);
		bounce.FlipT();
		bounce.start();
	}
	
	
	public override void Lock () {
		locked = true;
		mainRenderer.sprite = sprites[2];
		stars.gameObject.SetActive(false);
		foreach(Transform P in pupils) {
			P.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Each call starts another Blink loop, and Lock ends a loop only after its current wait, since
	/// locked is checked at the top of the loop.
	/// </summary>
	public override void Unlock () {
		locked = false;
		mainRenderer.sprite = sprites[0];
		stars.gameObject.SetActive(true);
		foreach(Transform P in pupils) {
			P.renderer.enabled = true;
		}
		StartCoroutine(Blink());
	}
}
