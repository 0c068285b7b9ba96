/*
 * Places an object at a corner of the main orthographic camera's view, plus an offset. This
 * happens on Start when automatic is set, or whenever Set is called.
 */
using UnityEngine;

public class SnapToCorner : MonoBehaviour
{
	public enum Corner { TopLeft, TopRight, BottomLeft, BottomRight }

	public Corner corner;
	public Vector2 offset;
	public bool automatic = false;

	void Start()
	{
		if(automatic)
			Set(corner, offset);
	}
	
	public void Set(Vector2 offset)
	{
		Set(corner, offset);
	}
	public void Set(Corner corner, Vector2 offset)
	{
		Vector2 pos = new Vector2(0,0);
		float height = Camera.main.orthographicSize;
		// Half-width comes from half-height times the aspect ratio. For example, size 5 at
		// 1920x1080 gives 8.89, so TopRight is (8.89, 5) from the camera.
		float width = height * ((float)Screen.width/Screen.height);
		
		switch(corner)
		{
			case Corner.TopLeft: pos = new Vector2(-width, height); break;
			case Corner.TopRight: pos = new Vector2(width, height); break;
			case Corner.BottomLeft: pos = new Vector2(-width, -height); break;
			case Corner.BottomRight: pos = new Vector2(width, -height); break;
			default: break;
		}
		
		pos = pos + Util.ToVector2(Camera.main.transform.position);
		
		transform.position = pos + offset;
	}
}
