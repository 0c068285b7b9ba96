/*
 * Starts a curved scale from startScale to endScale over duration as soon as the object starts.
 */
using UnityEngine;

public class QLerp_ScaleCurvedI_Automatic : MonoBehaviour {

	public AnimationCurve curve;
	public Vector3 startScale = new Vector3(1, 1, 1), endScale = new Vector3(2, 2, 2);
	public float duration = 1;

	void Start()
	{
		transform.ScaleCurvedIFor(duration, startScale, endScale, curve);
	}
}
