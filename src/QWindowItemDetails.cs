/*
 * Shows the detail window for one shop entry and runs its buttons. Set fills the title, texts,
 * price and preview sprite from the entry ID and the values saved in PlayerPrefs. It is called
 * again after each purchase, equip change or effects toggle, so the window always shows the saved
 * state. Update turns the cursor into a point raycast and fires a button only when the press and
 * the release land on the same object. Open and Close switch the camera color effect on and off
 * around the window animation, and closing hands input back to Shop.S.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QWindowItemDetails : QWindowBasic {

	/// <summary>
	/// Object that was under the cursor when the mouse button went down; a release counts as a
	/// click only over this same object. It is static, so all instances of this class share it, and
	/// Open clears it.
	/// </summary>
	public static GameObject getMainGOEnter{get; protected set;}
	
	private int closeInstructions;

	public TextMesh button1;
	public TextMesh button2;
	public TextMesh button3;
	public TextMesh damageText;

	public TextMesh priceText;

	public SpriteRenderer previewBG;
	public Sprite[] previewBGs;

	private int ID = 1;

	/// <summary>
	/// Layers the cursor raycast tests; colliders outside these layers can't be hovered or clicked.
	/// </summary>
	public LayerMask mask;

	protected override void Awake ()
	{
		hit = new RaycastHit2D[maxTouches];
		SubscribeRenderersIn(transform);

		// Scales the window with the camera: at orthographic size 5 it stays unchanged, and at
		// size 10 it doubles. originalScale is stored after this, so it already includes the
		// factor.
		transform.localScale *= Camera.main.orthographicSize / 5f;
		originalScale = transform.localScale;
		canControl = true;
	}

	/// <summary>
	/// IDs below 64 are weapons, whose shop entry and preview sprite are index ID - 1. Exactly 64
	/// is the extra-life upgrade and exactly 128 is the bomb. Any other ID only stores the ID, and
	/// weapon IDs outside 1–8 get no title or sprite.
	/// </summary>
	public void Set(int ID)
	{
		this.ID = ID;
		if(ID < 64)
		{
			// An owned weapon swaps the try button for the effects toggle, hides the price and
			// centers the damage label at x = 0.
			if(PlayerPrefs.GetInt("Shop_ItemBought-"+ID) > 0)
			{
				if(PlayerPrefs.GetInt("Player_WeaponType") != ID)
					TextShadow.SetShadowText(button1, "Equip");
				else
				{
					// After the shadow text is set, button1's own text is replaced with rich-text
					// markup that colors the label orange.
					TextShadow.SetShadowText(button1, "Unequip");
					button1.text = "<color=#FF9900>Unequip</color>";
				}
				button2.gameObject.SetActive(false);
				button3.gameObject.SetActive(true);
				// A missing key reads as 0, so effects show Off until the player toggles them
				// once.
				int effectsOn = PlayerPrefs.GetInt("Shop_ItemBought-"+ID+"-EffectsOn");
				if(effectsOn == 1)
					TextShadow.SetShadowText(button3, "Effects : On");
				else
				{
					TextShadow.SetShadowText(button3, "Effects : Off");
					button3.text = "Effects : <color=red>Off</color>";
				}

				priceText.gameObject.SetActive(false);
				damageText.transform.localPosition = damageText.transform.localPosition.SetX(0);
			}
			// Runs for owned and unowned weapons alike, so priceText is filled even when it was
			// hidden above.
			switch(ID)
			{
				case 1:
					TextShadow.SetShadowText(title, "Hammer Axe");
					TextShadow.SetShadowText(damageText, "x2 Damage");
					priceText.text = Shop.S.weapons[0].price.ToString();
					TextShadow.SetShadowText(mainText, "The perfect blunt weapon \n for head smashing");
					previewBG.sprite = previewBGs[0];
					previewBG.transform.localScale = new Vector3(-0.125f, 0.125f, 0.125f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, -45f);
				break;
				case 2:
					TextShadow.SetShadowText(title, "Katana");
					TextShadow.SetShadowText(damageText, "x2 Damage");
					priceText.text = Shop.S.weapons[1].price.ToString();
					TextShadow.SetShadowText(mainText, "Light, fast and ridiculously sharp");
					previewBG.sprite = previewBGs[1];
					previewBG.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
				break;
				case 3:
					TextShadow.SetShadowText(title, "Desert Eagle");
					TextShadow.SetShadowText(damageText, "x3 Damage");
					priceText.text = Shop.S.weapons[2].price.ToString();
					TextShadow.SetShadowText(mainText, "A precise and powerful \n semi-automatic pistol");
					previewBG.sprite = previewBGs[2];
					previewBG.transform.localScale = new Vector3(0.125f, 0.125f, 0.125f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
				break;
				case 4:
					TextShadow.SetShadowText(title, "Machete");
					TextShadow.SetShadowText(damageText, "x4 Damage");
					priceText.text = Shop.S.weapons[3].price.ToString();
					TextShadow.SetShadowText(mainText, "A broad, heavy knife special \n for chopping zombie heads");
					previewBG.sprite = previewBGs[3];
					previewBG.transform.localScale = new Vector3(-0.125f, 0.125f, 0.125f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				break;
				case 5:
					TextShadow.SetShadowText(title, "Shotgun");
					TextShadow.SetShadowText(damageText, "x6 Damage");
					priceText.text = Shop.S.weapons[4].price.ToString();
					TextShadow.SetShadowText(mainText, " 'Git outta of ma' lawn \n damn zombies! ' ");
					previewBG.sprite = previewBGs[4];
					previewBG.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
				break;
				case 6:
					TextShadow.SetShadowText(title, "Master Katana");
					TextShadow.SetShadowText(damageText, "x8 Damage");
					priceText.text = Shop.S.weapons[5].price.ToString();
					TextShadow.SetShadowText(mainText, "Sharper, stronger and lighter than \n the standard one");
					previewBG.sprite = previewBGs[5];
					previewBG.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
				break;
				case 7:
					TextShadow.SetShadowText(title, "Chainsaw");
					TextShadow.SetShadowText(damageText, "x8 Damage");
					priceText.text = Shop.S.weapons[6].price.ToString();
					TextShadow.SetShadowText(mainText, "Chop the undead like logs \n by holding and dragging your finger");
					previewBG.sprite = previewBGs[6];
					previewBG.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
				break;
				case 8:
					TextShadow.SetShadowText(title, "SMG");
					TextShadow.SetShadowText(damageText, "x8 Damage");
					priceText.text = Shop.S.weapons[7].price.ToString();
					TextShadow.SetShadowText(mainText, "Submachine gun \n Single shots or hold and drag to \n gun 'em down");
					// Only the SMG moves mainText, to make room for its three-line description.
					mainText.transform.localPosition = new Vector3(0f, -1.1f, 0f);
					previewBG.sprite = previewBGs[7];
					previewBG.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
					previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
				break;
			}
		}
		else if(ID == 64)
		{
			TextShadow.SetShadowText(title, "Extra life");
			damageText.gameObject.SetActive(false);
			// Counts bought lives above the base of 3, and the price grows by 4 for each one. For
			// example, with an upgrade price of 100 and Player_Lives of 5, livesBought is 2 and
			// the price is 100 * 16 = 1600.
			int livesBought = PlayerPrefs.GetInt("Player_Lives") - 3;
			int price = Shop.S.upgrades[0].price*(int)Mathf.Pow(4f, livesBought);
			// Prices are shown for livesBought 0 to 3; from the fourth bought life on, both the
			// price and the buy button are hidden.
			if(livesBought < 4)
				priceText.text = price.ToString();
			else
			{
				priceText.gameObject.SetActive(false);
				button1.gameObject.SetActive(false);
			}
			TextShadow.SetShadowText(mainText, "Permanent Extra Life \n \n Each extra life becomes 4 times \n  more expensive than the previous");
			previewBG.transform.localPosition = previewBG.transform.localPosition.SetX(0.2f);
			previewBG.sprite = previewBGs[9];
			previewBG.transform.localScale = new Vector3(1f, 1f, 1f);
			previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			button2.gameObject.SetActive(false);
		}
		else if(ID == 128)
		{
			TextShadow.SetShadowText(title, "Bomb");
			damageText.gameObject.SetActive(false);
			int bombs = PlayerPrefs.GetInt("Player_Bombs");
			priceText.text = Shop.S.consumables[0].price.ToString();
			TextShadow.SetShadowText(mainText, "Blow up all the spawned zombies \n \n Tap on the icon in the lower left \n corner of the screen to use \n \n In inventory : " + bombs);
			// The shadow gets the plain text, while the visible text adds markup that colors the
			// inventory count red.
			mainText.text = "Blow up all the spawned zombies \n \n Tap on the icon in the lower left \n corner of the screen to use \n \n<color=red>In inventory : " + bombs + "</color>";
			Vector3 vec = mainText.transform.localPosition;
			vec.y = -0.75f;
			mainText.transform.localPosition = vec;

			previewBG.transform.localPosition = previewBG.transform.localPosition.SetX(0.2f);
			previewBG.sprite = previewBGs[8];
			previewBG.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
			previewBG.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			button2.gameObject.SetActive(false);
		}
	}

	protected override void Update ()
	{
		if(!canControl)
			return;

		// A zero direction with zero distance makes this a point test of whatever collider in mask
		// lies under the cursor. Only slot 0 of hit is used.
		hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, mask);
		if(hit[0])
			getMainGO = hit[0].collider.gameObject;
		else
			getMainGO = null;

		// When the hovered object changes, the old one gets OnMainLeave before getLastMainGO moves
		// on, then the new one gets OnMainEnter.
		if(getMainGO != getLastMainGO)
		{
			if(getLastMainGO)
				OnMainLeave(getLastMainGO);
			getLastMainGO = getMainGO;
			if(getMainGO)
				OnMainEnter(getMainGO);
		}

		if(Input.GetMouseButtonDown(0))
			getMainGOEnter = getMainGO;

		if (getLastMainGO && getMainGO == getLastMainGO)
			OnMainStay(getMainGO);

		if(Input.GetMouseButtonUp(0))
		{
			// Exit closes with destroy set to true.
			if(getMainGOEnter == getMainGO && getMainGO == exitButton)
			{
				SoundManager.S.popSource.Play();
				closeInstructions = 0;
				Close(true);
			}

			if(getMainGOEnter == getMainGO)
			{
				if(getMainGO == button1.gameObject)
				{
					// For an owned weapon, button1 switches Player_WeaponType between this ID and
					// 0 (none). Otherwise it asks Shop.S.BuyItem, and only a successful purchase
					// refreshes the window.
					if(ID < 64 && PlayerPrefs.GetInt("Shop_ItemBought-"+ID) > 0)
					{
						if(PlayerPrefs.GetInt("Player_WeaponType") == ID)
						{
							PlayerPrefs.SetInt("Player_WeaponType", 0);
							SoundManager.S.ItemBuy();
						}
						else
						{
							PlayerPrefs.SetInt("Player_WeaponType", ID);
							SoundManager.S.ItemBuy();
						}
						// Redraws this window and the shop list so both show the new equipped
						// weapon.
						Set(ID);
						Shop.S.RefreshShop();
					}
					else if(Shop.S.BuyItem(ID))
						Set(ID);
				}
				else if(getMainGO == button2.gameObject)
				{
					// Only unowned weapons can be tried. The current level is saved in
					// StoredLevel, CurrentLevel is set to -1 and the weapon goes into
					// Player_TestWeapon before MainScene loads.
					if(ID < 64 && PlayerPrefs.GetInt("Shop_ItemBought-"+ID) <= 0)
					{
						PlayerPrefs.SetInt("StoredLevel", PlayerPrefs.GetInt("CurrentLevel"));
						PlayerPrefs.SetInt("CurrentLevel", -1);
						PlayerPrefs.SetInt("Player_TestWeapon", ID);
						StartMenuManager.SMM.Vibrate(50);
						Application.LoadLevel("MainScene");
					}

				}
				else if(getMainGO == button3.gameObject)
				{
					// Adding 1 and taking the remainder by 2 flips the saved flag between 0 and 1;
					// a missing key becomes 1. Set then redraws the label.
					PlayerPrefs.SetInt("Shop_ItemBought-"+ID+"-EffectsOn", (PlayerPrefs.GetInt("Shop_ItemBought-"+ID+"-EffectsOn")+1)%2);
					Set(ID);
				}
			}
		}

	}

	protected override void OnMainEnter(GameObject G)
	{
	}
	
	protected override void OnMainStay(GameObject G)
	{
		if(Input.GetMouseButton(0))
		{
		}
	}
	
	protected override void OnMainLeave(GameObject G)
	{
	}

	public override void Open ()
	{
		// Looks up the camera effect component by its type name; if the camera has no such
		// component, nothing is enabled.
		MonoBehaviour cameraEffect = Camera.main.GetComponent("ColorCorrectionCurves") as MonoBehaviour;
		if(cameraEffect)
			cameraEffect.enabled = true;

		// Clears any press from before the window opened, so it can't complete a click inside it.
		getMainGOEnter = null;

		// Returns when state is 1 or 2, so the open animation is not started twice.
		if(state == 2 || state == 1)
			return;
		
		QTask.Make(OpenCoroutine());
	}

	public override void Close (bool destroy)
	{
		if(state == 2 || state == 0)
			return;

		// Input is turned off before the close animation starts, so no button can fire while the
		// window closes.
		SetControl(false);
		QTask.Make(CloseCoroutine(destroy));
	}

	protected override IEnumerator CloseCoroutine (bool destroy)
	{
		yield return StartCoroutine(base.CloseCoroutine(destroy));

		MonoBehaviour cameraEffect = Camera.main.GetComponent("ColorCorrectionCurves") as MonoBehaviour;
		if(cameraEffect)
			cameraEffect.enabled = false;

		// Runs only after the base close finishes, giving input back to the shop behind the
		// window.
		Shop.S.SetControl(true);
	}

}
