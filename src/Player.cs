/*
 * Holds the player's weapon, lives and bombs for a level and turns taps or clicks on mobs into
 * damage. Initialize reads these values from PlayerPrefs and lays out heart icons. Update reads
 * hits from TouchControl while canControl is on. TakeLives hides hearts and calls Game.G.Lose when
 * none are left.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	public static Player P;
	public float damage { get; protected set; }
	public int weaponType { get; protected set; }
	public int lives { get; protected set; }
	public int bombs { get; protected set; }

	public Transform heartPrefab;
	Transform[] hearts;

	bool bombOn;

	public GameObject bombButton;

	public Weapon weaponScript;

	float nextHeartPosX = 1.9f;
	float heartPosY = -0.75f;
	float heartSize = 1.1f;

	public bool canControl { get; private set; }

	void Awake()
	{		
		if(!P)
			P = this;
	}

	public void Initialize()
	{
		// Stuff to initialize here are stuff that will run for all levels idependantly of a successful completion
		if(Game.G.level != -1)
		{
			weaponType = PlayerPrefs.GetInt("Player_WeaponType");
		}
		else
		{
			weaponType = PlayerPrefs.GetInt("Player_TestWeapon");
		}
		lives = PlayerPrefs.GetInt("Player_Lives");
		bombs = PlayerPrefs.GetInt("Player_Bombs");

		if(bombs > 0 && Game.G.level != -1)
		{
			bombOn = true;
			bombButton.SetActive(true);
		}
		
		// Damage per hit by weapon number. Unlisted numbers, including 0, deal 10.
		switch(weaponType)
		{
			case 1: damage = 20; break;
			case 2: damage = 20; break;
			case 3: damage = 30; break;
			case 4: damage = 40; break;
			case 5: damage = 60; break;
			case 6: damage = 80; break;
			case 7: damage = 80; break;
			case 8: damage = 80; break;
			default: damage = 10; break;
		}

		weaponScript.Set(weaponType);
		
		if(Game.G.level != -1)
		{
			hearts = new Transform[16];
			for(int c = 0; c < lives; c++)
			{
				hearts[c] = (Transform)Instantiate(heartPrefab);
				hearts[c].GetComponent<SnapToCorner>().Set(new Vector2(nextHeartPosX, heartPosY));
				nextHeartPosX += heartSize;
			}
		}
		else{lives = 24;}//Só para não dar problema, já que os hearts são referenciados abaixo do array
	}

	public void Run()
	{
		canControl = true;
	}
	public void Stop()
	{
		canControl = false;
	}

	void Update()
	{
		if(!canControl)return;
		if(TouchControl.TC.touchCount > 0)
		{
			GameObject mob = null;

			if(Game.G.isPC)
			{
				if(Input.GetMouseButtonDown(0))
				{
					RaycastHit2D hit = TouchControl.TC.hit[0];

					if(hit)
					{
						if(hit.collider.gameObject.tag == "Mob")
						{
							mob = hit.collider.gameObject;
						}
						else if(bombOn && hit.collider.gameObject == bombButton)
						{
							// The bomb can be used once per level: bombOn is cleared, and the
							// stored count drops by one from the value read in Initialize.
							bombOn = false;
							bombButton.SetActive(false);
							PlayerPrefs.SetInt("Player_Bombs", bombs - 1);
							Spawner.S.Bomb();
						}
					}
				}

				// The Chainsaw and the SMG keep firing every frame the button is held, not only on press.
				if(weaponType == (int)Weapons.Chainsaw || weaponType == (int)Weapons.SMG)
				{
					if(Input.GetMouseButton(0))
					{
						RaycastHit2D hit = TouchControl.TC.hit[0];

						if(hit)
						{
							if(hit.collider.gameObject.tag == "Mob")
							{
								mob = hit.collider.gameObject;
							}
						}
					}
				}
			}
			else
			{
				// On touch devices a mob or the bomb can only be hit in the frame a touch begins,
				// so holding never repeats fire.
				Touch tap = Input.GetTouch(0);
				TouchPhase tapPhase = tap.phase;
				
				RaycastHit2D hit = TouchControl.TC.hit[0];
				
				switch(tapPhase)
				{
				case TouchPhase.Began:
				{
					if(hit)
					{
						if(hit.collider.gameObject.tag == "Mob")
						{
							mob = hit.collider.gameObject;
						}
						else if(bombOn && hit.collider.gameObject == bombButton)
						{
							bombOn = false;
							bombButton.SetActive(false);
							PlayerPrefs.SetInt("Player_Bombs", bombs - 1);
							Spawner.S.Bomb();
						}
					}
					break;
				}
				default: break;
				} 



			}

			// Damage reports whether this hit killed the mob, and the weapon uses that for its
			// animation.
			if(mob)
			{
				MobInstance script = mob.GetComponent<MobInstance>();
				bool killed = script.Damage(damage);
				weaponScript.Animate(script, killed);
			}
		}
	}
	
	/// <summary>
	/// Ignored unless the game is playing. Hearts from the new lives count upward are hidden; for
	/// example, 3 lives losing 1 leaves 2 and hides hearts[2].
	/// </summary>
	public void TakeLives(int amount)
	{
		if(Game.gameState != GameState.Playing)return;
		lives = (int)Util.Min(lives - amount, 0);
		if(Game.G.level != -1)
			for(int c = 0; c < amount; c++)
				hearts[lives + c].gameObject.SetActive(false);
		if(lives == 0)
		{
			print("Die");
			Game.G.Lose();
		}
	}

	public void SetControl(bool on)
	{
		canControl = on;
	}

}
