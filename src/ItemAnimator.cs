/*
 * Loops a sprite animation on itemRenderer at mainFPS frames per second, starting the loop each
 * time the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class ItemAnimator : MonoBehaviour 
{
	public Sprite[] mainAnimation;
	public int mainNextFrame;
	public SpriteRenderer itemRenderer;
	public float mainFPS = 10f;
	
	void OnEnable()
	{
		StartCoroutine(Animate());
	}
	
	protected IEnumerator Animate()
	{
        while (true)
        {
			// The index advances before drawing and wraps by the array length, so mainAnimation
			// needs at least one sprite.
			mainNextFrame = (mainNextFrame + 1) % mainAnimation.Length;
			itemRenderer.sprite = mainAnimation[mainNextFrame];
			
			yield return new WaitForSeconds(1f/mainFPS);
		}
	}
}
