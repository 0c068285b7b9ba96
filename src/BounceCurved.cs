using UnityEngine;
using System.Collections;

/// <summary>
/// Bounce whose shape follows an animation curve normalized to time 0..1 and a peak value of 1.
/// </summary>
public class BounceCurved : Bounce 
{
	public AnimationCurve Curve;
	protected override void Awake()
	{
		base.Awake();
		NormalizeCurve();
	}
	/// <summary>
	/// Needs at least one key, a nonzero last key time and a nonzero highest value, else the
	/// division breaks.
	/// </summary>
	void NormalizeCurve()
	{
		Keyframe[] keyframes = Curve.keys;
		//Find the highest keyframe
		Keyframe mostValuable = keyframes[0];
		for(int i=0; i<Curve.length; i++)
		{
			if(keyframes[i].value > mostValuable.value)
				mostValuable = keyframes[i];
		}
		//In order to make time last from range[0,1] we divide each keyframe by
		//the last keyframe's time.
		//Similarly for value we multiply by a constant value
		float normalizedTime = 1.0f / keyframes[Curve.length-1].time;
		// A peak value of 2 gives a factor of 0.5, so the curve's highest key becomes 1.
		float normalizedValue = 1.0f / mostValuable.value;
		for(int i=0; i<Curve.length; i++)
		{
			keyframes[i].time *= normalizedTime;
			keyframes[i].value *= normalizedValue;
		}
		//Finally apply to the actual curve
		Curve.keys = keyframes;
	}
	
	public override IEnumerator BounceSimple(float time)
	{
		this.time = time;
		float localStartTime;
		globalStartTime = localStartTime = Time.time;
		t = 0;
		// Runs a single pass over the given time; the curve itself must return to 0 to end at rest
		// scale.
		while(t < time && localStartTime == globalStartTime) 
		{ //Up
			t = Util.Max(t + Time.deltaTime, time);
			transform.localScale = Lerp(startScale, endScale, Curve.Evaluate(t/time));
			yield return null;
		}
		yield break;
	}
}
