/*
 * Drives one mob slot through a rise-and-fall cycle, with state 0 idle, 1 rising and 2 lowering.
 * ChangeMob gives the slot a fresh copy of a mob type and raises it, and a quarter of the way up
 * the collider and health bar switch on. When the rise ends or the mob is killed, it goes back
 * down, fires OnComplete with whether it was killed, and hides itself. Damage and Kill come from
 * the player's hits: killed enemies pay coins and burst their head, and the lowering waits for
 * that burst to finish.
 */
using UnityEngine;
using System.Collections;

public class MobInstance : MonoBehaviour{

	public Mob type;

	public SpriteRenderer headRend, bodyRend;
	public Transform mobParent; // use to translate up on the spawn
	public Transform head, body;
	public Healthbar healthbar;
	
	protected QLerp_MoveToCurvedRelative raiseAnimation;
	public AnimationCurve raiseCurve;
	public QTask raiseTask, lowerTask;
	
	
	Vector3 headStartScale;
	bool headExploding;
	QLerp_ScaleCurved headExplodeBounce;
	public AnimationCurve headExplodeBounceCurve;
	
	public Vector3 headStartRotation, headEndRotation;
	QTask mainHeadAnimation;
	QLerp_RotateToCurved headRotation;
	public AnimationCurve headRotationCurve;

	public Transform weaponSlot;


	int mainHeadAnimationFrame;



	public bool running{ get; private set; }
	public bool killed { get; private set; }

	public int state { get; private set; }



	/// <summary>
	/// Builds the reusable tweens once: a rise of 1.5 units with duration 1 for the parent, a 0.2
	/// second head swell to 1.25 times its size, and a 0.5 second head turn. Raising and lowering
	/// both reuse these tweens.
	/// </summary>
	public void Initialize()
	{
		raiseAnimation = mobParent.MoveToCurvedRelative(1, mobParent.localPosition, mobParent.localPosition + new Vector3(0,  1.5f, 0), raiseCurve, false);

		headStartScale = head.localScale;

		headExplodeBounce = head.ScaleCurvedFor(0.2f, headStartScale, headStartScale * 1.25f, headExplodeBounceCurve);

		

		headRotation = head.RotateToCurved(0.5f, headStartRotation, headEndRotation, headRotationCurve, false);

		healthbar.Hide();

		SetOff();
	}
	private void Raise()
	{
		if(running || state != 0)
			return;


		running = true;
		state = 1;

		raiseTask = QTask.Make(RaiseCoroutine());
	}

	IEnumerator RaiseCoroutine()
	{
		StartCoroutine(ActivateCollider());

		headRotation.SetSpeed(Spawner.S.speed); 
		headRotation.start();

		raiseAnimation.SetSpeed(Spawner.S.speed);
		yield return StartCoroutine(raiseAnimation.startAsCoroutine());

		if(state == 2)
			yield break;
		
		Lower();



	}

	/// <summary>
	/// Polls the rise tween's progress each frame and quits if lowering has begun. At 25% the mob
	/// becomes hittable, and at 40% enemies growl and the head frames play forward to the last one.
	/// </summary>
	IEnumerator ActivateCollider()
	{
		while(raiseAnimation.t/raiseAnimation.duration < 0.25f)
		{
			if(state == 2)
				yield break;
			yield return null;
		}

		collider2D.enabled = true;
		healthbar.Unhide();

		while(raiseAnimation.t/raiseAnimation.duration < 0.4f)
		{
			if(state == 2)
				yield break;
			yield return null;
		}

		if(type.GetType().IsSubclassOf(typeof(Enemy)))
			SoundManager.S.ZombieGrowl();
		
		if(mainHeadAnimation != null)
			mainHeadAnimation.kill();
		mainHeadAnimation = QTask.Make(MainHeadAnimation(0.6f/Spawner.S.speed, 1, type.mainHeadAnimation.Length - 1));
	}

	private void Lower()
	{
		// Only a rising mob can start lowering, so the automatic lower at the end of the rise and
		// a Kill cannot both run it.
		if(!running || state != 1)return;
		state = 2;

		if(raiseTask != null)
			raiseTask.kill();

		lowerTask = QTask.Make(LowerCoroutine());
	}

	public IEnumerator LowerCoroutine()
	{
		StartCoroutine(DeactivateCollider());

		if(mainHeadAnimation != null)
			mainHeadAnimation.kill();
		mainHeadAnimation = QTask.Make(MainHeadAnimation(0.6f/Spawner.S.speed, -1, 0));

		headRotation.SetSpeed(-Spawner.S.speed);
		headRotation.start();

		raiseAnimation.SetSpeed(-Spawner.S.speed);
		yield return StartCoroutine(raiseAnimation.startAsCoroutine());
		

		// Keeps the mob from being reported and hidden before BlowHead has swelled the head and
		// spawned its coins.
		while(headExploding)
			yield return null;

		state = 0;
		running = false;
		if(OnComplete != null)
			OnComplete(this, killed); 
		SetOff();
		
	}

	/// <summary>
	/// Waits until the lift tween's progress is 25% or less before making the mob unhittable again.
	/// </summary>
	IEnumerator DeactivateCollider()
	{
		while(raiseAnimation.t/raiseAnimation.duration > 0.25f)
		{
			yield return null;
		}

		collider2D.enabled = false;
		healthbar.Hide();
	}

	public delegate void OnCompleteDelegate(MobInstance mob, bool killed);
	public event OnCompleteDelegate OnComplete;

	public delegate void OnKillDelegate(MobInstance mob);
	public event OnKillDelegate OnKill;

	/// <summary>
	/// Returns true only on the hit that kills. Hits on an idle or already killed mob do nothing.
	/// </summary>
	public bool Damage(float value) //Retorna se o tiro matou ou não, para fins de bonificação ou efeito por tiro
	{
		if(killed || state == 0)
		{
			return false;
		}

		if(type.Damage(value))
		{
			Kill();
			healthbar.Set(type.HP);
			return true; 
		}

		healthbar.Set(type.HP);
		return false;
	}

	public void Kill()
	{
		if(killed || state == 0)
		{
			return;
		}
		if(OnKill != null)
			OnKill(this);
		if(type.GetType().IsSubclassOf(typeof(Enemy)))
		{
			TextCentral.TC.MakeDamage("+" + type.coins.ToString(), TextCentral.textColors[11], head, new Vector3 (0.42f, 0.52f, 0), 1, 1, 1.8f, 1, 1);
			Game.G.GiveCoins((int)type.coins);
			StartCoroutine(BlowHead());
		}
		else if(type.GetType().IsSubclassOf(typeof(Friendly)))
		{
			TextCentral.TC.MakeDamage("-1", TextCentral.textColors[0], head, new Vector3 (0.42f, 0.52f, 0), 1, 1, 1.8f, 1, 1);
			if(type.GetType() == typeof(Kid1))
			{
				SoundManager.S.boyOuch.Play();
			}
			else if(type.GetType() == typeof(Kid2))
			{
				SoundManager.S.girlOuch.Play();
			}
		}

		// killed is set even when the mob is already lowering. In that case Lower does nothing,
		// but OnComplete still reports the kill.
		killed = true;
		Lower();	
	}

	public IEnumerator BlowHead()
	{
		headExploding = true;
		SoundManager.S.HeadExplode();
		ParticleSystem blood = Spawner.S.particleCache[0];
		blood.playbackSpeed = 2;
		blood.transform.position = new Vector3(head.position.x, head.position.y, blood.transform.position.z);
		blood.Play();
		



		yield return StartCoroutine(headExplodeBounce.startAsCoroutine()); 
		headRend.enabled = false;

		int amount = 0;
		while(amount < Util.Min(type.coins, 3))
		{
			if(raiseAnimation.t / raiseAnimation.duration > 0.4f)
				CoinCentral.C.Make(Util.ToVector2(head.position), transform.parent.localScale.x);
			else
				CoinCentral.C.Make(Util.ToVector2(head.position + new Vector3(0, 1f, 0)), transform.parent.localScale.x);
			amount++;

		}
		headExploding = false;
	}

	/// <summary>
	/// Shows each frame for duration / frame count seconds, stepping by direction from the shared
	/// mainHeadAnimationFrame and stopping after stopFrame is shown. For example, 4 frames at
	/// spawner speed 1 give 0.15 s per frame, so a reverse run from frame 3 reaches frame 0 after
	/// three steps.
	/// </summary>
	IEnumerator MainHeadAnimation(float duration, int direction, int stopFrame)
	{
		Sprite[] frames = type.mainHeadAnimation;
		int frameCount = frames.Length;
		float frameTime = duration/frameCount;


		while(true)
		{
			headRend.sprite = frames[mainHeadAnimationFrame];

			yield return new WaitForSeconds(frameTime);			
			if(mainHeadAnimationFrame == stopFrame)
				break;
			mainHeadAnimationFrame = (mainHeadAnimationFrame + direction) % frameCount;

		}
	}

	public void ChangeMob(Mob type)
	{
		Reset();

		killed = false;
		state = 0;

		// The parameter hides the field here. New returns a fresh instance at full HP that carries
		// the template's sprites.
		this.type = type.New(type);

		bodyRend.sprite = type.bodySprite;
		headRend.sprite = type.mainHeadAnimation[0];

		healthbar.SetInitialHP(this.type.initialHP);
		healthbar.Set(this.type.initialHP);

		Raise();


	}

	void SetOff()
	{
		bodyRend.enabled = false;
		headRend.enabled = false;
		collider2D.enabled = false;
	}

	void Reset()
	{
		bodyRend.enabled = true;
		headRend.enabled = true;
		head.localScale = headStartScale;
		head.localRotation = Quaternion.Euler(headStartRotation);

		mainHeadAnimationFrame = 0;
	}
}
