/*
 * Gives a sprite button two tint colors and a press animation: Awake captures the scale and an end
 * scale 20% smaller (factor 1 + -0.2 = 0.8) and builds one QLerp_Bounce, which BounceDown and
 * BounceUp reuse with the two scales in opposite order.
 */
using UnityEngine;

public class Button : MonoBehaviour 
{
	public SpriteRenderer mainRend;
	protected Vector3 startScale, endScale;
	protected QLerp_Bounce bounce;
	public Color colorUp;
	public Color colorDown;
	
	void Awake()
	{
		float endScaleValue = -0.2f;
		startScale = transform.localScale;
		endScale = startScale * (1+endScaleValue);
		
		bounce = transform.Bounce(0.3f, 1, startScale, endScale, false);
	}
	public virtual void SetColorUp()
	{
		mainRend.color = colorUp;
	}
	public virtual void SetColorDown()
	{
		mainRend.color = colorDown;
	}
	public virtual void BounceUp()
	{
		bounce.SetScale(endScale, startScale);
		bounce.FlipT();
		bounce.start();
	}
	public virtual void BounceDown()
	{
		bounce.SetScale(startScale, endScale);
		bounce.FlipT();
		bounce.start();
	}
}
