using UnityEngine;
using System.Collections;

/// <summary>
/// One coroutine as a task that can be paused, resumed and killed. Started tasks run on a hidden
/// runner object, made on first use and again after a scene load has destroyed it.
/// </summary>
public class QTask {
	#region Vars
	public bool 		running 		{ get; private set; }
	public bool 		paused 			{ get; private set; }
	/// <summary>
	/// The coroutine of a started task; yield it to wait for the task to end.
	/// </summary>
	public Coroutine 	_doCoroutine 	{ get; private set; }

	IEnumerator 		coroutine;
	static QTaskRunner 	runner;
	#endregion

	QTask(IEnumerator coroutine) {
		this.coroutine = coroutine;
	}

	public static QTask Make(IEnumerator coroutine) {
		return Make(coroutine, true);
	}
	public static QTask Make(IEnumerator coroutine, bool run) {
		QTask task = new QTask(coroutine);
		if (run) { task.start(); }
		return task;
	}

	public void start() {
		if (!runner) { runner = new GameObject("QTask Runner").AddComponent<QTaskRunner>(); }
		_doCoroutine = runner.StartCoroutine(startAsCoroutine());
	}
	/// <summary>
	/// Runs the task inside the caller's own StartCoroutine; pause and kill still act on it. A task
	/// that is already running is not run twice: the caller waits for it to end.
	/// </summary>
	public IEnumerator startAsCoroutine() {
		if (running) { return WaitWhileRunning(); }
		running = true;
		return Do();
	}

	public void pause() 	{ paused = true; }
	public void resume() 	{ paused = false; }
	/// <summary>
	/// The task ends the next time it would go on.
	/// </summary>
	public void kill() 		{ running = false; }

	IEnumerator WaitWhileRunning() {
		while (running) { yield return null; }
	}

	IEnumerator Do() {
		while (running) {
			if (paused) {
				yield return null;
			} else if (coroutine.MoveNext()) {
				yield return coroutine.Current;
			} else {
				running = false;
			}
		}
	}
}

/// <summary>
/// The hidden object whose coroutines run the started tasks.
/// </summary>
public class QTaskRunner : MonoBehaviour {
}
