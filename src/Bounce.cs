/*
 * Animates a transform's local scale between the scale captured in Awake and a bounceValue
 * multiple of it, going toward the end scale over half of time and back over the other half. Each
 * bounce coroutine writes Time.time into globalStartTime when it starts and keeps looping only
 * while that still equals its own start time, so starting another bounce on the same component
 * makes any running one stop at its next frame. The shared field t carries progress so BounceX and
 * BounceY can resume mid-bounce, and BounceXY chains them with its own guard.
 */
using UnityEngine;
using System.Collections;

public class Bounce : MonoBehaviour 
{
	public Vector3 startScale {get; protected set;}
	public Vector3 endScale {get; protected set;}
	public float time = 1;
	public float bounceValue = 0.75f;
	protected float t = 0;
	protected float globalStartTime;
	protected float combinedGlobalStartTime;

	protected virtual void Awake()
	{
		startScale = transform.localScale;
		// With the default bounceValue of 0.75, a start scale of (2,2,2) gives an end scale of
		// (1.5,1.5,1.5); subclasses overriding Awake must call this to get both scales.
		endScale = startScale * bounceValue;
	}

	/// <summary>
	/// The base version only waits one frame; BounceCurved overrides it with a timed, curve-driven
	/// scale.
	/// </summary>
	public virtual IEnumerator BounceSimple(float time)
	{
		yield return null;
	}
	public virtual IEnumerator BounceSimple()
	{
		float localStartTime, halfTime = time * 0.5f;
		globalStartTime = localStartTime = Time.time;
		// Two bounces started in the same frame share one Time.time value, so neither cancels the
		// other.
		while(t < halfTime && localStartTime == globalStartTime) 
		{ //Up
			t = Util.Max(t + Time.deltaTime, halfTime);
			transform.localScale = Lerp(startScale, endScale, t/halfTime);
			yield return null;
		}
		while(t > 0 && localStartTime == globalStartTime)
		{ //Down
			t = Util.Min(t - Time.deltaTime, 0);
			transform.localScale = Lerp(startScale, endScale, t/halfTime);
			yield return null;
		}
		yield break;
	}
	public virtual IEnumerator BounceX()
	{
		float localStartTime, halfTime = time * 0.5f;
		globalStartTime = localStartTime = Time.time;
		Vector3 temp = transform.localScale;
		// Resumes from the current x: with start 1, end 0.75, current 0.875 and time 1, t =
		// |-0.125 / -0.25| * 0.5 = 0.25.
		t = Mathf.Abs((temp.x - startScale.x) / (endScale.x - startScale.x)) * halfTime;
		while(t < halfTime && localStartTime == globalStartTime) 
		{ //Up
			t = Util.Max(t + Time.deltaTime, halfTime);
			temp.x = Mathf.Lerp(startScale.x, endScale.x, t/halfTime);
			transform.localScale = temp;
			yield return null;
		}
		while(t > 0 && localStartTime == globalStartTime)
		{ //Down
			t = Util.Min(t - Time.deltaTime, 0);
			// The return phase blends toward temp, whose x is the end value and whose other
			// components are those read when the call began.
			transform.localScale = Lerp(startScale, temp, t/halfTime);
			yield return null;
		}
		yield break;
	}
	public virtual IEnumerator BounceY()
	{
		float localStartTime, halfTime = time * 0.5f;
		globalStartTime = localStartTime = Time.time;
		Vector3 temp = transform.localScale;
		t = Mathf.Abs((temp.y - startScale.y) / (endScale.y - startScale.y)) * halfTime;
		while(t < halfTime && localStartTime == globalStartTime) 
		{ //Up
			t = Util.Max(t + Time.deltaTime, halfTime);
			temp.y = Mathf.Lerp(startScale.y, endScale.y, t/halfTime);
			transform.localScale = temp;
			yield return null;
		}
		while(t > 0 && localStartTime == globalStartTime)
		{ //Down
			t = Util.Min(t - Time.deltaTime, 0);
			transform.localScale = Lerp(startScale, temp, t/halfTime);
			yield return null;
		}
		yield break;
	}
	public virtual IEnumerator BounceXY()
	{
		float localTime;
		combinedGlobalStartTime = localTime = Time.time;
		yield return StartCoroutine(BounceX());
		// A newer BounceXY has replaced combinedGlobalStartTime while BounceX ran, so this one
		// leaves the Y step to it.
		if(combinedGlobalStartTime != localTime)
			yield break;
		yield return StartCoroutine(BounceY());
	}
	/// <summary>
	/// Unlike Vector3.Lerp the factor is not clamped, so t outside 0..1 extrapolates past a or b.
	/// </summary>
	protected Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return a*(1-t) + b*(t);
	}
}
