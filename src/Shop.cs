/*
 * Shop screen that tracks the saved coin total and handles releases on its buttons. Back closes
 * the shop, Play loads MainScene, and Heart, Bomb and weapon buttons open an item details window.
 * OnEnable loads coins and subscribes the bounce handlers to StartMenuInput events; OnDisable
 * unsubscribes them. Opening a window clears canControl, and input is ignored until SetControl
 * gives it back. BuyItem spends coins, saves the purchase to PlayerPrefs and calls RefreshShop,
 * which reloads coins and relabels each weapon.
 */
using UnityEngine;

public class Shop : MonoBehaviour {
	
	/// <summary>
	/// Set only by the first instance that is enabled.
	/// </summary>
	public static Shop S;
	
	public bool canControl {get; private set;}
	
	int coins = 0;
	public TextMesh coinsText;
	
	[System.Serializable]
	public class ShopItem {
		public int ID;
		public Transform mainObject;
		public string name = "Item";
		public int price = 1;
	}
	[System.Serializable]
	public class ShopWeapon: ShopItem {
		public TextMesh priceText;
		public TextMesh damageText;
		public TextMesh detailsText;
		public bool equiped;
	}
	[System.Serializable]
	public class ShopConsumable: ShopItem {
		public TextMesh priceText;
	}
	[System.Serializable]
	public class ShopUpgrade: ShopItem {
		public TextMesh priceText;
	}
	public ShopWeapon[] weapons;
	public ShopUpgrade[] upgrades;
	public ShopUpgrade[] consumables;
	
	public Transform itemDetailsWindow;
	public ShopWeaponScroll weaponScroll;
	
	void OnEnable () {
		if(!S) { S = this; }
		canControl = true;
		coins = PlayerPrefs.GetInt ("Coins");
		StartMenuInput.OnMainEnter += OnButtonEnter;
		StartMenuInput.OnMainStay += OnButtonStay;
		StartMenuInput.OnMainLeave += OnButtonLeave;
		RefreshShop();
	}
	void OnDisable () {
		StartMenuInput.OnMainEnter -= OnButtonEnter;
		StartMenuInput.OnMainStay -= OnButtonStay;
		StartMenuInput.OnMainLeave -= OnButtonLeave;
		canControl = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!canControl) { return; }
		GameObject G = StartMenuInput.getMainGO;
		if(!G) { return; }
		if(G.name=="Back" && StartMenuInput.getMainUp) {
			
			SoundManager.S.popSource.Play ();
			StartMenuManager.SMM.Vibrate(50);
			StartMenuManager.SMM.CloseShop();
			
		} else if(G.name=="Play" && StartMenuInput.getMainUp) {
			
			SoundManager.S.popSource.Play ();
			StartMenuManager.SMM.Vibrate(50);
			Application.LoadLevel("MainScene");
			
		} else if(G.name=="Heart" && StartMenuInput.getMainUp) {

			Button B = G.GetComponent<Button>();
			
			B.BounceUp();
			
			// A new details window is made from the itemDetailsWindow template on each press.
			Transform giv = (Transform) Instantiate(itemDetailsWindow);
			QWindowItemDetails IV = giv.GetComponent<QWindowItemDetails>();
			IV.Set(upgrades[0].ID);
			IV.Open ();
			
			SoundManager.S.popSource.Play ();
			StartMenuManager.SMM.Vibrate(50);
			canControl = false;
			
		} else if(G.name=="Bomb" && StartMenuInput.getMainUp) {
			
			Button B = G.GetComponent<Button>();
			
			B.BounceUp();
			
			Transform giv = (Transform) Instantiate(itemDetailsWindow);
			QWindowItemDetails IV = giv.GetComponent<QWindowItemDetails>();
			IV.Set(consumables[0].ID);
			IV.Open ();
			
			SoundManager.S.popSource.Play ();
			StartMenuManager.SMM.Vibrate(50);
			canControl = false;
			
		} else if(G.tag=="ShopWeapon" && StartMenuInput.getMainUp) {
			Button B = G.GetComponent<Button>();
			
			B.BounceUp ();
			
			// A release that ends a drag of the weapon scroll does not open a window.
			if(!weaponScroll.scrolled) {
				string L = G.name;
				// Only the last character of the name is read: a name ending in 3 selects
				// weapons[2], so weapon names must end in a digit from 1 to 9.
				ShopWeapon SW = weapons[int.Parse(string.Empty+L[L.Length-1])-1];
				
				Transform giv = (Transform) Instantiate(itemDetailsWindow);
				QWindowItemDetails IV = giv.GetComponent<QWindowItemDetails>();
				IV.Set(SW.ID);
				IV.Open ();
				
				SoundManager.S.popSource.Play ();
				StartMenuManager.SMM.Vibrate(50);
				canControl = false;
			}
		}
	}
	
	void OnButtonEnter (GameObject G) {
		if(!canControl) { return; }
		if(G.tag=="ShopWeapon" || G.tag=="ShopItem") {
			if(StartMenuInput.getMainDown || StartMenuInput.getMain) { Button B = G.GetComponent<Button>(); B.BounceDown(); }
		}
	}
	void OnButtonStay (GameObject G) {
		if(!canControl) { return; }
		if(G.tag=="ShopWeapon" || G.tag=="ShopItem") {
			if(StartMenuInput.getMainDown) { Button B = G.GetComponent<Button>(); B.BounceDown(); }
		}
	}
	void OnButtonLeave (GameObject G) {
		if(!canControl) { return; }
		if(G.tag=="ShopWeapon" || G.tag=="ShopItem") {
			if(StartMenuInput.getMain || StartMenuInput.getMainUp) { Button B = G.GetComponent<Button>(); B.BounceUp(); }
		}
	}
	
	/// <summary>
	/// The ID picks the item: below 64 is the weapon at weapons[ID-1], 64 is an extra life and 128
	/// is a bomb. Any other ID, or too few coins, vibrates for 100 and returns false.
	/// </summary>
	public bool BuyItem (int ID) {
		if(ID<64) {
			ShopWeapon SW = weapons[ID-1];
			int price = SW.price;
			if(coins>=price) {
				PlayerPrefs.SetInt ("Shop_ItemBought-"+ID, 1);
				PlayerPrefs.SetInt ("Player_WeaponType", SW.ID);
				coins-=price;
				PlayerPrefs.SetInt ("Coins", coins);
				SoundManager.S.ItemBuy();
				PlayerPrefs.SetInt ("Player_WeaponType", ID);
				PlayerPrefs.SetInt ("Shop_ItemBought-"+ID+"-EffectsOn", 1);
				RefreshShop ();
				StartMenuManager.SMM.Vibrate(250);
				return true;
			}
		} else if(ID==64) {
			// Lives start at 3, so this counts lives bought. Each costs 4 times the one before: a
			// base of 100 with 2 bought gives 1600, and none are sold once 4 have been bought.
			int livesBought = PlayerPrefs.GetInt ("Player_Lives")-3;
			int price = upgrades[0].price * (int) Mathf.Pow(4, livesBought);
			if(livesBought<4 && coins>=price) {
				PlayerPrefs.SetInt ("Shop_ItemBought-"+ID, livesBought+1);
				PlayerPrefs.SetInt ("Player_Lives", PlayerPrefs.GetInt ("Player_Lives")+1);
				coins-=price;
				PlayerPrefs.SetInt ("Coins", coins);
				SoundManager.S.ItemBuy();
				RefreshShop ();
				StartMenuManager.SMM.Vibrate(50);
				return true;
			}
		} else if(ID==128) {
			// Bombs have a flat price and no cap; the Shop_ItemBought count and Player_Bombs each
			// go up by one.
			int bombsBought = PlayerPrefs.GetInt ("Shop_ItemBought-"+ID);
			int price = consumables[0].price;
			if(coins>=price) {
				PlayerPrefs.SetInt ("Shop_ItemBought-"+ID, bombsBought+1);
				PlayerPrefs.SetInt ("Player_Bombs", PlayerPrefs.GetInt ("Player_Bombs")+1);
				coins-=price;
				PlayerPrefs.SetInt ("Coins", coins);
				SoundManager.S.ItemBuy();
				RefreshShop ();
				StartMenuManager.SMM.Vibrate(50);
				return true;
			}
		}
		StartMenuManager.SMM.Vibrate(100);
		return false;
	}
	
	public void RefreshShop () {
		// Reloads coins from PlayerPrefs, so a saved change made elsewhere shows here.
		coins = PlayerPrefs.GetInt ("Coins");
		coinsText.text = "Total coins : "+coins.ToString ();
		for(int i=0; i<weapons.Length; i++) {
			ShopWeapon SW = weapons[i];
			// A weapon with a positive Shop_ItemBought value shows Equiped if it matches
			// Player_WeaponType and Purchased otherwise; unbought weapons show their price.
			if(PlayerPrefs.GetInt ("Shop_ItemBought-"+SW.ID.ToString())>0) {
				SW.priceText.gameObject.SetActive(false);
				SW.detailsText.gameObject.SetActive(true);
				if(PlayerPrefs.GetInt ("Player_WeaponType")==SW.ID) {
					SW.detailsText.text = "Equiped";
				} else {
					SW.detailsText.text = "<color=green>Purchased</color>";
				}
			} else {
				SW.priceText.text = SW.price.ToString ();
			}
		}
	}
	
	
	/// <summary>
	/// Apart from OnEnable, this is the only way to restore control after Update blocks it for a
	/// details window.
	/// </summary>
	public void SetControl (bool control) {
		canControl = control;
	}
}
