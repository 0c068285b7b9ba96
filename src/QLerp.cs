using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base for every lerper here: it owns the current iterator and the task that runs it, and
/// subclasses only supply the iterator.
/// </summary>
public class QLerp {
	#region Vars
	public bool 			isRunning       { get; protected set; }
	/// <summary>
	/// Set by the factories and replaced on each start. It stays null on an instance built only
	/// through a constructor until start or startAsCoroutine runs.
	/// </summary>
	public QTask 			task            { get; protected set; }
	/// <summary>
	/// An iterator can't be rewound, so subclasses assign a fresh one here before each start. The
	/// one built in the constructor is the one the factories wrap first.
	/// </summary>
	public IEnumerator 		coroutine       { get; protected set; }
	#endregion

	/// <summary>
	/// A task that is still running is killed before its replacement is made, so the old task is
	/// stopped first. Both branches then wrap the current coroutine in a new QTask with the
	/// single-argument Make.
	/// </summary>
	public virtual void start() {
		if (task != null && task.running) {
			task.kill();
			task = QTask.Make(coroutine);
		} else {
			task = QTask.Make(coroutine);
		}
	}
	/// <summary>
	/// Does the same replacement as start, but makes the task with false passed to Make. It returns
	/// the enumerator from the task's own startAsCoroutine, for a caller to run or yield on.
	/// </summary>
	public virtual IEnumerator startAsCoroutine() {
		if (task != null && task.running) { task.kill(); }
		task = QTask.Make(coroutine, false);
		return task.startAsCoroutine();
	}
	
	/// <summary>
	/// These three act on the task made by the latest start and dereference task without a check,
	/// so they throw NullReferenceException while task is null.
	/// </summary>
	public void pause() 	{ task.pause(); }
	public void resume() 	{ task.resume(); }
	public void kill() 		{ task.kill(); }
}

/// <summary>
/// Each overload without run passes true, so the lerp begins at once. The overloads taking run let
/// a caller get an unstarted lerper and call start later. Every method only forwards to the static
/// factory of the matching class.
/// </summary>
public static class QLerpExtensions {
	public static QLerp_Move                MoveFor             (this Transform transform, float duration, float speed, Vector3 direction)                              { return QLerp_Move.MoveFor(transform, duration, speed, direction, true); }
	public static QLerp_Move                MoveFor             (this Transform transform, float duration, float speed, Vector3 direction, bool run)                    { return QLerp_Move.MoveFor(transform, duration, speed, direction, run); }

	public static QLerp_MoveToCurved        MoveToCurved        (this Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve)     { return QLerp_MoveToCurved.MoveToCurved(transform, duration, startPos, endPos, curve, true); }
	public static QLerp_MoveToCurved        MoveToCurved        (this Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve, bool run)   { return QLerp_MoveToCurved.MoveToCurved(transform, duration, startPos, endPos, curve, run); }

	public static QLerp_MoveToCurvedRelative MoveToCurvedRelative(this Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve)     { return QLerp_MoveToCurvedRelative.MoveToCurvedRelative(transform, duration, startPos, endPos, curve, true); }
    public static QLerp_MoveToCurvedRelative MoveToCurvedRelative(this Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve, bool run)    { return QLerp_MoveToCurvedRelative.MoveToCurvedRelative(transform, duration, startPos, endPos, curve, run); }

	public static QLerp_Follow              FollowFor           (this Transform transform, float duration, Transform followTR)                                     { return QLerp_Follow.FollowFor(transform, duration, followTR, true); }
	public static QLerp_Follow              FollowFor           (this Transform transform, float duration, Transform followTR, bool run)                            { return QLerp_Follow.FollowFor(transform, duration, followTR, run); }
	
	/// <summary>
	/// Without a cycles argument the factory uses 2 cycles.
	/// </summary>
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, float bounceValue)                                       { return QLerp_Bounce.Bounce(transform, duration, bounceValue, true); }
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, float bounceValue, bool run)                             { return QLerp_Bounce.Bounce(transform, duration, bounceValue, run); }
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, float bounceValue, int cycles)                           { return QLerp_Bounce.Bounce(transform, duration, bounceValue, cycles, true); }
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, float bounceValue, int cycles, bool run)                 { return QLerp_Bounce.Bounce(transform, duration, bounceValue, cycles, run); }
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, float bounceValue, int cycles, Vector3 startScale)       { return QLerp_Bounce.Bounce(transform, duration, bounceValue, cycles, startScale, true); }
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, float bounceValue, int cycles, Vector3 startScale, bool run)     { return QLerp_Bounce.Bounce(transform, duration, bounceValue, cycles, startScale, run); }
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, int cycles, Vector3 startScale, Vector3 endScale)        { return QLerp_Bounce.Bounce(transform, duration, cycles, startScale, endScale, true); }
	public static QLerp_Bounce              Bounce              (this Transform transform, float duration, int cycles, Vector3 startScale, Vector3 endScale, bool run)      { return QLerp_Bounce.Bounce(transform, duration, cycles, startScale, endScale, run); }
	
	public static QLerp_Scale               ScaleFor            (this Transform transform, float duration, float scaleValue)                                        { return QLerp_Scale.ScaleFor(transform, duration, scaleValue, true); }
	public static QLerp_Scale               ScaleFor            (this Transform transform, float duration, float scaleValue, bool run)                              { return QLerp_Scale.ScaleFor(transform, duration, scaleValue, run); }
	public static QLerp_Scale               ScaleFor            (this Transform transform, float duration, float startScale, float scaleValue)                      { return QLerp_Scale.ScaleFor(transform, duration, startScale, scaleValue, true); }
	public static QLerp_Scale               ScaleFor            (this Transform transform, float duration, float startScale, float scaleValue, bool run)            { return QLerp_Scale.ScaleFor(transform, duration, startScale, scaleValue, run); }
	public static QLerp_Scale               ScaleFor            (this Transform transform, float duration, Vector3 startScale, Vector3 endScale)                    { return QLerp_Scale.ScaleFor(transform, duration, startScale, endScale, true); }
	public static QLerp_Scale               ScaleFor            (this Transform transform, float duration, Vector3 startScale, Vector3 endScale, bool run)          { return QLerp_Scale.ScaleFor(transform, duration, startScale, endScale, run); }
	
	public static QLerp_ScaleCurved         ScaleCurvedFor      (this Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve)          { return QLerp_ScaleCurved.ScaleCurvedFor(transform, duration, startScale, endScale, curve, true); }
	public static QLerp_ScaleCurved         ScaleCurvedFor      (this Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve, bool run)     { return QLerp_ScaleCurved.ScaleCurvedFor(transform, duration, startScale, endScale, curve, run); }
	
	public static QLerp_ScaleCurvedI         ScaleCurvedIFor    (this Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve)          { return QLerp_ScaleCurvedI.ScaleCurvedIFor(transform, duration, startScale, endScale, curve, true); }
	public static QLerp_ScaleCurvedI         ScaleCurvedIFor    (this Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve, bool run)     { return QLerp_ScaleCurvedI.ScaleCurvedIFor(transform, duration, startScale, endScale, curve, run); }
	
	/// <summary>
	/// With only a duration, the fade starts from the material's current alpha and ends at 0. The
	/// longer overloads set the start alpha, then the end alpha as well.
	/// </summary>
	public static QLerp_Fade                Fade                (this Renderer renderer, float duration)                                                            { return QLerp_Fade.Fade(renderer, duration, true); }
	public static QLerp_Fade                Fade                (this Renderer renderer, float duration, bool run)                                                  { return QLerp_Fade.Fade(renderer, duration, run); }
	public static QLerp_Fade                Fade                (this Renderer renderer, float duration, float startAlpha)                                          { return QLerp_Fade.Fade(renderer, duration, startAlpha, true); }
	public static QLerp_Fade                Fade                (this Renderer renderer, float duration, float startAlpha, bool run)                                { return QLerp_Fade.Fade(renderer, duration, startAlpha, run); }
	public static QLerp_Fade                Fade                (this Renderer renderer, float duration, float startAlpha, float endAlpha)                          { return QLerp_Fade.Fade(renderer, duration, startAlpha, endAlpha, true); }
	public static QLerp_Fade                Fade                (this Renderer renderer, float duration, float startAlpha, float endAlpha, bool run)                { return QLerp_Fade.Fade(renderer, duration, startAlpha, endAlpha, run); }
	
	/// <summary>
	/// Takes the same arguments as Fade but times itself in unscaled real time.
	/// </summary>
	public static QLerp_FadeI              FadeI                (this Renderer renderer, float duration)                                                            { return QLerp_FadeI.FadeI(renderer, duration, true); }
	public static QLerp_FadeI              FadeI                (this Renderer renderer, float duration, bool run)                                                  { return QLerp_FadeI.FadeI(renderer, duration, run); }
	public static QLerp_FadeI              FadeI                (this Renderer renderer, float duration, float startAlpha)                                          { return QLerp_FadeI.FadeI(renderer, duration, startAlpha, true); }
	public static QLerp_FadeI              FadeI                (this Renderer renderer, float duration, float startAlpha, bool run)                                { return QLerp_FadeI.FadeI(renderer, duration, startAlpha, run); }
	public static QLerp_FadeI              FadeI                (this Renderer renderer, float duration, float startAlpha, float endAlpha)                          { return QLerp_FadeI.FadeI(renderer, duration, startAlpha, endAlpha, true); }
	public static QLerp_FadeI              FadeI                (this Renderer renderer, float duration, float startAlpha, float endAlpha, bool run)                { return QLerp_FadeI.FadeI(renderer, duration, startAlpha, endAlpha, run); }

	
	public static QLerp_RotateToCurved      RotateToCurved      (this Transform transform, float duration, Quaternion startRot, Quaternion endRot, AnimationCurve curve)           { return QLerp_RotateToCurved.RotateToCurved(transform, duration, startRot, endRot, curve, true); }
	public static QLerp_RotateToCurved      RotateToCurved      (this Transform transform, float duration, Quaternion startRot, Quaternion endRot, AnimationCurve curve, bool run) { return QLerp_RotateToCurved.RotateToCurved(transform, duration, startRot, endRot, curve, run); }
	/// <summary>
	/// These Vector3 overloads take Euler angles, which the factory converts to quaternions.
	/// </summary>
	public static QLerp_RotateToCurved      RotateToCurved      (this Transform transform, float duration, Vector3 startRot, Vector3 endRot, AnimationCurve curve)              { return QLerp_RotateToCurved.RotateToCurved(transform, duration, startRot, endRot, curve, true); }
	public static QLerp_RotateToCurved      RotateToCurved      (this Transform transform, float duration, Vector3 startRot, Vector3 endRot, AnimationCurve curve, bool run)    { return QLerp_RotateToCurved.RotateToCurved(transform, duration, startRot, endRot, curve, run); }
}

// ================================================================================ //

public class QLerp_Bounce : QLerp {
	#region Vars
	/// <summary>
	/// Read on every frame of BounceCoroutine, so SetScale takes effect on the next frame of a
	/// running bounce.
	/// </summary>
	public Vector3  startScale      { get; protected set; }
	public Vector3  endScale        { get; protected set; }
	
	protected Transform	transform;
	protected float 	duration	= 3F;
	/// <summary>
	/// Counts rising legs: with cycles = 2 the bounce goes up, down, then up again.
	/// </summary>
	protected int 		cycles 		= 2;
	/// <summary>
	/// Set by ResetAndKill and never cleared in this class. Once it is set, every later run with
	/// more than one cycle ends after its first completed down leg.
	/// </summary>
	protected bool 		reset;
	/// <summary>
	/// Position within a leg, running from 0 to halfTime. It lives on the instance, so a restarted
	/// bounce resumes from it, and FlipT rewrites it.
	/// </summary>
	float 				t;
	#endregion

	//start/end scale
	public QLerp_Bounce(Transform transform, float duration, float bounceValue, int cycles) {
		// The start is the transform's scale at construction and the end is that scale times
		// bounceValue. For example, (1,1,1) with 1.2 gives (1.2,1.2,1.2).
		this.transform = transform;
		this.duration = duration;
		this.cycles = cycles;
		startScale = transform.localScale;
		endScale = startScale * bounceValue;
		coroutine = BounceCoroutine();
	}
	/// <summary>
	/// Same as above, but the bounce starts from the given startScale instead of the current scale.
	/// </summary>
	public QLerp_Bounce(Transform transform, float duration, float bounceValue, int cycles, Vector3 startScale) {
		this.transform = transform;
		this.duration = duration;
		this.cycles = cycles;
		this.startScale = startScale;
		endScale = startScale * bounceValue;
		coroutine = BounceCoroutine();
	}
	/// <summary>
	/// Both ends are given, so no bounceValue is involved.
	/// </summary>
	public QLerp_Bounce(Transform transform, float duration, int cycles, Vector3 startScale, Vector3 endScale) {
		this.transform = transform;
		this.duration = duration;
		this.cycles = cycles;
		this.startScale = startScale;
		this.endScale = endScale;
		coroutine = BounceCoroutine();
	}

	/// <summary>
	/// Every subclass shares this factory pattern. It constructs the lerper and wraps the
	/// constructor's iterator in a task, so pause, resume and kill have one. Then start replaces
	/// that task with one built from a fresh iterator.
	/// </summary>
	public static QLerp_Bounce Bounce(Transform transform, float duration, float bounceValue, bool run) {
		QLerp_Bounce lerper = new QLerp_Bounce(transform, duration, bounceValue, 2);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_Bounce Bounce(Transform transform, float duration, float bounceValue, int cycles, bool run) {
		QLerp_Bounce lerper = new QLerp_Bounce(transform, duration, bounceValue, cycles);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_Bounce Bounce(Transform transform, float duration, float bounceValue, int cycles, Vector3 startScale, bool run) {
		QLerp_Bounce lerper = new QLerp_Bounce(transform, duration, bounceValue, cycles, startScale);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_Bounce Bounce(Transform transform, float duration, int cycles, Vector3 startScale, Vector3 endScale, bool run) {
		QLerp_Bounce lerper = new QLerp_Bounce(transform, duration, cycles, startScale, endScale);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// Each leg takes halfTime, and the last cycle skips its down leg. With duration 3 and cycles
	/// 2, halfTime is 1.5 and the legs run up, down, up, about 4.5 seconds in all, ending at
	/// endScale. With cycles at 0 or below, no leg runs and t is simply cleared.
	/// </summary>
	public IEnumerator BounceCoroutine() {
		float halfTime = duration * 0.5F;
		int c = 0;
		while (c < cycles) {
			while (t < halfTime) {
				// Ends the coroutine if the transform has been destroyed, since Unity's bool
				// conversion of a destroyed object is false.
				if (!transform) { yield break; }
				// The rising leg ends once t is no longer below halfTime. Scale is written for the
				// new t, so t/halfTime runs from 0 at startScale toward 1 at endScale.
				t = Util.Max(t + Time.deltaTime, halfTime);
				transform.localScale = Util.Lerp(startScale, endScale, t/halfTime);
				yield return null;
			}
			c ++;
			// Leaving here skips the down leg, so the final cycle ends at endScale, and t is
			// cleared below for the next run.
			if (c >= cycles) { break; }
			// The falling leg uses the same lerp while t runs back toward 0, so it retraces the
			// scale toward startScale.
			while (t > 0) {
				if (!transform) { yield break; }
				t = Util.Min(t - Time.deltaTime, 0F);
				transform.localScale = Util.Lerp(startScale, endScale, t/halfTime);
				yield return null;
			}
			// Checked only after a down leg, so ResetAndKill lets the current bounce return to the
			// startScale side before stopping.
			if (reset) { 
				yield break;
			} 
		}
		// Reached only when the cycle count is met or no cycles run. An exit through reset leaves
		// t where the down leg ended, at or below 0.
		t = 0F;
	}
	public void SetScale(Vector3 startScale, Vector3 endScale) {
		this.startScale = startScale;
		this.endScale = endScale;
	}
	/// <summary>
	/// Mirrors t within a leg. With halfTime 1.5, a t of 0.5 becomes 1.0. A t of 0 or of halfTime
	/// both give 0, because 1.5 % 1.5 is 0.
	/// </summary>
	public void FlipT() {
		float halfTime = duration * 0.5F;
		t = (halfTime - t) % halfTime;
	}
	/// <summary>
	/// Rebuilds the iterator so the cycle count starts again from 0. t is not reset, so a bounce
	/// stopped mid-leg resumes at that point.
	/// </summary>
	public override void start() {
		coroutine = BounceCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = BounceCoroutine();
		return base.startAsCoroutine();
	}
	/// <summary>
	/// Does not stop the task itself; it only makes the coroutine end after its next completed down
	/// leg.
	/// </summary>
	public void ResetAndKill() {
		reset = true;
	}
}

// ================================================================================ //

public class QLerp_Fade : QLerp {
	#region Vars
	/// <summary>
	/// Counts legs, not round trips: 1 fades once, 2 fades and returns, and 3 fades, returns and
	/// fades again. No constructor sets it, so it stays 1 unless a caller changes it.
	/// </summary>
	public int 			cycles 		= 1;

	protected Renderer 	renderer;

	protected float 	duration 	= 3F;
	protected float 	startAlpha 	= 1F;
	protected float 	endAlpha;
	/// <summary>
	/// Set by ResetAndKill and never cleared here. It is checked only after a return leg.
	/// </summary>
	protected bool 		reset;
	#endregion

	/// <summary>
	/// Starts from the material's alpha at construction and fades to alpha 0.
	/// </summary>
	public QLerp_Fade(Renderer renderer, float duration) {
		this.renderer = renderer;
		this.duration = duration;
		startAlpha = renderer.material.color.a;
		endAlpha = 0F;
		coroutine = FadeCoroutine();
	}
	public QLerp_Fade(Renderer renderer, float duration, float startAlpha) {
		this.renderer = renderer;
		this.duration = duration;
		this.startAlpha = startAlpha;
		endAlpha = 0F;
		coroutine = FadeCoroutine();
	}
	public QLerp_Fade(Renderer renderer, float duration, float startAlpha, float endAlpha) {
		this.renderer = renderer;
		this.duration = duration;
		this.startAlpha = startAlpha;
		this.endAlpha = endAlpha;
		coroutine = FadeCoroutine();
	}
	
	public static QLerp_Fade Fade(Renderer renderer, float duration, bool run) {
		QLerp_Fade lerper = new QLerp_Fade(renderer, duration);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_Fade Fade(Renderer renderer, float duration, float startAlpha, bool run) {
		QLerp_Fade lerper = new QLerp_Fade(renderer, duration, startAlpha);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_Fade Fade(Renderer renderer, float duration, float startAlpha, float endAlpha, bool run) {
		QLerp_Fade lerper = new QLerp_Fade(renderer, duration, startAlpha, endAlpha);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// t is local and reset each cycle, so unlike QLerp_Bounce a restarted fade begins again at
	/// startAlpha.
	/// </summary>
	public IEnumerator FadeCoroutine() {
		int c = 0;
		while (c < cycles) {
			float t = 0F;
			while (t < duration) {
				// Only alpha is replaced. The rest of the colour is read back each frame, so
				// colour changes made elsewhere during the fade are kept. Reading
				// renderer.material gives this renderer its own material instance.
				Color tempColor = renderer.material.color;
				// Alpha is written for the current t before t advances. The first frame therefore
				// shows startAlpha, and each later frame shows the t reached on the frame before.
				tempColor.a = Mathf.Lerp(startAlpha, endAlpha, Util.Smooth(t/duration));
				renderer.material.color = tempColor;
				t = Util.Max(t + Time.deltaTime, duration);
				yield return null;
			}
			c ++;
			if (c >= cycles) { break; }
			// The return leg uses the same mapping while t falls toward 0, which brings alpha back
			// toward startAlpha.
			while (t > 0F) {
				Color tempColor = renderer.material.color;
				tempColor.a = Mathf.Lerp(startAlpha, endAlpha, Util.Smooth(t/duration));
				renderer.material.color = tempColor;
				t = Util.Min(t - Time.deltaTime, 0F);
				yield return null;
			}
			// Counting the return leg here is why cycles counts legs; with cycles 2, the outer
			// loop ends at this point.
			c ++;
			// A reset stops the fade after a return leg, on the startAlpha side.
			if (reset) { 
				yield break;
			}
		}
	}

	/// <summary>
	/// A fresh iterator restarts from cycle 0 with t at 0.
	/// </summary>
	public override void start() {
		coroutine = FadeCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = FadeCoroutine();
		return base.startAsCoroutine();
	}
	public void ResetAndKill() {
		reset = true;
	}
}

// ================================================================================ //

public class QLerp_FadeI : QLerp {
	#region Vars
	/// <summary>
	/// Counts legs as in QLerp_Fade.
	/// </summary>
	public int 			cycles 		= 1;

	protected Renderer 	renderer;

	protected float 	duration 	= 3F;
	protected float 	startAlpha 	= 1F;
	protected float 	endAlpha;
	protected bool 		reset;
	#endregion
	
	public QLerp_FadeI(Renderer renderer, float duration) {
		this.renderer = renderer;
		this.duration = duration;
		startAlpha = renderer.material.color.a;
		endAlpha = 0F;
		coroutine = FadeICoroutine();
	}
	public QLerp_FadeI(Renderer renderer, float duration, float startAlpha) {
		this.renderer = renderer;
		this.duration = duration;
		this.startAlpha = startAlpha;
		endAlpha = 0F;
		coroutine = FadeICoroutine();
	}
	public QLerp_FadeI(Renderer renderer, float duration, float startAlpha, float endAlpha) {
		this.renderer = renderer;
		this.duration = duration;
		this.startAlpha = startAlpha;
		this.endAlpha = endAlpha;
		coroutine = FadeICoroutine();
	}
	
	public static QLerp_FadeI FadeI(Renderer renderer, float duration, bool run) {
		QLerp_FadeI lerper = new QLerp_FadeI(renderer, duration);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_FadeI FadeI(Renderer renderer, float duration, float startAlpha, bool run) {
		QLerp_FadeI lerper = new QLerp_FadeI(renderer, duration, startAlpha);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_FadeI FadeI(Renderer renderer, float duration, float startAlpha, float endAlpha, bool run) {
		QLerp_FadeI lerper = new QLerp_FadeI(renderer, duration, startAlpha, endAlpha);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	
	/// <summary>
	/// Works like FadeCoroutine but measures elapsed time with Time.realtimeSinceStartup, which
	/// Time.timeScale doesn't affect, so it keeps fading while the game is paused.
	/// </summary>
	public IEnumerator FadeICoroutine() {
		int c = 0;
		while (c < cycles) {
			float t = 0F;
			// lastTime marks the previous step. Each frame adds the real time elapsed since it,
			// then moves it forward.
			float lastTime = Time.realtimeSinceStartup;
			while (t < duration) {
				// Here t advances before alpha is written, so the last frame of a leg writes the
				// value for the t that ended it.
				t = Util.Max(t + (Time.realtimeSinceStartup - lastTime), duration);
				lastTime = Time.realtimeSinceStartup;
				Color tempColor = renderer.material.color;
				tempColor.a = Mathf.Lerp(startAlpha, endAlpha, Util.Smooth(t/duration));
				renderer.material.color = tempColor;
				yield return null;
			}
			c ++;
			if (c >= cycles) { break; }
			// lastTime carries over from the first leg, so no real time between the two legs is
			// lost.
			while (t > 0F) {
				t = Util.Min(t - (Time.realtimeSinceStartup - lastTime), 0F);
				lastTime = Time.realtimeSinceStartup;
				Color tempColor = renderer.material.color;
				tempColor.a = Mathf.Lerp(startAlpha, endAlpha, Util.Smooth(t/duration));
				renderer.material.color = tempColor;
				yield return null;
			}
			c ++;
			if (reset) { 
				yield break;
			} 
		}
	}

	public override void start() {
		coroutine = FadeICoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = FadeICoroutine();
		return base.startAsCoroutine();
	}
	public void ResetAndKill() {
		reset = true;
	}
}

// ================================================================================ //

public class QLerp_Follow : QLerp {
	#region Vars
	protected Transform 	transform;
	/// <summary>
	/// The transform whose per-frame movement is copied. If it is destroyed, the follow ends.
	/// </summary>
	protected Transform 	followTR;

	protected float 		duration = 3F;
	#endregion
	
	public QLerp_Follow(Transform transform, float duration, Transform followTR) {
		this.transform = transform;
		this.duration = duration;
		this.followTR = followTR;
		coroutine = FollowForCoroutine();
	}
	
	public static QLerp_Follow FollowFor(Transform transform, float duration, Transform followTR, bool run) {
		QLerp_Follow lerper = new QLerp_Follow(transform, duration, followTR);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// Copies followTR's movement rather than its position, so the starting offset between the two
	/// is kept. If the followed object moves (1,0,0) in a frame, this transform moves (1,0,0) too.
	/// </summary>
	protected IEnumerator FollowForCoroutine() {
		float t = 0F;
		if (!followTR) { yield break; }
		// An iterator body runs only when it is first stepped, so this baseline is taken when the
		// task first advances, not when the lerper is built.
		Vector3 lastFollowPos = followTR.position;
		while (t < duration) {
			if (!followTR) { yield break; }
			// The delta is applied before lastFollowPos is updated, so no movement between frames
			// is skipped.
			transform.position += (followTR.position - lastFollowPos);
			lastFollowPos = followTR.position;
			t = Util.Max(t + Time.deltaTime, duration);
			yield return null;
		}
	}

	/// <summary>
	/// A fresh iterator takes a new baseline and restarts the duration count.
	/// </summary>
	public override void start() {
		coroutine = FollowForCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = FollowForCoroutine();
		return base.startAsCoroutine();
	}
}

// ================================================================================ //

public class QLerp_Move : QLerp {
	#region Vars
	protected Transform transform;
	/// <summary>
	/// Not normalised, so its length scales the speed.
	/// </summary>
	protected Vector3 	direction;

	protected float 	duration 	= 3F;
	protected float 	speed 		= 3F;
	#endregion
	
	public QLerp_Move(Transform transform, float duration, float speed, Vector3 direction) {
		this.transform = transform;
		this.duration = duration;
		this.speed = speed;
		this.direction = direction;
		coroutine = MoveForCoroutine();
	}
	
	public static QLerp_Move MoveFor(Transform transform, float duration, float speed, Vector3 direction, bool run) {
		QLerp_Move lerper = new QLerp_Move(transform, duration, speed, direction);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// Moves speed*direction units per second of scaled time in world space. For example, speed 2
	/// with direction (0,3,0) gives 6 units a second upward.
	/// </summary>
	public IEnumerator MoveForCoroutine() {
		float t = 0F;
		// t isn't clamped, so the last frame adds a full deltaTime of motion. The total distance
		// can therefore run slightly past speed*|direction|*duration.
		while (t < duration) {
			transform.position += speed*direction*Time.deltaTime;
			t += Time.deltaTime;
			yield return null;
		}
	}

	public override void start() {
		coroutine = MoveForCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = MoveForCoroutine();
		return base.startAsCoroutine();
	}
}

// ================================================================================ //

public class QLerp_MoveToCurved : QLerp {
	#region Vars
	/// <summary>
	/// Progress in seconds from 0 to duration, kept across runs. Flip, SetSpeed and ResetT steer
	/// the current or next run through it.
	/// </summary>
	public float 				t { get; protected set; }

	protected Transform 		transform;
	protected Vector3 			startPos;
	protected Vector3 			endPos;
	protected AnimationCurve 	curve;

	protected float 			duration 	= 3F;
	/// <summary>
	/// Multiplies scaled time, and its sign picks the direction; a negative value runs back toward
	/// startPos.
	/// </summary>
	protected float 			speed 		= 1F;
	#endregion
	
	public QLerp_MoveToCurved(Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve) {
		this.transform = transform;
		this.duration = duration;
		this.curve = curve;
		this.startPos = startPos;
		this.endPos = endPos;
		speed = 1F;
		coroutine = MoveToCurvedCoroutine();
	}
	
	public static QLerp_MoveToCurved MoveToCurved(Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve, bool run) {
		QLerp_MoveToCurved lerper = new QLerp_MoveToCurved(transform, duration, startPos, endPos, curve);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// The loop needs t strictly between 0 and duration, so an exact end is nudged inside: a fresh
	/// run starts from float.Epsilon, and one that had reached duration starts just below it. With
	/// duration 2, speed 1 and 0.5 s frames, t goes 0.5, 1, 1.5, 2 and the run ends after four
	/// frames. With duration 0, both tests see 0 and the loop never runs.
	/// </summary>
	public IEnumerator MoveToCurvedCoroutine() {
		if (t == duration) { t = duration * 0.9999999F; } 
		else if (t == 0F) { t = float.Epsilon; }
		while (t < duration && t > 0F) {
			// Ends the run if the transform has been destroyed.
			if (!transform) { yield break; }
			// The clamp keeps t inside [0, duration], which ends the loop at whichever end the
			// sign of speed moves toward, after the last frame is written at that end.
			t = Mathf.Clamp(t + Time.deltaTime*speed, 0F, duration);
			// The curve maps normalised time to the interpolation factor, so a curve value of 0
			// gives startPos and 1 gives endPos.
			transform.position = Util.Lerp(startPos, endPos, curve.Evaluate(t/duration));
			yield return null;
		}
	}

	/// <summary>
	/// Read every frame, so a running move heads for the new ends from its current t.
	/// </summary>
	public void SetPos(Vector3 startPos, Vector3 endPos) {
		this.startPos = startPos;
		this.endPos = endPos;
	}
	/// <summary>
	/// Reverses direction. A running move's t turns back from where it is, and a finished move
	/// restarted after Flip plays back toward startPos.
	/// </summary>
	public void Flip() {
		speed = -speed;
	}
	/// <summary>
	/// A speed of 0 holds t still, so the coroutine keeps running until speed changes or the task
	/// is killed.
	/// </summary>
	public void SetSpeed(float speed) {
		this.speed = speed;
	}
	/// <summary>
	/// On a suspended run, t then fails the t &gt; 0 test at the next frame and the run ends where
	/// it is. The next start begins from startPos when speed is positive.
	/// </summary>
	public void ResetT() {
		t = 0F;
	}

	/// <summary>
	/// The new iterator keeps t, so whether it plays forward, plays back or writes a single frame
	/// depends on t and speed. For example, after a finished forward run it writes endPos once and
	/// stops.
	/// </summary>
	public override void start() {
		coroutine = MoveToCurvedCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = MoveToCurvedCoroutine();
		return base.startAsCoroutine();
	}
}

// ================================================================================ //

public class QLerp_MoveToCurvedRelative : QLerp {
	#region Vars
	public float 				duration { get; protected set; }
	public float 				t { get; protected set; }

	protected Transform 		transform;
	protected Vector3 			startPos;
	protected Vector3 			endPos;
	protected AnimationCurve 	curve;
	protected float 			speed 		= 1F;
	#endregion
	
	public QLerp_MoveToCurvedRelative(Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve) {
		this.transform = transform;
		this.duration = duration;
		this.curve = curve;
		this.startPos = startPos;
		this.endPos = endPos;
		speed = 1F;
		coroutine = MoveToCurvedCoroutine();
	}
	
	public static QLerp_MoveToCurvedRelative MoveToCurvedRelative(Transform transform, float duration, Vector3 startPos, Vector3 endPos, AnimationCurve curve, bool run) {
		QLerp_MoveToCurvedRelative lerper = new QLerp_MoveToCurvedRelative(transform, duration, startPos, endPos, curve);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
		
	/// <summary>
	/// Steps the same way as QLerp_MoveToCurved but writes localPosition, so startPos and endPos
	/// are in the parent's space and the path moves with the parent.
	/// </summary>
	public IEnumerator MoveToCurvedCoroutine() {
		if (t == duration) { t = duration * 0.9999999F; } 
		else if (t == 0F) { t = float.Epsilon; }
		while (t < duration && t > 0F) {
			if (!transform) { yield break; }
			// Clamped the same way, so each run ends on the frame t reaches 0 or duration.
			t = Mathf.Clamp(t + Time.deltaTime*speed, 0F, duration);
			transform.localPosition = Util.Lerp(startPos, endPos, curve.Evaluate(t/duration));
			yield return null;
		}
	}
	
	public void SetPos(Vector3 startPos, Vector3 endPos) {
		this.startPos = startPos;
		this.endPos = endPos;
	}
	public void Flip() {
		speed = -speed;
	}
	public void SetSpeed(float speed) {
		this.speed = speed;
	}
	public void ResetT() {
		t = 0F;
	}
	
	public override void start() {
		coroutine = MoveToCurvedCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = MoveToCurvedCoroutine();
		return base.startAsCoroutine();
	}
}

// ================================================================================ //

public class QLerp_RotateToCurved : QLerp {
	#region Vars
	public float 				duration { get; protected set; }
	/// <summary>
	/// Kept across runs as in the move classes, so a restart continues from it.
	/// </summary>
	public float 				t { get; protected set; }

	protected Transform 		transform;
	protected Quaternion 		startRot;
	protected Quaternion 		endRot;
	protected AnimationCurve 	curve;
	protected float 			speed 		= 1F;
	#endregion

	public QLerp_RotateToCurved(Transform transform, float duration, Quaternion startRot, Quaternion endRot, AnimationCurve curve) {
		this.transform = transform;
		this.duration = duration;
		this.curve = curve;
		this.startRot = startRot;
		this.endRot = endRot;
		speed = 1F;
		coroutine = RotateToCurvedCoroutine();
	}

	public static QLerp_RotateToCurved RotateToCurved(Transform transform, float duration, Quaternion startRot, Quaternion endRot, AnimationCurve curve, bool run) {
		QLerp_RotateToCurved lerper = new QLerp_RotateToCurved(transform, duration, startRot, endRot, curve);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	/// <summary>
	/// Euler angles in degrees, as the Inspector shows them.
	/// </summary>
	public static QLerp_RotateToCurved RotateToCurved(Transform transform, float duration, Vector3 startRot, Vector3 endRot, AnimationCurve curve, bool run) {
		// Quaternion.Euler turns the degree angles into the quaternions that the other factory
		// interpolates.
		return RotateToCurved(transform, duration, Quaternion.Euler(startRot), Quaternion.Euler(endRot), curve, run);
	}

	public IEnumerator RotateToCurvedCoroutine() {
		// The same nudge off an exact end as QLerp_MoveToCurved, so a finished run or a run after
		// ResetT plays again.
		if (t == duration) { t = duration * 0.9999999F; } 
		else if (t == 0F) { t = float.Epsilon; }
		while (t < duration && t > 0F) {
			if (!transform) { yield break; }
			t = Mathf.Clamp(t + Time.deltaTime*speed, 0F, duration);
			// Quaternion.Lerp clamps its factor to 0..1, so curve values outside that range hold
			// at startRot or endRot. The result is written in local space, relative to the parent.
			transform.localRotation = Quaternion.Lerp(startRot, endRot, curve.Evaluate(t/duration));
			yield return null;
		}
	}

	/// <summary>
	/// Multiplies the rate of scaled time; a negative value plays back toward startRot.
	/// </summary>
	public void SetSpeed(float speed) {
		this.speed = speed;
	}
	/// <summary>
	/// As in the move classes, a suspended run ends at its next frame, and the next start plays
	/// from startRot while speed is positive.
	/// </summary>
	public void ResetT() {
		t = 0F;
	}

	/// <summary>
	/// t is kept, so a start after a finished forward run writes endRot once and stops, unless
	/// speed has been made negative.
	/// </summary>
	public override void start() {
		coroutine = RotateToCurvedCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = RotateToCurvedCoroutine();
		return base.startAsCoroutine();
	}
}

// ================================================================================ //

public class QLerp_Scale : QLerp {
	#region Vars
	protected Transform 	transform;
	protected Vector3 		startScale;
	protected Vector3 		endScale;

	protected float 		duration 	= 3F;
	#endregion

	/// <summary>
	/// From the current scale to scaleValue times it.
	/// </summary>
	public QLerp_Scale(Transform transform, float duration, float scaleValue) {
		this.transform = transform;
		this.duration = duration;
		// For example, a scale of (2,2,2) with scaleValue 0.5 ends at (1,1,1).
		startScale = transform.localScale;
		endScale = startScale * scaleValue;
		coroutine = ScaleCoroutine();
	}
	/// <summary>
	/// From a uniform startScale to startScale times scaleValue.
	/// </summary>
	public QLerp_Scale(Transform transform, float duration, float startScale, float scaleValue) {
		this.transform = transform;
		this.duration = duration;
		// With startScale 2 and scaleValue 1.5 the scale runs from (2,2,2) to (3,3,3).
		// this.startScale is needed because the parameter hides the field.
		this.startScale = new Vector3(startScale, startScale, startScale);
		endScale = this.startScale * scaleValue;
		coroutine = ScaleCoroutine();
	}
	public QLerp_Scale(Transform transform, float duration, Vector3 startScale, Vector3 endScale) {
		this.transform = transform;
		this.duration = duration;
		this.startScale = startScale;
		this.endScale = endScale;
		coroutine = ScaleCoroutine();
	}

	public static QLerp_Scale ScaleFor(Transform transform, float duration, float scaleValue, bool run) {
		QLerp_Scale lerper = new QLerp_Scale(transform, duration, scaleValue);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_Scale ScaleFor(Transform transform, float duration, float startScale, float scaleValue, bool run) {
		QLerp_Scale lerper = new QLerp_Scale(transform, duration, startScale, scaleValue);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}
	public static QLerp_Scale ScaleFor(Transform transform, float duration, Vector3 startScale, Vector3 endScale, bool run) {
		QLerp_Scale lerper = new QLerp_Scale(transform, duration, startScale, endScale);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// t is local, so each start replays from startScale. The final frame writes the scale for the
	/// t that ended the loop.
	/// </summary>
	public IEnumerator ScaleCoroutine() {
		float t = 0F;
		while (t < duration) {
			// Ends the run if the transform has been destroyed.
			if (!transform) { yield break; }
			t = Util.Max(t + Time.deltaTime, duration);
			transform.localScale = Util.Lerp(startScale, endScale, t/duration);
			yield return null;
		}
	}

	public override void start() {
		coroutine = ScaleCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = ScaleCoroutine();
		return base.startAsCoroutine();
	}
}

// ================================================================================ //

public class QLerp_ScaleCurved : QLerp {
	#region Vars
	protected Transform 		transform;
	protected Vector3 			startScale;
	protected Vector3 			endScale;
	protected AnimationCurve 	curve;

	protected float 			duration 	= 3F;
	#endregion

	/// <summary>
	/// Both ends are given, so the transform's scale at construction plays no part.
	/// </summary>
	public QLerp_ScaleCurved(Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve) {
		this.transform = transform;
		this.duration = duration;
		this.startScale = startScale;
		this.endScale = endScale;
		this.curve = curve;
		coroutine = ScaleCurvedCoroutine();
	}

	public static QLerp_ScaleCurved ScaleCurvedFor(Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve, bool run) {
		QLerp_ScaleCurved lerper = new QLerp_ScaleCurved(transform, duration, startScale, endScale, curve);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// The curve is read at t / duration, so it runs over 0..1 in time; its value 0 gives startScale
	/// and 1 gives endScale.
	/// </summary>
	public IEnumerator ScaleCurvedCoroutine() {
		float t = 0F;
		// t is local and restarts at 0 on each start, unlike the curved move classes.
		while (t < duration) {
			if (!transform) { yield break; }
			t = Util.Max(t + Time.deltaTime, duration);
			transform.localScale = Util.Lerp(startScale, endScale, curve.Evaluate(t/duration));
			yield return null;
		}
	}

	public override void start() {
		coroutine = ScaleCurvedCoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = ScaleCurvedCoroutine();
		return base.startAsCoroutine();
	}
}

// ================================================================================ //

public class QLerp_ScaleCurvedI : QLerp {
	#region Vars
	protected Transform 		transform;
	protected Vector3 			startScale;
	protected Vector3 			endScale;
	protected AnimationCurve 	curve;

	protected float 			duration 	= 3F;
	#endregion

	public QLerp_ScaleCurvedI(Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve) {
		this.transform = transform;
		this.duration = duration;
		this.startScale = startScale;
		this.endScale = endScale;
		this.curve = curve;
		coroutine = ScaleCurvedICoroutine();
	}

	public static QLerp_ScaleCurvedI ScaleCurvedIFor(Transform transform, float duration, Vector3 startScale, Vector3 endScale, AnimationCurve curve, bool run) {
		QLerp_ScaleCurvedI lerper = new QLerp_ScaleCurvedI(transform, duration, startScale, endScale, curve);
		lerper.task = QTask.Make(lerper.coroutine, false);
		if (run) { lerper.start(); }
		return lerper;
	}

	/// <summary>
	/// Runs on unscaled time, as QLerp_FadeI does, so it plays while the game is paused.
	/// </summary>
	public IEnumerator ScaleCurvedICoroutine() {
		float t = 0F;
		// Taken when the iterator is first stepped, so the first frame adds only the real time
		// elapsed since then.
		float lastTime = Time.realtimeSinceStartup;
		while (t < duration) {
			if (!transform) { yield break; }
			// Steps by the real time since the previous frame, then writes the scale after t
			// advances, as QLerp_FadeI does.
			t = Util.Max(t + (Time.realtimeSinceStartup - lastTime), duration);
			lastTime = Time.realtimeSinceStartup;
			transform.localScale = Util.Lerp(startScale, endScale, curve.Evaluate(t/duration));
			yield return null;
		}
	}

	public override void start() {
		coroutine = ScaleCurvedICoroutine();
		base.start();
	}
	public override IEnumerator startAsCoroutine() {
		coroutine = ScaleCurvedICoroutine();
		return base.startAsCoroutine();
	}
}
