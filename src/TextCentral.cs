/*
 * Hands out pooled Text3D objects and builds floating damage, bonus and announcement texts from
 * them. Each TextCacheClass owns one prefab's array of instances made in Awake; Allocate picks by
 * a round-robin cursor, falls back to a linear search for a free entry and grows the array when
 * none is free. The Make methods fill the text, add move, scale, fade and follow tasks to its
 * queues and start them, and the Text3D returns itself to the pool when its queue ends. The first
 * instance becomes the static TC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextCentral : MonoBehaviour 
{
	public static TextCentral TC;
	public static Color[] textColors;
	public Color[] allTextColors;
	public TextCacheClass[] textCache;
	
	protected void Awake()
	{
		if(!TC)
			TC = this;
		// Assigned by every instance, unlike TC, so the last TextCentral to wake sets the shared
		// colors.
		textColors = allTextColors;
		
		foreach(TextCacheClass textClass in textCache)
			textClass.Initialize();
	}
	
	/// <summary>
	/// Allocate does not set isUsed, so this text stays free to the pool until one of its Queue
	/// methods runs.
	/// </summary>
	public Text3D Make(int index, bool hidden)
	{
		Text3D text = Allocate(index);
		text.Make(hidden);
		
		return text;
	}
	public Text3D MakeDamage(string text, Color color, Transform followTR, Vector3 offset, 
		float moveSpeed, float startScale, float endScale, float startAlpha, float duration)
	{
		Text3D T = Allocate(0);
		T.Make(text, followTR.position + offset, startScale, color, TextAnchor.LowerLeft, false);
		
		Vector3 startScaleV = new Vector3(startScale, startScale, startScale);
		Vector3 endScaleV = new Vector3(endScale, endScale, endScale);
		Transform transform = T.transform;
		
		{
			// All four tasks share duration and run at once; QueueAsync waits for each, then
			// recycles the text.
			T.asyncQueue.Add(
				transform.MoveFor(duration, moveSpeed, Util.DirectionPreset("45")).task
			);
		}
		{
			T.asyncQueue.Add(
				transform.ScaleFor(duration, startScaleV, endScaleV).task
			);
		}
		{
			T.asyncQueue.Add(
				transform.renderer.Fade(duration, startAlpha).task
			);
		}
		{
			T.asyncQueue.Add(
				transform.FollowFor(duration, followTR).task
			);
		}
		T.QueueAsync();
		
		return T;
	}
	public Text3D MakeBonus(string text, Color color, Vector3 pos, Vector3 offset, 
		float moveSpeed, float startScale, float endScale, float startAlpha, float duration)
	{
		Text3D T = Allocate(0);
		// Built at scale 1; the ScaleFor task below is given startScale and endScale.
		T.Make(text, pos + offset, 1, color, TextAnchor.MiddleCenter, false);
		Vector3 startScaleV = new Vector3(startScale, startScale, startScale);
		Vector3 endScaleV = new Vector3(endScale, endScale, endScale);
		Transform transform = T.transform;
		
		{
			T.asyncQueue.Add(
				transform.MoveFor(duration, moveSpeed, Util.DirectionPreset("45")).task
			);
		}
		{
			T.asyncQueue.Add(
				transform.ScaleFor(duration, startScaleV, endScaleV).task
			);
		}
		{
			T.asyncQueue.Add(
				transform.renderer.Fade(duration, startAlpha).task
			);
		}
		T.QueueAsync();
		return T;
	}
	public Text3D MakeAnnouncement(string text, Color color, Vector3 pos, float moveSpeed, string directionPreset, 
		float startScale, float startAlpha, float duration)
	{
		Text3D T = Allocate(0);
		T.Make(text, pos, 1, color, TextAnchor.MiddleCenter, false);
		Transform transform = T.transform;
		transform.localScale = new Vector3(startScale, startScale, startScale);
		transform.renderer.material.color = Color.white; 
		{
			// Three phases run in order over 30%, 40% and 30% of duration, e.g. 0.6, 0.8 and 0.6
			// seconds for 2; the first fades with 0 and startAlpha, the middle moves at a fifth of
			// moveSpeed, the last fades with startAlpha and 0.
			T.syncQueue.Add (new QTask[] {
				transform.MoveFor(duration*0.3f, moveSpeed, Util.DirectionPreset(directionPreset), false).task,
				transform.renderer.Fade(duration*0.3f, 0, startAlpha, false).task
			});
		}
		{
			T.syncQueue.Add (new QTask[] {
				transform.MoveFor(duration*0.4f, moveSpeed*0.2f, Util.DirectionPreset(directionPreset), false).task
			});
		}
		{
			T.syncQueue.Add (new QTask[] {
				transform.MoveFor(duration*0.3f, moveSpeed, Util.DirectionPreset(directionPreset), false).task,
				transform.renderer.Fade(duration*0.3f, startAlpha, 0, false).task
			});
		}
		T.Queue();
		return T;
	}
	
	[System.Serializable] public class TextCacheClass
	{
		public string Name;
		public Text3D[] cache;
		public int defaultSize;
		public int expandBy = 1;
		public Transform prefab;
		[System.NonSerialized] public int nextText = 0;
		
		public void Initialize()
		{
			cache = new Text3D[defaultSize];
			for(int i=0; i<defaultSize; i++)
			{
				cache[i] = (Instantiate(prefab) as Transform).GetComponent<Text3D>();
				cache[i].Initialize();
			}
		}
		public void Expand()
		{
			// The cursor points at the first new slot: a full pool of 3 with expandBy 1 becomes 4
			// long and hands out cache[3]; expandBy must be at least 1 for that slot to exist.
			nextText = cache.Length;
			Text3D[] tempCache = cache;
			cache = new Text3D[cache.Length + expandBy];
			for(int i=0; i<tempCache.Length; i++)
			{
				cache[i] = tempCache[i];
			}
			for(int i=tempCache.Length; i<cache.Length; i++)
			{
				cache[i] = (Instantiate(prefab) as Transform).GetComponent<Text3D>();
				cache[i].Initialize();
			}
		}
		public Text3D SearchFree()
		{
			// Searches from index 0 and records the hit in nextText, which Allocate then advances.
			for(int i=0; i<cache.Length; i++)
				if(!cache[i].isUsed)
				{
					nextText = i;
				return cache[i];
				}
			
			Expand();
			return cache[nextText];
		}
	}
	
	public Text3D Allocate(int index)
	{
		TextCacheClass textClass = textCache[index];
		Text3D T = textClass.cache[textClass.nextText];
		if(T.isUsed)
			T = textClass.SearchFree();
		// Trace: 3 entries, cursor 1 used, entry 2 free: SearchFree returns entry 2 and sets the
		// cursor to 2, then this makes it (2+1)%3 = 0.
		textClass.nextText = (textClass.nextText + 1) % textClass.cache.Length;
		return T;
	}
}
