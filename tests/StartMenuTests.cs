using UnityEngine;
using Xunit;

public class StartMenuTests : Play
{
	[Fact]
	public void FirstLaunchWritesTheDefaultsAndShowsTheFrontPage()
	{
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(3, PlayerPrefs.GetInt("Player_Lives"));
		Assert.Equal(1, PlayerPrefs.GetInt("Player_Bombs"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("VibrationsOn"));
		Assert.True(PlayerPrefs.HasKey("LastLevelUnlocked"));
		Assert.Equal("sound on", SpriteOf("Sound"));
		Assert.Equal("vibrations on", SpriteOf("Vibrations"));
	}
}
