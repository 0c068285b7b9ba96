using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the pop-up windows: its renderers stay hidden while it is closed, it fades and scales in
/// and out on unscaled time so it works while the game is paused, and a release over the exit
/// button closes and destroys it.
/// </summary>
public class QWindowBasic : MonoBehaviour
{
	public delegate void WindowClosed();
	public event WindowClosed OnWindowClosed;

	public TextMesh title;
	public TextMesh mainText;
	public GameObject exitButton;
	public AnimationCurve openCurve;

	protected RaycastHit2D[] hit;
	protected int maxTouches = 1;
	protected Vector3 originalScale;
	protected GameObject getMainGO;
	protected GameObject getLastMainGO;

	protected List<Renderer> renderers = new List<Renderer>();
	protected List<float> originalAlphas = new List<float>();

	public bool canControl { get; protected set; }
	/// <summary>
	/// 0 closed, 1 open, 2 opening or closing.
	/// </summary>
	public int state { get; protected set; }

	/// <summary>
	/// Scales the window with the camera's orthographic size, 5 being the reference, and opens it.
	/// </summary>
	protected virtual void Awake()
	{
		hit = new RaycastHit2D[maxTouches];
		SubscribeRenderersIn(transform);

		transform.localScale *= Camera.main.orthographicSize / 5f;
		originalScale = transform.localScale;

		Open();
	}

	/// <summary>
	/// Adds every renderer under T not yet in the list, with its alpha at that time, and hides it.
	/// </summary>
	public void SubscribeRenderersIn(Transform T)
	{
		foreach(Renderer R in T.GetComponents<Renderer>())
		{
			if(renderers.Contains(R)) continue;
			renderers.Add(R);
			originalAlphas.Add(R.material.color.a);
			R.enabled = false;
		}
		foreach(Transform child in T)
			SubscribeRenderersIn(child);
	}

	/// <summary>
	/// Drops renderers destroyed since, and takes in those added to the window since.
	/// </summary>
	public void RefreshRenderLists()
	{
		for(int x = renderers.Count - 1; x >= 0; x--)
		{
			if(!renderers[x])
			{
				renderers.RemoveAt(x);
				originalAlphas.RemoveAt(x);
			}
		}
		SubscribeRenderersIn(transform);
	}

	public void SetControl(bool canControl)
	{
		this.canControl = canControl;
	}

	protected virtual void Update()
	{
		if(!canControl) return;
		hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0);

		if(hit[0]) getMainGO = hit[0].collider.gameObject;
		else getMainGO = null;

		if(getMainGO != getLastMainGO){
			if(getLastMainGO) OnMainLeave(getLastMainGO);
			getLastMainGO = getMainGO;
			if(getMainGO) OnMainEnter(getMainGO);
		}

		if(getLastMainGO && getMainGO == getLastMainGO){
			OnMainStay(getMainGO);
		}

		if(Input.GetMouseButtonUp(0) && exitButton && getMainGO == exitButton){
			SoundManager.S.popSource.Play();
			Close(true);
		}
	}

	protected virtual void OnMainEnter(GameObject G){
	}

	protected virtual void OnMainStay(GameObject G){
	}

	protected virtual void OnMainLeave(GameObject G){
	}

	public virtual void Open()
	{
		// Ignored while opening or open.
		if(state == 2 || state == 1) return;
		QTask.Make(OpenCoroutine());
	}

	protected virtual IEnumerator OpenCoroutine()
	{
		state = 2;

		RefreshRenderLists();

		float duration = 0.5f;

		for(int x=0; x<renderers.Count; x++){
			Renderer R = renderers[x];
			R.enabled = true;
			R.FadeI(duration, 0, originalAlphas[x]);
		}
		QLerp_ScaleCurvedI S = transform.ScaleCurvedIFor(duration, originalScale*0.8f, originalScale, openCurve, false);
		yield return StartCoroutine(S.startAsCoroutine());

		state = 1;
		SetControl(true);
	}

	public virtual void Close(bool destroy)
	{
		// Ignored while opening or closing, and when closed.
		if(state == 2 || state == 0) return;
		SetControl(false);
		QTask.Make(CloseCoroutine(destroy));
	}

	/// <summary>
	/// The open animation played back; then the renderers are hidden and OnWindowClosed is raised.
	/// </summary>
	protected virtual IEnumerator CloseCoroutine(bool destroy)
	{
		state = 2;

		float duration = 0.5f;

		for(int x=0; x<renderers.Count; x++){
			if(renderers[x]) renderers[x].FadeI(duration, originalAlphas[x], 0);
		}
		QLerp_ScaleCurvedI S = transform.ScaleCurvedIFor(duration, originalScale, originalScale*0.8f, openCurve, false);
		yield return StartCoroutine(S.startAsCoroutine());

		foreach(Renderer R in renderers)
			if(R) R.enabled = false;
		state = 0;
		if(OnWindowClosed != null) OnWindowClosed();
		if(destroy) Destroy(gameObject);
	}
}
