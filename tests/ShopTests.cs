/*
 * Plays the shop through taps and checks what it shows, the PlayerPrefs keys it writes, the coins
 * it takes and the vibrations it logs. Each test seeds PlayerPrefs, opens the shop for a level
 * with OpenShop, then opens an item with OpenItem. OpenItem taps the named tile and waits out the
 * window's opening before returning the one QWindowItemDetails in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : Play
{
	QWindowItemDetails OpenItem(string button)
	{
		Do("tap " + button, "wait 1");
		return Only<QWindowItemDetails>();
	}

	[Fact]
	public void ShopShowsCoinsPricesAndOwnedWeaponsAndPlaysTheLevel()
	{
		PlayerPrefs.SetInt("Coins", 120);
		PlayerPrefs.SetInt("Shop_ItemBought-2", 1);
		PlayerPrefs.SetInt("Shop_ItemBought-3", 1);
		// Weapons 2 and 3 are owned and 3 is equipped. The shop marks 2 as purchased and 3 as
		// equipped, and shows no price for the equipped one.
		PlayerPrefs.SetInt("Player_WeaponType", 3);
		OpenShop(0);
		Assert.Equal("Total coins : 120", Text("Shop Coins"));
		Assert.Equal("100", Text("Weapon1 Price"));
		Assert.Equal("<color=green>Purchased</color>", Text("Weapon2 Details"));
		Assert.Equal("Equiped", Text("Weapon3 Details"));
		Assert.Null(Find("Weapon3 Price"));
		Do("tap Back");
		// Back closes the shop and returns the camera to x 0. Play then loads MainScene at level
		// 0.
		Assert.Null(Find("Shop"));
		Assert.Equal(0, Camera.main.transform.position.x);
		OpenShop(0);
		Do("tap Play");
		Assert.Contains("scene MainScene", Output);
		Assert.Equal(0, Game.G.level);
	}

	[Fact]
	public void BuyingAWeaponNeedsEnoughCoins()
	{
		PlayerPrefs.SetInt("Coins", 250);
		OpenShop(0);
		OpenItem("Weapon3");
		// With 250 coins the Weapon3 buy is refused: nothing is saved or charged, and only a 100
		// vibration is logged.
		Do("tap Item Buy");
		Assert.Equal(0, PlayerPrefs.GetInt("Shop_ItemBought-3"));
		Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
		Assert.Contains("android: QVibrate(100)", Output);
		Do("tap Item Exit", "wait 1");
		QWindowItemDetails window = OpenItem("Weapon2");
		Assert.Equal("Katana", window.title.text);
		Do("tap Item Buy");
		// Weapon2 costs exactly 250, so buying it takes the coins to 0, equips it, turns its
		// effects on and logs a 250 vibration.
		Assert.Equal(1, PlayerPrefs.GetInt("Shop_ItemBought-2"));
		Assert.Equal(2, PlayerPrefs.GetInt("Player_WeaponType"));
		Assert.Equal(1, PlayerPrefs.GetInt("Shop_ItemBought-2-EffectsOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("Total coins : 0", Text("Shop Coins"));
		Assert.Equal("Equiped", Text("Weapon2 Details"));
		Assert.Contains("android: QVibrate(250)", Output);
	}

	[Fact]
	public void EachExtraLifeCostsFourTimesThePrevious()
	{
		PlayerPrefs.SetInt("Coins", 600);
		OpenShop(0);
		QWindowItemDetails window = OpenItem("Heart");
		Assert.Equal("100", window.priceText.text);
		Do("tap Item Buy");
		Assert.Equal(4, PlayerPrefs.GetInt("Player_Lives"));
		// Lives start at 3. The first heart costs 100 and the second 400, so 600 drops to 100 and
		// the third heart, at 1600, is refused.
		Assert.Equal("400", window.priceText.text);
		Do("tap Item Buy");
		Assert.Equal(5, PlayerPrefs.GetInt("Player_Lives"));
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
		Do("tap Item Buy");
		Assert.Equal(5, PlayerPrefs.GetInt("Player_Lives"));
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void NoMoreThanFourExtraLivesAreSold()
	{
		PlayerPrefs.SetInt("Coins", 100000);
		PlayerPrefs.SetInt("Player_Lives", 7);
		OpenShop(0);
		QWindowItemDetails window = OpenItem("Heart");
		Assert.False(window.priceText.gameObject.activeSelf);
		Assert.False(window.button1.gameObject.activeSelf);
		// At 7 lives the price and buy button are hidden, and calling BuyItem directly is refused
		// as well.
		Assert.False(Shop.S.BuyItem(64));
		Assert.Equal(7, PlayerPrefs.GetInt("Player_Lives"));
		Assert.Equal(100000, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void ABombAddsOneToTheInventory()
	{
		PlayerPrefs.SetInt("Coins", 60);
		OpenShop(0);
		QWindowItemDetails window = OpenItem("Bomb");
		Do("tap Item Buy");
		Assert.Equal(2, PlayerPrefs.GetInt("Player_Bombs"));
		// The bomb costs 50: 60 coins drop to 10 and the inventory goes from the default 1 to 2.
		Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
		Assert.Contains("In inventory : 2", window.mainText.text);
	}

	[Fact]
	public void AnOwnedWeaponIsEquippedUnequippedAndItsEffectsSwitched()
	{
		PlayerPrefs.SetInt("Shop_ItemBought-4", 1);
		PlayerPrefs.SetInt("Shop_ItemBought-4-EffectsOn", 1);
		OpenShop(0);
		QWindowItemDetails window = OpenItem("Weapon4");
		Assert.Equal("Equip", window.button1.text);
		Assert.False(window.button2.gameObject.activeSelf);
		// For an owned weapon the buy button toggles equipping. Unequipping sets Player_WeaponType
		// back to 0. The effects button flips the -EffectsOn key and its label.
		Do("tap Item Buy");
		Assert.Equal(4, PlayerPrefs.GetInt("Player_WeaponType"));
		Assert.Equal("<color=#FF9900>Unequip</color>", window.button1.text);
		Assert.Equal("Equiped", Text("Weapon4 Details"));
		Do("tap Item Buy");
		Assert.Equal(0, PlayerPrefs.GetInt("Player_WeaponType"));
		Assert.Equal("<color=green>Purchased</color>", Text("Weapon4 Details"));
		Do("tap Item Effects");
		Assert.Equal(0, PlayerPrefs.GetInt("Shop_ItemBought-4-EffectsOn"));
		Assert.Equal("Effects : <color=red>Off</color>", window.button3.text);
	}

	[Fact]
	public void TryingAWeaponPlaysTheTestLevelAndComesBackToTheShop()
	{
		PlayerPrefs.SetInt("LastLevelUnlocked", 5);
		OpenShop(5);
		OpenItem("Weapon5");
		Do("tap Item Try");
		Assert.Contains("scene MainScene", Output);
		// While a weapon is tried, CurrentLevel is -1 and the real level waits in StoredLevel.
		// Leaving through the pause menu restores level 5 and reopens the shop view at camera x
		// 20.
		Assert.Equal(-1, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(5, PlayerPrefs.GetInt("StoredLevel"));
		Do("wait 0.5", "tap Pause", "wait 1", "tap Pause Exit", "wait 1");
		Assert.NotNull(Find("Level Selector"));
		Assert.NotNull(Find("Shop"));
		Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(20, Camera.main.transform.position.x);
	}

	[Fact]
	public void DraggingTheWeaponListScrollsItWithoutOpeningAWeapon()
	{
		OpenShop(0);
		Transform items = Shop.S.weaponScroll.itemParent;
		float start = items.localPosition.x;
		Do("drag Weapon3 -300");
		float released = items.localPosition.x;
		// Dragging from a tile scrolls the list and opens no window. After release the list keeps
		// moving for a while.
		Assert.True(released < start - 2);
		Assert.Null(Only<QWindowItemDetails>());
		Do("wait 0.2");
		Assert.True(items.localPosition.x < released);
		Do("drag Scroll Hitbox -2000", "wait 2");
		float end = items.localPosition.x;
		Assert.True(end < released);
		Do("drag Scroll Hitbox -400", "wait 2");
		// A long drag runs the list to its end. A further drag then leaves it within 0.4 of that
		// end, and a tap still opens the weapon it lands on.
		Assert.InRange(items.localPosition.x, end - 0.4f, end + 0.4f);
		Do("tap Weapon8");
		Assert.Equal("SMG", Only<QWindowItemDetails>().title.text);
	}
}
