/*
 * Pooled coin that sits off-screen at (-128, -128) with physics frozen until Make launches it from
 * a point with a random push. Its first collision squashes the skin with a bounce. Then, 0.75
 * seconds later, Reset parks it again and clears isUsed so the pool can hand it out once more.
 */
using UnityEngine;
using System.Collections;

public class CoinBehaviour : MonoBehaviour {

	public Transform skin;

	bool resetting = false;
	QLerp_Bounce bounce;
	Vector3 skinStartScale, skinEndScale;

	public bool isUsed { get; private set; }

	public void Initialize()
	{
		skinStartScale = skin.localScale;
		skinEndScale = skinStartScale * 0.8f;

		bounce = skin.Bounce(0.3f, 2, skinStartScale, skinEndScale);

		transform.position = new Vector3(-128, -128, transform.position.z);
		rigidbody2D.isKinematic = true;
		collider2D.enabled = false;
	}

	public void Make(Vector2 pos, float scale)
	{
		isUsed= true;
		rigidbody2D.isKinematic = false;
		collider2D.enabled = true;
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		transform.localScale = new Vector3(scale, scale, scale);
		rigidbody2D.AddForce(Util.ToVector2(Util.DirectionPreset("120")) * Random.Range(150f, 200f));
	}

	/// <summary>
	/// Only one reset runs at a time, because resetting stops further collisions from starting
	/// another reset while the delay is pending.
	/// </summary>
	IEnumerator Reset(float delay)
	{
		resetting = true;
		yield return new WaitForSeconds(delay);
		transform.position = new Vector3(-128, -128, transform.position.z);
		rigidbody2D.isKinematic = true;
		collider2D.enabled = false;
		resetting = false;
		isUsed = false;
	}

	void OnCollisionEnter2D(Collision2D c)
	{
		if(!resetting)
		{
			StartCoroutine(Reset(0.75f));
		}
		bounce.SetScale(skinStartScale, skinStartScale * (0.8f + Util.Min(1 - c.relativeVelocity.magnitude/5, 0)*0.2f));
		bounce.start();
	}

}
