/*
 * A pooled 3D text object: the Make overloads set text, position, scale, color and anchor, and the
 * Queue methods wrap a task list in a QTask, mark the object used, run the list and then Reset it.
 * Reset kills leftover tasks, clears both lists, parks the mesh at (-128,-128,-128) and hides it,
 * freeing it for reuse. syncQueue holds groups run one after another, while asyncQueue holds tasks
 * awaited in order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Text3D : MonoBehaviour 
{
	/// <summary>
	/// Set true by every Queue method and false when its coroutine finishes; TextCentral's pool
	/// skips text with it set.
	/// </summary>
	[NonSerialized] public bool isUsed;
	
	public TextMesh textMesh;
	[HideInInspector] public List<QTask[]> syncQueue = new List<QTask[]>();
	[HideInInspector] public List<QTask> asyncQueue = new List<QTask>();
	
	public void Initialize()
	{
		Reset();
	}
	public void Make(bool hidden)
	{
		if(hidden)
			Hide();
		else
			Unhide();
	}
	public void Make(string text, Vector3 pos, float scale, bool hidden)
	{
		textMesh.text = text;
		textMesh.transform.position = pos;
		textMesh.transform.localScale = new Vector3(scale, scale, scale);
		Make(hidden);
	}
	public void Make(string text, Vector3 pos, float scale, Color color, bool hidden)
	{
		textMesh.color = color;
		Make(text, pos, scale, hidden);
	}
	public void Make(string text, Color color, bool hidden)
	{
		textMesh.text = text;
		textMesh.color = color;
		Make(hidden);
	}
	/// <summary>
	/// Overloads chain from most to fewest parameters, each setting its own field and passing the
	/// rest on.
	/// </summary>
	public void Make(string text, Vector3 pos, float scale, Color color, TextAnchor anchor, bool hidden)
	{
		textMesh.anchor = anchor;
		Make(text, pos, scale, color, hidden);
	}
	
	public QTask Queue()
	{
		isUsed = true;
		return QTask.Make(QueueCoroutine());
	}
	protected IEnumerator QueueCoroutine()
	{
		for(int i=0; i<syncQueue.Count; i++)
		{
			QTask[] Q = syncQueue[i];
			Coroutine[] C = new Coroutine[Q.Length];
			// All tasks of a group start before any is awaited, so they run together and the next
			// group starts only after the slowest finishes.
			for(int j=0; j<Q.Length; j++)
				C[j] = StartCoroutine(Q[j].startAsCoroutine());
			for(int j=0; j<Q.Length; j++)
				yield return C[j];
		}
		syncQueue.Clear();
		isUsed = false;
		Reset();
		yield break;
	}
	public QTask QueueSimple()
	{
		isUsed = true;
		return QTask.Make(QueueSimpleCoroutine());
	}
	protected IEnumerator QueueSimpleCoroutine()
	{
		for(int i=0; i<syncQueue.Count; i++)
		{
			// Only the first task of each group runs here; the others are neither started nor
			// killed by this loop and are dropped by the Clear after it.
			QTask Q = syncQueue[i][0];
			Coroutine C = StartCoroutine(Q.startAsCoroutine());
			yield return C;
		}
		syncQueue.Clear();
		isUsed = false;
		Reset();
		yield break;
	}
	public QTask QueueAsync()
	{
		isUsed = true;
		return QTask.Make(QueueAsyncCoroutine());
	}
	protected IEnumerator QueueAsyncCoroutine()
	{
		for(int i=0; i<asyncQueue.Count; i++)
		{
			yield return asyncQueue[i]._doCoroutine;	
		}
		asyncQueue.Clear();
		isUsed = false;
		Reset();
		yield break;
	}
	public QTask Queue(QTask Q)
	{
		isUsed = true;
		return QTask.Make(QueueOneCoroutine(Q));
	}
	protected IEnumerator QueueOneCoroutine(QTask Q)
	{
		yield return StartCoroutine(Q.startAsCoroutine());
		isUsed = false;
		Reset();
		yield break;
	}
	/// <summary>
	/// Unlike the Queue methods, this leaves isUsed untouched and never calls Reset.
	/// </summary>
	public QTask Wait(float duration)
	{
		return QTask.Make(WaitCoroutine(duration));
	}
	protected IEnumerator WaitCoroutine(float duration)
	{
		yield return new WaitForSeconds(duration);
	}
	public void Reset()
	{
		if(asyncQueue.Count > 0)
		{
			foreach(QTask Q in asyncQueue)
				Q.kill();
			asyncQueue.Clear();
		}
		if(syncQueue.Count > 0)
		{
			foreach(QTask[] Q in syncQueue)
				foreach(QTask Qq in Q)
					Qq.kill();
			syncQueue.Clear();
		}
		
		textMesh.transform.position = new Vector3(-128, -128, -128);
		Hide();
	}
	public void Hide()
	{
		renderer.enabled = false;
	}
	public void Unhide()
	{
		renderer.enabled = true;
	}
}
