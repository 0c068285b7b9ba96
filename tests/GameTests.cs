/*
 * Plays scripted game sessions through the Play base class and checks the results in the scene, in
 * the saved PlayerPrefs and in the logged Output. Each test starts a level, then moves simulated
 * time forward with RunUntil or with Do steps such as waits and taps by object name. It reads the
 * game state through Spawner.S, Game.G and Player.P. The static helpers read the spawner's live
 * pool and the engine's object list, so each call reflects the scene as it is at that moment. The
 * tests wait for Game.gameState to reach 2 after a loss and 3 after a win, and they read it as 1
 * during play.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
	/// <summary>
	/// Returns the spawner's pool itself, so it includes idle and already killed instances.
	/// </summary>
	static MobInstance[] Mobs() { return Spawner.S.mobInstances; }

	/// <summary>
	/// Counts a mob as risen when its collider is enabled and it is not killed. The type check also
	/// matches subclasses of T, and the method gives null while no mob fits.
	/// </summary>
	static MobInstance Risen<T>() where T : Mob
	{
		return Mobs().FirstOrDefault(m => m.collider2D.enabled && !m.killed && m.type is T);
	}

	/// <summary>
	/// Counts the life icons that are shown. In these tests the count follows Player.P.lives,
	/// except on the weapon test level, where it is 0.
	/// </summary>
	static int Lives() { return Engine.Objects.Count(o => o.name == "Life(Clone)" && o.activeInHierarchy); }

	/// <summary>
	/// Matches only a visible TextMesh whose whole text equals the argument, so "+1" does not match
	/// "+10".
	/// </summary>
	static bool Showing(string text)
	{
		return Engine.Objects.Any(o => o.activeInHierarchy && o.renderer && o.renderer.enabled
			&& o.GetComponent<TextMesh>() != null && o.GetComponent<TextMesh>().text == text);
	}

	[Fact]
	public void LevelStartShowsCoinsLivesBombBackgroundAndRaisesMobs()
	{
		PlayerPrefs.SetInt("Coins", 42);
		PlayerPrefs.SetInt("LastLevelUnlocked", 7);
		// The first time each mob is seen running, allRisen records its height, so the stored
		// values are starting heights. Because of that side effect, every RunUntil step that
		// checks progress must call it. It returns true once four mobs have started.
		Dictionary<MobInstance, float> firstRise = new Dictionary<MobInstance, float>();
		System.Func<bool> allRisen = () =>
		{
			foreach (MobInstance m in Mobs().Where(m => m.running && !firstRise.ContainsKey(m)))
				firstRise[m] = m.mobParent.localPosition.y;
			return firstRise.Count == 4;
		};
		// The level starts under a culture that uses a comma as the decimal mark. The 0.6 delay
		// and the texts checked below therefore show that level start does not depend on the
		// device culture. The finally block puts the culture back even if RunUntil throws.
		CultureInfo device = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			StartLevel(7);
			RunUntil(allRisen, 0.1f);
		}
		finally { CultureInfo.CurrentCulture = device; }
		Assert.Equal(0.6f, Spawner.S.spawnDelay);
		Assert.Equal("42", Text("Coins Text"));
		Assert.Equal(3, Lives());
		Assert.NotNull(Find("Bomb Button"));
		Assert.Equal("church", SpriteOf("Background"));
		// The level shown to the player is the index plus one, so level 7 reads "Level 8".
		Assert.True(Showing("Level 8"));
		Assert.Equal(1, Mobs().Count(m => m.running));
		MobInstance first = Mobs().First(m => m.running);
		// After one more 0.6 s spawn delay, a second mob is running.
		RunUntil(allRisen, 0.6f);
		Assert.Equal(2, Mobs().Count(m => m.running));
		// By now the first mob has climbed more than half a unit above the height recorded when it
		// started.
		Assert.True(first.mobParent.localPosition.y > firstRise[first] + 0.5f);
		float top = -9;
		// Keeps the highest point the first mob reaches while the rest rise. Every mob starts
		// below -1.2 and this one peaks at exactly 0.
		RunUntil(() => { top = System.Math.Max(top, first.mobParent.localPosition.y); return allRisen(); }, 10);
		Assert.All(firstRise.Values, y => Assert.True(y < -1.2f));
		Assert.Equal(0, top);
	}

	[Fact]
	public void KillingAnEnemyPaysItsCoinsAndBurstsCoinsThatLandAndReturn()
	{
		StartLevel(0);
		RunUntil(() => Risen<Zombie1>() != null, 3);
		MobInstance zombie = Risen<Zombie1>();
		// With the mask set to the window layer only, the tap misses the zombie. Setting the mask
		// to -1 allows every layer, so the second tap kills it.
		TouchControl.TC.mask = 1 << Scenes.WindowLayer;
		Do("tap " + zombie.name);
		Assert.False(zombie.killed);
		TouchControl.TC.mask = -1;
		Do("tap " + zombie.name);
		Assert.True(zombie.killed);
		// One Zombie1 kill pays 1 coin and 20 points, and the coin text updates in the same tap.
		Assert.Equal(1, Game.G.coins);
		Assert.Equal("1", Text("Coins Text"));
		Assert.Equal(20, Game.G.score);
		Assert.True(Showing("+1"));
		Assert.Contains("android: QVibrate(50)", Output);
		Do("wait 0.3");
		Assert.False(zombie.headRend.enabled);
		CoinBehaviour[] coins = Engine.Objects.Select(o => o.GetComponent<CoinBehaviour>()).Where(c => c != null).ToArray();
		// The kill sends out three coins, and all three must become free again within 3 s.
		Assert.Equal(3, coins.Count(c => c.isUsed));
		RunUntil(() => coins.All(c => !c.isUsed), 3);
		Assert.All(coins, c => Assert.False(c.isUsed));
	}

	[Fact]
	public void HittingAKidCostsALife()
	{
		StartLevel(0);
		// Once at least 120 points are banked, score - 100 stays positive, so the assertion sees
		// the whole penalty.
		TapEnemiesUntil(() => Game.G.score >= 120, 10);
		// Turns an idle pool slot into kid1 and then waits until that kid can be hit.
		MobInstance kid = Mobs().First(m => !m.running);
		kid.ChangeMob(Spawner.S.kid1);
		RunUntil(() => kid.collider2D.enabled, 2);
		int score = Game.G.score;
		Do("tap " + kid.name);
		Assert.Equal(2, Player.P.lives);
		Assert.Equal(2, Lives());
		Assert.Equal(score - 100, Game.G.score);
		Assert.True(Showing("-1"));
		Assert.Contains("android: QVibrate(300)", Output);
	}

	[Fact]
	public void AnEnemyThatGetsAwayCostsALifeAndAKidNothing()
	{
		StartLevel(0);
		Dictionary<MobInstance, int[]> before = new Dictionary<MobInstance, int[]>();
		List<string> changes = new List<string>();
		// Delegates run in the order they were subscribed. This snapshot therefore runs before any
		// handler attached during the wait below, and the diff handler runs after those handlers.
		foreach (MobInstance m in Mobs())
			m.OnComplete += (mob, killed) => before[mob] = new[] { Player.P.lives, Game.G.score };
		Do("wait 0.05");
		foreach (MobInstance m in Mobs())
			m.OnComplete += (mob, killed) => { if (!killed) changes.Add(mob.type.GetType().Name + " " + (before[mob][0] - Player.P.lives) + " " + (before[mob][1] - Game.G.score)); };
		TapEnemiesUntil(() => Game.G.score >= 40, 3);
		MobInstance kid = Mobs().First(m => !m.running);
		kid.ChangeMob(Spawner.S.kid2);
		RunUntil(() => changes.Count >= 2 && changes.Any(c => c.StartsWith("Kid2")), 4);
		Assert.Contains("Kid2 0 0", changes);
		// A Zombie1 that escapes costs 1 life and 20 points, while a Kid2 that escapes costs
		// nothing.
		Assert.Contains("Zombie1 1 20", changes);
	}

	[Fact]
	public void TheBombKillsEveryRisenEnemyOnce()
	{
		StartLevel(0);
		RunUntil(() => Mobs().Count(m => m.collider2D.enabled && m.type is Enemy) >= 2, 4);
		MobInstance[] risen = Mobs().Where(m => m.collider2D.enabled && m.type is Enemy).ToArray();
		// One bomb kills every enemy that was up, uses up the single stored bomb and removes its
		// button.
		Do("tap Bomb Button");
		Assert.All(risen, m => Assert.True(m.killed));
		Assert.Equal(0, PlayerPrefs.GetInt("Player_Bombs"));
		Assert.Null(Find("Bomb Button"));
		Assert.Contains("android: QVibrate(500)", Output);
	}

	[Fact]
	public void PauseStopsTimeAndSoundUntilResumeAgainRestartsAndExitLeaves()
	{
		StartLevel(0);
		Do("wait 0.5", "tap Pause");
		float time = Time.time;
		// Pausing sets the time scale to 0 and pauses and mutes the audio. The "wait 1" below
		// still lets the pause window reach state 1, yet Time.time does not move.
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
		Assert.Null(Find("Pause"));
		Do("wait 1");
		Assert.Equal(1, Only<QWindowPause>().state);
		Assert.Equal(time, Time.time);
		Do("tap Pause Resume", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Game.gameState);
		Assert.Equal(1, AudioListener.volume);
		Assert.Null(Only<QWindowPause>());
		Assert.NotNull(Find("Pause"));
		Do("tap Pause", "wait 1", "tap Pause Again", "wait 1");
		// Split returns one more piece than the number of matches, so 2 means MainScene was loaded
		// a second time.
		Assert.Equal(2, Output.Split("scene MainScene").Length - 1);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Game.G.level);
		Do("tap Pause", "wait 1", "tap Pause Exit", "wait 1");
		// Only looks at the part of Output after the first MainScene load.
		Assert.Contains("scene StartMenu", Output.Substring(Output.IndexOf("scene MainScene")));
		Assert.NotNull(Find("Front Page"));
	}

	[Fact]
	public void LivesAreTakenOnlyWhilePlaying()
	{
		StartLevel(0);
		Do("wait 0.1", "tap Pause");
		// While the game is paused, TakeLives has no effect; after resume the same call removes a
		// life and its icon.
		Player.P.TakeLives(1);
		Assert.Equal(3, Player.P.lives);
		Do("wait 1", "tap Pause Resume", "wait 1");
		Player.P.TakeLives(1);
		Assert.Equal(2, Player.P.lives);
		Assert.Equal(2, Lives());
	}

	[Fact]
	public void EmptyingThePoolWinsWithRewardsStarsAndTheNextLevel()
	{
		StartLevel(0);
		// Level 0 holds exactly 20 enemies, and killing them all wins without losing a life.
		int kills = TapEnemiesUntil(() => Game.gameState == 3, 90);
		Assert.Equal(3, Game.gameState);
		Assert.Equal(20, kills);
		Assert.Equal(3, Player.P.lives);
		// 20 kills, then 5 + 400 / 100 for the win and 2 for each of the 3 stars.
		Assert.Equal(35, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level-0-Completed"));
		Assert.Equal(3, PlayerPrefs.GetInt("Level-0-Stars"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastLevelUnlocked"));
		Assert.True(PlayerPrefs.GetFloat("Level-0-BestTime") > 20);
		Do("wait 1.2");
		// The summary text and the stars appear over time: one star after 1.2 s, and the third
		// only after 2 s more.
		Assert.Equal("550", Text("Win Score"));
		Assert.Equal(Text("Win Score"), PlayerPrefs.GetInt("Level-0-BestScore").ToString());
		Assert.Equal("35 Coins", Text("Win Coins"));
		Assert.NotNull(Find("Win Star 1"));
		Assert.Null(Find("Win Star 3"));
		Do("wait 2");
		Assert.NotNull(Find("Win Star 3"));
		Do("tap Win Next", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(1, Game.G.level);
	}

	[Fact]
	public void StarsFollowTheLivesLostAndTheLastLevelPaysABonus()
	{
		// The saved best score and best time cannot be beaten, so the win must leave them as they
		// are. Completed starts at 2 so the test can see it rise once.
		PlayerPrefs.SetInt("LastLevelUnlocked", 23);
		PlayerPrefs.SetInt("Level-23-Completed", 2);
		PlayerPrefs.SetInt("Level-23-BestScore", 99999);
		PlayerPrefs.SetFloat("Level-23-BestTime", 0.01f);
		StartLevel(23);
		Do("wait 0.1");
		Player.P.TakeLives(1);
		// GiveStars falls from 3 by one for each life lost: 2 lives give 2 stars and 1 life gives
		// 1 star.
		Assert.Equal(2, Game.G.GiveStars());
		Player.P.TakeLives(1);
		Assert.Equal(1, Game.G.GiveStars());
		// Calling Win twice still pays only once, giving 1055 coins, and raises Completed only
		// from 2 to 3.
		Game.G.Win();
		Game.G.Win();
		// 5 for the win, 1000 for the last level and 50 for its one star.
		Assert.Equal(1055, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level-23-Stars"));
		// Level 23 is the last level, so nothing new is unlocked and the win screen offers no Next
		// button.
		Assert.Equal(23, PlayerPrefs.GetInt("LastLevelUnlocked"));
		Assert.Equal(3, PlayerPrefs.GetInt("Level-23-Completed"));
		Assert.Equal(99999, PlayerPrefs.GetInt("Level-23-BestScore"));
		Assert.Equal(0.01f, PlayerPrefs.GetFloat("Level-23-BestTime"));
		Do("wait 1");
		Assert.Null(Find("Win Next"));
		Do("tap Win Again", "wait 1");
		Assert.Equal(2, Output.Split("scene MainScene").Length - 1);
		Assert.Equal(23, Game.G.level);
		Game.G.Win();
		Do("wait 1", "tap Win Exit", "wait 1");
		Assert.NotNull(Find("Front Page"));
	}

	[Fact]
	public void LosingEveryLifeSavesTheBestScoreAndCoinsAndOffersAgain()
	{
		StartLevel(0);
		// The first run earns points and then waits for the loss. The second run taps nothing, so
		// the best score saved from the first run must remain.
		TapEnemiesUntil(() => Game.G.score >= 100, 10);
		RunUntil(() => Game.gameState == 2, 20);
		Assert.Equal(2, Game.gameState);
		Assert.Equal(0, Player.P.lives);
		Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
		Do("wait 1");
		Assert.Equal(Text("Lose Score"), PlayerPrefs.GetInt("Level-0-BestScore").ToString());
		Assert.True(PlayerPrefs.GetInt("Level-0-BestScore") > 0);
		Assert.Equal("5 Coins", Text("Lose Coins"));
		Assert.Null(Find("Pause"));
		string best = Text("Lose Score");
		Do("tap Lose Again", "wait 1");
		Assert.Equal(2, Output.Split("scene MainScene").Length - 1);
		Assert.Equal(0, Game.G.level);
		Assert.Equal(1, Game.gameState);
		RunUntil(() => Game.gameState == 2, 30);
		Do("wait 1", "tap Lose Exit", "wait 1");
		Assert.Equal(best, PlayerPrefs.GetInt("Level-0-BestScore").ToString());
		Assert.NotNull(Find("Front Page"));
	}

	[Fact]
	public void EachWeaponDealsItsDamageAndSwingsWhenItsEffectsAreOn()
	{
		StartLevel(0);
		// Expected damage for weapon types 0 to 8. Reloading MainScene makes each type in turn
		// take effect.
		float[] damage = { 10, 20, 20, 30, 40, 60, 80, 80, 80 };
		for (int type = 0; type <= 8; type++)
		{
			PlayerPrefs.SetInt("Player_WeaponType", type);
			Application.LoadLevel("MainScene");
			Do("wait 0.05");
			Assert.Equal(damage[type], Player.P.damage);
		}
		Assert.NotNull(Find("Weapon Trail"));
		PlayerPrefs.SetInt("Player_WeaponType", 4);
		// With effects on for item 4, a tap shows the machete skin 0.35 units right of the
		// target's weapon slot for less than 0.4 s. With effects off, no skin is shown.
		PlayerPrefs.SetInt("Shop_ItemBought-4-EffectsOn", 1);
		Application.LoadLevel("MainScene");
		RunUntil(() => Risen<Enemy>() != null, 3);
		MobInstance target = Risen<Enemy>();
		Do("tap " + target.name);
		Weapon weapon = Player.P.weaponScript;
		Assert.True(weapon.skinRend.enabled);
		Assert.Equal(target.weaponSlot.position.x + 0.35f, weapon.transform.position.x, 3);
		Assert.Equal("machete", weapon.skinRend.sprite.name);
		Do("wait 0.4");
		Assert.False(weapon.skinRend.enabled);
		PlayerPrefs.SetInt("Shop_ItemBought-4-EffectsOn", 0);
		Application.LoadLevel("MainScene");
		RunUntil(() => Risen<Enemy>() != null, 3);
		Do("tap " + Risen<Enemy>().name);
		Assert.False(Player.P.weaponScript.skinRend.enabled);
	}

	[Fact]
	public void TheChainsawAndSmgHitWhileHeldAndOtherWeaponsOnlyOnThePress()
	{
		foreach (int type in new[] { 7, 8, 2 })
		{
			// Each weapon type gets a fresh start with cleared prefs and a restarted host.
			PlayerPrefs.DeleteAll();
			Host.Start();
			PlayerPrefs.SetInt("Player_WeaponType", type);
			PlayerPrefs.SetInt("Shop_ItemBought-" + type + "-EffectsOn", 1);
			StartLevel(0);
			// The pointer is pressed away from the target and then moved onto it while still held.
			// A kill can therefore come only from hitting while held, which types 7 and 8 do and
			// type 2 does not.
			Engine.SetPointer(new Vector2(640, 700), true);
			RunUntil(() => Risen<Enemy>() != null, 3);
			MobInstance target = Risen<Enemy>();
			Vector3 at = Camera.main.WorldToScreenPoint(target.transform.position);
			Engine.SetPointer(new Vector2(at.x, at.y), true);
			Do("wait 0.1");
			Assert.Equal(type != 2, target.killed);
			Assert.Equal(type != 2, Player.P.weaponScript.strikeSource.isPlaying);
			Assert.Equal(type == 7, Player.P.weaponScript.skinRend.enabled);
			// The trail follows the weapon's x position.
			if (type != 2) Assert.Equal(Player.P.weaponScript.transform.position.x, Find("Weapon Trail").transform.position.x, 3);
			Engine.SetPointer(new Vector2(at.x, at.y), false);
		}
	}

	[Fact]
	public void TheWeaponTestLevelGivesTwentyFourLivesAndSixteenEnemies()
	{
		PlayerPrefs.SetInt("LastLevelUnlocked", 3);
		OpenShop(3);
		// Trying a weapon from the shop opens level -1, which has 24 lives and no life icons or
		// bomb.
		Do("tap Weapon2", "wait 1", "tap Item Try", "wait 0.1");
		Assert.Equal(-1, Game.G.level);
		Assert.Equal(24, Player.P.lives);
		Assert.Equal(2, Player.P.weaponType);
		Assert.Equal(0, Lives());
		Assert.Null(Find("Bomb Button"));
		Assert.True(Showing("Weapon Test Level"));
		int kills = TapEnemiesUntil(() => Player.P.weaponScript.skinRend.enabled, 5);
		Assert.True(Player.P.weaponScript.skinRend.enabled);
		kills += TapEnemiesUntil(() => Find("Shop") != null, 60);
		// Sixteen kills end the test level and return to the shop. The current level stays 3 and
		// no coins are paid.
		Assert.Equal(16, kills);
		Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Do("tap Weapon2", "wait 1", "tap Item Try");
		// Without any taps, the test level still ends back in the shop.
		RunUntil(() => Find("Shop") != null, 300);
		Assert.NotNull(Find("Shop"));
	}

	[Fact]
	public void VibrationsAndAdsReachTheDeviceAndTheAdService()
	{
		StartLevel(0);
		GoogleAds ads = GoogleAds.G;
		Do("wait 0.1");
		Assert.Same(ads, GoogleAds.G);
		Assert.Equal(2, Output.Split("android: setContext(com.unity3d.player.UnityPlayer.currentActivity)").Length - 1);
		// Showing the interstitial uses up the loaded ad. Within 0.05 s OnClose fires and a new ad
		// is loaded.
		Assert.True(ads.InterstitialIsLoaded());
		bool closed = false;
		ads.OnClose += () => closed = true;
		ads.ShowInterstitial();
		Assert.Contains("ad: interstitial shown", Output);
		Assert.False(ads.InterstitialIsLoaded());
		Do("wait 0.05");
		Assert.True(closed);
		Assert.True(ads.InterstitialIsLoaded());
		TapEnemiesUntil(() => Game.G.coins > 0, 3);
		Assert.Contains("android: QVibrate(50)", Output);
	}

	[Fact]
	public void AHitOnAnIdleOrKilledMobIsIgnoredAndHpStopsAtZero()
	{
		StartLevel(0);
		Do("wait 0.05");
		MobInstance idle = Mobs().First(m => !m.running);
		// Damage on a mob that is not running returns false.
		Assert.False(idle.Damage(100));
		RunUntil(() => Risen<Zombie1>() != null, 3);
		MobInstance zombie = Risen<Zombie1>();
		// Zombie1 starts with 5 HP. A hit of 3 leaves 2, so the green bar is 2/5 = 0.4 wide. The
		// next hit of 3 kills, stops HP at 0 and returns true. Later hits return false and pay no
		// second coin, and the spawner's zombie1 still has 5 HP.
		Assert.False(zombie.Damage(3));
		Assert.Equal(2, zombie.type.HP);
		Assert.Equal(0.4f, zombie.healthbar.Green.localScale.x, 3);
		Assert.True(zombie.Damage(3));
		Assert.Equal(0, zombie.type.HP);
		Assert.False(zombie.Damage(3));
		Assert.Equal(1, Game.G.coins);
		Assert.Equal(5, Spawner.S.zombie1.HP);
	}
}
