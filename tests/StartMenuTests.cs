/*
 * Tests the start menu and the level selector by tapping through them and checking PlayerPrefs,
 * sprites, texts, window states and the host's Output log. Tiles finds the level tiles the
 * selector has cloned into the scene. The window tests follow state as 0 for closed, 1 for open
 * and 2 while moving between them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartMenuTests : Play
{
	static GameObject[] Tiles()
	{
		return Engine.Objects.Where(o => o.name == "Level Tile(Clone)").ToArray();
	}

	[Fact]
	public void FirstLaunchWritesTheDefaultsAndShowsTheFrontPage()
	{
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(3, PlayerPrefs.GetInt("Player_Lives"));
		Assert.Equal(1, PlayerPrefs.GetInt("Player_Bombs"));
		Assert.Equal(0, PlayerPrefs.GetInt("Player_WeaponType"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("VibrationsOn"));
		// A fresh launch must write these keys, not merely read 0 from them.
		Assert.True(PlayerPrefs.HasKey("LastLevelUnlocked"));
		Assert.True(PlayerPrefs.HasKey("CurrentLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("LastLevelUnlocked"));
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.NotNull(Find("Front Page"));
		Assert.Equal("sound on", SpriteOf("Sound"));
		Assert.Equal("vibrations on", SpriteOf("Vibrations"));
	}

	[Fact]
	public void SoundButtonTogglesTheSavedSettingVolumeAndSprite()
	{
		Do("tap Sound");
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("sound off", SpriteOf("Sound"));
		Assert.Contains("android: QVibrate(50)", Output);
		Do("tap Sound");
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void VibrationsOffKeepsEveryVibrationFromTheDevice()
	{
		Do("tap Vibrations");
		Assert.Equal(0, PlayerPrefs.GetInt("VibrationsOn"));
		Assert.Equal("vibrations off", SpriteOf("Vibrations"));
		StartLevel(0);
		// Enemies are tapped until coins are earned, proving play went on. With vibrations off,
		// nothing is logged even though the game vibrates on these events.
		TapEnemiesUntil(() => PlayerPrefs.GetInt("Coins") > 0 || Game.G.coins > 0, 5);
		Assert.True(Game.G.coins > 0);
		Assert.DoesNotContain("QVibrate", Output);
	}

	[Fact]
	public void InfoWindowLocksTheFrontPageUntilItsExitClosesIt()
	{
		// The Play tap arrives while the Info window is open and must be ignored.
		Do("tap Info", "wait 1", "tap Play");
		Assert.NotNull(Only<QWindowBasicInfoURL>());
		Assert.Null(Find("Level Selector"));
		Do("tap Info Link");
		Assert.Contains("url: https://example.com/", Output);
		Do("tap Info Exit", "wait 1");
		Assert.Null(Only<QWindowBasicInfoURL>());
		Do("tap Play");
		Assert.NotNull(Find("Level Selector"));
	}

	[Fact]
	public void QuitShowsTheLoadedAdThenQuitsWhenItClosesElseQuitsAtOnce()
	{
		Do("tap Quit");
		// Quitting waits for the loaded ad: nothing has quit right after the tap. By half a second
		// the ad has been shown and closed, and quit is the last line logged.
		Assert.False(Engine.hasQuit);
		Do("wait 0.5");
		Assert.Contains("android: QVibrate(100)", Output);
		Assert.Contains("ad: interstitial shown", Output);
		Assert.True(Engine.hasQuit);
		Assert.EndsWith("quit\n", Output);

		Host.Start();
		Do("wait 0.05");
		// A GoogleAds component with no ad loaded replaces the one in use, so the quit goes ahead
		// without any ad output.
		GoogleAds.G = new GameObject("Ads Without An Ad").AddComponent<GoogleAds>();
		int before = Output.Length;
		Do("tap Quit", "wait 0.35");
		Assert.True(Engine.hasQuit);
		Assert.DoesNotContain("ad:", Output.Substring(before));
	}

	[Fact]
	public void PlayOpensTheLevelSelectorWithUnlockedAndLockedTiles()
	{
		PlayerPrefs.SetInt("LastLevelUnlocked", 2);
		PlayerPrefs.SetInt("Level-1-Stars", 3);
		Do("tap Play");
		GameObject[] tiles = Tiles();
		Assert.Equal(24, tiles.Length);
		// LastLevelUnlocked of 2 opens levels 0 to 2, so 3 of the 24 tiles are unlocked. The
		// second tile shows the number 2 and reads its stars from Level-1-Stars.
		Assert.Equal(3, tiles.Count(t => t.tag == "SelectorTile"));
		Assert.Equal(21, tiles.Count(t => t.tag == "SelectorLocked"));
		SelectorTileSpaceship second = tiles[1].GetComponent<SelectorTileSpaceship>();
		Assert.Equal("2", second.numberText.text);
		Assert.Equal("3 stars", second.stars.sprite.name);
		Assert.Equal("spaceship locked", tiles[3].GetComponent<SelectorTileSpaceship>().mainRenderer.sprite.name);
		Do("tap Back", "wait 0.1");
		Assert.NotNull(Find("Front Page"));
		Assert.Empty(Tiles());
		Screen.SetResolution(1440, 720, true);
		Do("tap Play");
		// On a wider 1440x720 screen, every tile must still fall within the screen's width.
		Assert.All(Tiles(), t => Assert.InRange(Camera.main.WorldToScreenPoint(t.transform.position).x, 0, Screen.width));
	}

	[Fact]
	public void UnlockedTileOpensItsDetailsAndALockedOneDoesNothing()
	{
		PlayerPrefs.SetInt("Level-0-BestScore", 1234);
		PlayerPrefs.SetFloat("Level-0-BestTime", 12.349f);
		// The fifth tile is locked, so tapping it leaves the window closed. The first tile opens
		// it.
		Do("tap Play", "tap Level Tile(Clone) 5", "wait 1");
		QWindowLevelDetails window = Only<QWindowLevelDetails>();
		Assert.Equal(0, window.state);
		Do("tap Level Tile(Clone)", "wait 1");
		Assert.Equal(1, window.state);
		Assert.Equal("Level 1", Text("Level Title"));
		Assert.Equal("The Graveyard", Text("Level Area"));
		Assert.Equal("Best score : 1234", Text("Level Best Score"));
		// A best time of 12.349 is shown as 12.34, cut off rather than rounded.
		Assert.Equal("Best time   : 12.34", Text("Level Best Time"));
		Assert.Equal("20", Text("Zombie1 Count"));
		Assert.Equal("0", Text("Zombie2 Count"));
		Do("tap Level Exit", "wait 1");
		Assert.Equal(0, window.state);
		Assert.True(LevelSelector.LS.canControl);
	}

	[Fact]
	public void HoldingATileForASecondOpensItsDetails()
	{
		Do("tap Play", "hold Level Tile(Clone) 1.2", "wait 1");
		Assert.Equal(1, Only<QWindowLevelDetails>().state);
		Assert.Contains("Held 1 second", Output);
	}

	[Fact]
	public void PlayInTheDetailsWindowSavesTheLevelAndOpensTheShop()
	{
		PlayerPrefs.SetInt("LastLevelUnlocked", 4);
		OpenShop(4);
		Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.NotNull(Find("Shop"));
		Assert.Equal(20, Camera.main.transform.position.x);
		Assert.Equal(20, GameObject.FindWithTag("WindowCamera").transform.position.x);
	}

	[Fact]
	public void LevelDetailsNameEachAreaAndCountItsZombies()
	{
		QWindowLevelDetails window = Only<QWindowLevelDetails>();
		// Set fills the window's texts for the given level index without opening the window.
		window.Set(13);
		Assert.Equal("forgot to clear", Text("Level Area"));
		window.Set(7);
		Assert.Equal("The Church", Text("Level Area"));
		window.Set(16);
		Assert.Equal("Castle town", Text("Level Area"));
		window.Set(22);
		Assert.Equal("Space Invasion", Text("Level Area"));
		window.Open();
		Assert.Equal("space", window.previewBG.sprite.name);
		Assert.Equal(new[] { "30", "30", "30", "30", "30", "30", "30", "30" }, window.zombieTexts.Select(t => t.text));
		window.Set(19);
		Assert.Equal("Wat", Text("Level Area"));
	}

	[Fact]
	public void AWindowRefusesASecondOpenOrCloseDuringATransition()
	{
		QWindowLevelDetails window = Only<QWindowLevelDetails>();
		window.Set(0);
		window.Open();
		// Open moves the window into state 2. A Close during that move is refused, so the window
		// ends open.
		Assert.Equal(2, window.state);
		window.Close(false);
		Do("wait 1");
		Assert.Equal(1, window.state);
		window.Close(false);
		// Likewise the Open during the close is refused, so the window ends closed. A Close while
		// already closed changes nothing.
		window.Open();
		Do("wait 1");
		Assert.Equal(0, window.state);
		window.Close(false);
		Assert.Equal(0, window.state);

		Do("tap Info");
		QWindowBasicInfoURL info = Only<QWindowBasicInfoURL>();
		int closed = 0;
		info.OnWindowClosed += () => closed++;
		info.Close(true);
		Do("wait 1");
		Assert.Equal(1, info.state);
		info.Close(true);
		info.Close(true);
		Do("wait 1");
		// Repeated Close calls during one close raise OnWindowClosed only once, and the window is
		// then gone.
		Assert.Equal(1, closed);
		Assert.Null(Only<QWindowBasicInfoURL>());
	}
}
