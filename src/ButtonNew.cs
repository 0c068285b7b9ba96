/*
 * Same press animation as Button, but it scales the assigned bounceObject instead of this
 * component's own transform.
 */
using UnityEngine;

public class ButtonNew : Button
{
	public Transform bounceObject;
	void Awake()
	{
		float endScaleValue = -0.2f;
		startScale = bounceObject.localScale;
		endScale = startScale * (1+endScaleValue);
		
		bounce = bounceObject.Bounce(0.3f, 1, startScale, endScale, false);
	}
}
