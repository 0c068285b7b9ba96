/*
 * Raycasts the pointer each frame against the 2D physics layers in mask, storing the result in hit
 * and a pointer count in touchCount. When Game.G.isPC is true it uses the mouse, otherwise
 * touches.
 */
using UnityEngine;

public class TouchControl : MonoBehaviour 
{
	public static TouchControl TC;
	public LayerMask mask;
	public RaycastHit2D[] hit;
	public bool canControl {get; private set;}
	public int touchCount {get; private set;}
	private int maxTouches = 1;
	
	void Awake()
	{
		if(!TC)
			TC = this;
		hit = new RaycastHit2D[maxTouches];
		canControl = true;
	}
	
	void Update()
	{
		if(!canControl)
			return;
			
		touchCount = 0;
		if(Game.G.isPC)
		{
			// A zero direction and zero distance test only what lies at the point itself.
			hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero, 0f, mask);
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
			{
				touchCount = 1;
			}
		}
		else
		{
			touchCount = (int)Util.Max(Input.touchCount, maxTouches);
			// hit has maxTouches entries, so this loop bound must stay within that.
			for (int i = 0; i < Util.Max(Input.touchCount, maxTouches); i++)
			{
				Touch touch = Input.GetTouch(i);
				hit[i] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position),Vector2.zero, 0f, mask);
			}
		}
	}
}
