/*
 * Tests the game's small animation and UI parts by building bare GameObjects, setting the fields a
 * scene would set, starting each behaviour, advancing time with Do("wait ...") and then checking
 * positions, scales, colours and flags. The parts covered are the tween extensions on Transform
 * and SpriteRenderer, QTask, buttons, bounces, floating texts and their pool, and a few
 * single-purpose components. Wired delays an object's wake-up until its fields are set. Caller and
 * the two Then helpers let a test see the moment a coroutine finishes.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A plain behaviour to run coroutines from, as any script of a scene would.</summary>
public class Caller : MonoBehaviour { }

public class PartsTests : Play
{
	/// <summary>
	/// Used both as a move direction and as a probe vector: rotating (1,0,0) by 90 degrees about z
	/// gives (0,1,0), so the rotation check reads its y as 1.
	/// </summary>
	static readonly Vector3 Right = new Vector3(1, 0, 0);

	/// <summary>
	/// A straight key pair from (0,0) to (1,1), the neutral curve handed to every curved tween and
	/// curved grow here.
	/// </summary>
	static AnimationCurve Linear() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); }

	static Transform Thing() { return new GameObject("Thing").transform; }

	/// <summary>An object whose component gets its fields before it wakes, as in a saved scene.</summary>
	static T Wired<T>(System.Action<T> wire) where T : Component
	{
		// Unity defers Awake and OnEnable of a component added to an inactive object until the
		// object is activated. Deactivating first means those callbacks run only after wire has
		// filled the fields.
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		wire(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void EachTweenReachesItsEnd()
	{
		Transform mover = Thing(), curved = Thing(), follower = Thing(), leader = Thing(), scaler = Thing(),
			curvedScaler = Thing(), rotator = Thing(), bouncer = Thing();
		Transform parent = Thing();
		// The child keeps its world origin when parented, so its local position becomes (-10,0,0).
		// The relative tween's end of (0,3,0) is reached in parent space, which is why the child
		// ends at world x 10 and y 3.
		parent.position = new Vector3(10, 0, 0);
		Transform child = Thing();
		child.parent = parent;
		SpriteRenderer faded = new GameObject("Faded").AddComponent<SpriteRenderer>();
		mover.MoveFor(1, 2, Right);
		curved.MoveToCurved(1, Vector3.zero, new Vector3(4, 0, 0), Linear());
		child.MoveToCurvedRelative(1, Vector3.zero, new Vector3(0, 3, 0), Linear());
		follower.FollowFor(1, leader);
		scaler.ScaleFor(1, 2f);
		curvedScaler.ScaleCurvedFor(1, Vector3.one, new Vector3(3, 3, 3), Linear());
		rotator.RotateToCurved(1, Vector3.zero, new Vector3(0, 0, 90), Linear());
		bouncer.Bounce(1, 0.5f);
		faded.Fade(1);
		// The leader moves only after FollowFor has started, so the follower reaching y 5 shows it
		// tracks where the leader is now, not where it was at the start.
		leader.position = new Vector3(0, 5, 0);
		// Every tween here lasts 1 second, so 1.6 seconds leaves margin for all of them to finish.
		Do("wait 1.6");
		// Checked against a range rather than exactly, because this move lands near 2 but not
		// always on it.
		Assert.InRange(mover.position.x, 1.95f, 2.1f);
		Assert.Equal(4, curved.position.x);
		Assert.Equal(3, child.position.y);
		Assert.Equal(10, child.position.x, 3);
		Assert.Equal(5, follower.position.y, 3);
		Assert.Equal(2, scaler.localScale.x, 3);
		Assert.Equal(3, curvedScaler.localScale.x, 3);
		Assert.Equal(1, (rotator.localRotation * Right).y, 5);
		Assert.Equal(0.5f, bouncer.localScale.x, 3);
		Assert.InRange(faded.material.color.a, 0, 0.05f);
	}

	[Fact]
	public void UnscaledTweensRunWhileTimeIsStopped()
	{
		Transform scaled = Thing(), unscaled = Thing();
		SpriteRenderer faded = new GameObject("Faded").AddComponent<SpriteRenderer>();
		Time.timeScale = 0;
		scaled.ScaleFor(0.5f, 2f);
		unscaled.ScaleCurvedIFor(0.5f, Vector3.one, new Vector3(2, 2, 2), Linear());
		faded.FadeI(0.5f, 1, 0);
		Do("wait 1");
		Assert.Equal(1, scaled.localScale.x);
		Assert.Equal(2, unscaled.localScale.x, 3);
		Assert.Equal(0, faded.material.color.a, 3);
	}

	[Fact]
	public void ATweenPausesResumesDiesAndPlaysBackOnRequest()
	{
		Transform t = Thing();
		// This test drives one tween from x 0 toward 6 over 1 second through pause, resume, kill,
		// Flip and a speed change, checking position after each step.
		QLerp_MoveToCurved move = t.MoveToCurved(1, Vector3.zero, new Vector3(6, 0, 0), Linear());
		Do("wait 0.5");
		move.pause();
		float paused = t.position.x;
		Do("wait 0.5");
		Assert.Equal(paused, t.position.x);
		move.resume();
		Do("wait 0.2");
		Assert.True(t.position.x > paused);
		// Starting and at once killing the tween must leave it where it stands, which the
		// 0.5-second wait then confirms.
		move.start();
		move.kill();
		float killed = t.position.x;
		Do("wait 0.5");
		Assert.Equal(killed, t.position.x);
		// After Flip the tween runs back toward 0. The 1.2-second wait covers its 1-second length.
		move.Flip();
		move.start();
		Do("wait 1.2");
		Assert.InRange(t.position.x, 0, 0.2f);
		// At speed 2 the run takes about half a second: the coroutine is still running at 0.4
		// seconds and done by 0.6, with x near 6.
		move.SetSpeed(2);
		Caller caller = new GameObject("Caller").AddComponent<Caller>();
		bool done = false;
		caller.StartCoroutine(Then(move.startAsCoroutine(), () => done = true));
		Do("wait 0.4");
		Assert.False(done);
		Do("wait 0.2");
		Assert.True(done);
		Assert.InRange(t.position.x, 5.5f, 6);
	}

	/// <summary>
	/// Starts the inner routine on a fresh Runner object and yields its Coroutine, so the outer
	/// routine resumes, and calls then, only once the inner routine has ended.
	/// </summary>
	static IEnumerator Then(IEnumerator first, System.Action then)
	{
		yield return new GameObject("Runner").AddComponent<Caller>().StartCoroutine(first);
		then();
	}

	/// <summary>
	/// Counts one step per frame forever. An array carries the count, because an iterator method
	/// cannot take a ref parameter.
	/// </summary>
	static IEnumerator Counter(int[] steps)
	{
		while (true)
		{
			steps[0]++;
			yield return null;
		}
	}

	[Fact]
	public void ATaskStartsAtOncePausesResumesAndDies()
	{
		int[] steps = { 0 };
		QTask task = QTask.Make(Counter(steps));
		// A count of 1 straight after Make shows QTask runs the first step at once rather than on
		// the next frame.
		Assert.Equal(1, steps[0]);
		Do("wait 0.1");
		// Each 0.1-second wait adds six steps here, so 1 becomes 7 and, after the pause, 7 becomes
		// 13.
		Assert.Equal(7, steps[0]);
		task.pause();
		Do("wait 0.1");
		Assert.Equal(7, steps[0]);
		task.resume();
		Do("wait 0.1");
		Assert.Equal(13, steps[0]);
		task.kill();
		Do("wait 0.1");
		Assert.Equal(13, steps[0]);
		Assert.False(task.running);

		int[] later = { 0 };
		// Passing false creates the task without starting it, so its counter stays at 0.
		QTask waiting = QTask.Make(Counter(later), false);
		Do("wait 0.1");
		Assert.Equal(0, later[0]);
		bool done = false;
		QTask finite = QTask.Make(Wait(0.2f));
		// The task's own _doCoroutine is awaited so that done flips only when the 0.2-second wait
		// inside it ends: still false at 0.1 seconds and true by 0.3.
		new GameObject("Caller").AddComponent<Caller>().StartCoroutine(Then(finite._doCoroutine, () => done = true));
		Do("wait 0.1");
		Assert.False(done);
		Do("wait 0.2");
		Assert.True(done);
		Assert.False(finite.running);
	}

	/// <summary>
	/// Overload for a coroutine that is already running: yielding it waits for that coroutine to
	/// end before calling then.
	/// </summary>
	static IEnumerator Then(Coroutine first, System.Action then)
	{
		yield return first;
		then();
	}

	static IEnumerator Wait(float seconds) { yield return new WaitForSeconds(seconds); }

	[Fact]
	public void AButtonShrinksAndRecoloursWhilePressed()
	{
		Button button = Wired<Button>(b =>
		{
			b.mainRend = b.gameObject.AddComponent<SpriteRenderer>();
			b.colorUp = Color.white;
			b.colorDown = new Color(0.5f, 0.5f, 0.5f);
		});
		// Pressing shrinks the button to 0.8 and sets colorDown. Releasing brings back scale 1 and
		// colorUp. Each change settles within 0.4 seconds.
		button.BounceDown();
		button.SetColorDown();
		Do("wait 0.4");
		Assert.Equal(0.8f, button.transform.localScale.x, 3);
		Assert.Equal(0.5f, button.mainRend.color.r);
		button.BounceUp();
		button.SetColorUp();
		Do("wait 0.4");
		Assert.Equal(1, button.transform.localScale.x, 3);
		Assert.Equal(1, button.mainRend.color.r);

		Transform inner = Thing();
		// ButtonNew bounces its bounceObject rather than itself, so the inner transform shrinks
		// while the button keeps scale 1.
		ButtonNew other = Wired<ButtonNew>(b => b.bounceObject = inner);
		other.BounceDown();
		Do("wait 0.4");
		Assert.Equal(0.8f, inner.localScale.x, 3);
		Assert.Equal(1, other.transform.localScale.x);
	}

	[Fact]
	public void BouncesShrinkTowardTheirValueAndComeBack()
	{
		Bounce simple = new GameObject("Simple").AddComponent<Bounce>();
		// The simple bounce is near 0.76 at half a second and back to 1 by 1.1 seconds.
		simple.StartCoroutine(simple.BounceSimple());
		Do("wait 0.5");
		Assert.InRange(simple.transform.localScale.x, 0.75f, 0.77f);
		Do("wait 0.6");
		Assert.Equal(1, simple.transform.localScale.x, 3);

		Bounce xy = new GameObject("XY").AddComponent<Bounce>();
		// BounceXY squeezes x first while y stays at 1, then squeezes y after x has recovered.
		xy.StartCoroutine(xy.BounceXY());
		Do("wait 0.5");
		Assert.InRange(xy.transform.localScale.x, 0.75f, 0.77f);
		Assert.Equal(1, xy.transform.localScale.y);
		Do("wait 1");
		Assert.Equal(1, xy.transform.localScale.x, 3);
		Assert.InRange(xy.transform.localScale.y, 0.75f, 0.77f);
		Do("wait 0.6");
		Assert.Equal(1, xy.transform.localScale.y, 3);

		BounceCurved curved = Wired<BounceCurved>(b => b.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 4), new Keyframe(2, 0)));
		// The curve's key times 0, 1 and 2 become 0, 0.5 and 1 once the component wakes, so a
		// curve of any length is rescaled to unit time.
		Assert.Equal(new[] { 0f, 0.5f, 1f }, curved.Curve.keys.Select(k => k.time));
		curved.StartCoroutine(curved.BounceSimple(2));
		Do("wait 1");
		Assert.Equal(0.75f, curved.transform.localScale.x, 2);
	}

	[Fact]
	public void SmallPartsDoWhatTheirCallersAskOf()
	{
		LerpRelative lerp = new GameObject("Lerp").AddComponent<LerpRelative>();
		lerp.endPosition = new Vector3(4, 0, 0);
		lerp.lerpTime = 1;
		lerp.StartCoroutine(lerp.Lerp());
		Do("wait 0.5");
		// Halfway through the 1-second lerp to x 4, the object sits near x 2.
		Assert.Equal(2, lerp.transform.localPosition.x, 1);
		Do("wait 0.6");
		Assert.Equal(4, lerp.transform.localPosition.x, 3);

		ItemAnimator animator = Wired<ItemAnimator>(a =>
		{
			a.itemRenderer = a.gameObject.AddComponent<SpriteRenderer>();
			a.mainAnimation = new[] { new Sprite("a"), new Sprite("b"), new Sprite("c") };
		});
		// The renderer already shows the second sprite on wake. Each following wait of about 0.11
		// seconds advances one frame and wraps from c back to a.
		Assert.Equal("b", animator.itemRenderer.sprite.name);
		Do("wait 0.12");
		Assert.Equal("c", animator.itemRenderer.sprite.name);
		Do("wait 0.11");
		Assert.Equal("a", animator.itemRenderer.sprite.name);

		QLerp_ScaleCurvedI_Automatic grow = Wired<QLerp_ScaleCurvedI_Automatic>(g => g.curve = Linear());
		Do("wait 1.1");
		Assert.Equal(2, grow.transform.localScale.x, 3);

		SnapToCorner snap = Wired<SnapToCorner>(s => { s.automatic = true; s.corner = SnapToCorner.Corner.BottomRight; s.offset = new Vector2(-1, 1); });
		Do("wait 0.05");
		// The expected x is 5 times the 1280/720 aspect ratio, less 1 for the offset's x. The
		// expected y of -4 is -5 plus the offset's y of 1.
		Assert.Equal(5 * 1280 / 720f - 1, snap.transform.position.x, 3);
		Assert.Equal(-4, snap.transform.position.y, 3);

		GameObject queued = new GameObject("Queued");
		queued.SetActive(false);
		MeshRenderer mesh = queued.AddComponent<MeshRenderer>();
		queued.AddComponent<SetRenderQueue>();
		queued.SetActive(true);
		Assert.Equal(3000, mesh.material.renderQueue);

		Healthbar bar = new GameObject("Bar").AddComponent<Healthbar>();
		bar.Bar = bar.transform;
		bar.Green = Thing();
		bar.RedRend = bar.gameObject.AddComponent<SpriteRenderer>();
		bar.GreenRend = bar.Green.gameObject.AddComponent<SpriteRenderer>();
		// Make(100) sizes the bar to 4.32 wide. Hide turns both renderers off, and Set(25) shows
		// them again with green at 25 of 100, a scale of 0.25.
		bar.Make(100);
		Assert.Equal(4.32f, bar.Bar.localScale.x, 3);
		bar.Hide();
		Assert.False(bar.RedRend.enabled || bar.GreenRend.enabled);
		bar.Set(25);
		Assert.Equal(0.25f, bar.Green.localScale.x, 3);
		Assert.True(bar.RedRend.enabled && bar.GreenRend.enabled);

		TextMesh text = new GameObject("Label").AddComponent<TextMesh>();
		TextMesh shadow = new GameObject("Text Shadow").AddComponent<TextMesh>();
		// The shadow is a child named Text Shadow, and SetShadowText writes the same string to
		// both the parent and that child.
		shadow.transform.parent = text.transform;
		text.SetShadowText("Hi");
		Assert.Equal("Hi", text.text);
		Assert.Equal("Hi", shadow.text);
	}

	static TextCentral Texts(int poolSize)
	{
		GameObject prefab = new GameObject("Text");
		// The prefab is registered with Engine before its components are added. The cache entry
		// takes poolSize as its starting size and uses this prefab for new texts.
		Engine.Prefab(prefab);
		prefab.AddComponent<MeshRenderer>();
		Text3D text = prefab.AddComponent<Text3D>();
		text.textMesh = prefab.AddComponent<TextMesh>();
		return Wired<TextCentral>(c =>
		{
			c.allTextColors = new[] { Color.white };
			c.textCache = new[] { new TextCentral.TextCacheClass { defaultSize = poolSize, prefab = prefab.transform } };
		});
	}

	[Fact]
	public void FloatingTextsAnimateAndGoBackToTheirPool()
	{
		TextCentral central = Texts(1);
		Transform target = Thing();
		// With a pool of 1, the second text forces the pool to grow to 2. The damage text follows
		// its target, so moving the target to x 10 afterwards still carries the text past 10.
		Text3D damage = central.MakeDamage("+5", Color.white, target, Vector3.zero, 1, 1, 2, 1, 1);
		target.position = new Vector3(10, 0, 0);
		Text3D bonus = central.MakeBonus("Bonus", Color.white, Vector3.zero, Vector3.zero, 1, 1, 2, 1, 1);
		Assert.NotSame(damage, bonus);
		Assert.Equal(2, central.textCache[0].cache.Length);
		Assert.True(damage.renderer.enabled && damage.isUsed);
		Do("wait 0.5");
		Assert.True(damage.transform.position.x > 10 && damage.transform.position.y > 0);
		Assert.True(damage.transform.localScale.x > 1);
		Do("wait 0.6");
		// After about 1.1 seconds both texts have finished, are hidden and have been returned to
		// the pool.
		Assert.False(damage.isUsed || damage.renderer.enabled || bonus.isUsed);

		Text3D announcement = central.MakeAnnouncement("Level 1", Color.white, Vector3.zero, 1, "0", 1, 1, 1);
		Do("wait 0.5");
		Assert.True(announcement.isUsed);
		Assert.True(announcement.transform.position.x > 0);
		Do("wait 0.4");
		// By 0.9 seconds the announcement is fading, with alpha at most 0.6. It is back in the
		// pool by 1.1 seconds.
		Assert.InRange(announcement.renderer.material.color.a, 0, 0.6f);
		Do("wait 0.2");
		Assert.False(announcement.isUsed);

		Text3D waiting = central.Make(0, false);
		waiting.Queue(waiting.Wait(0.3f));
		Assert.True(waiting.isUsed);
		Do("wait 0.4");
		Assert.False(waiting.isUsed);
		// The two waits in one syncQueue entry run side by side: the 0.1-second wait ending does
		// not free the text at 0.15 seconds, but by 0.25 seconds the 0.2-second wait has ended
		// too.
		waiting.syncQueue.Add(new[] { waiting.Wait(0.2f), waiting.Wait(0.1f) });
		waiting.QueueSimple();
		Do("wait 0.15");
		Assert.True(waiting.isUsed);
		Do("wait 0.1");
		Assert.False(waiting.isUsed);
	}

	[Fact]
	public void TheTestScriptHandsTheActivityToTheBridgeAndVibrates()
	{
		new GameObject("Test").AddComponent<Test>();
		Do("wait 0.05");
		// Output collects the calls the host records. The Test component first passes the activity
		// to the bridge and then vibrates.
		Assert.Contains("android: setContext(com.unity3d.player.UnityPlayer.currentActivity)\nandroid: QVibrate()", Output);
	}
}
