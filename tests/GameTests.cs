using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
	[Fact]
	public void EmptyingThePoolWinsWithRewardsStarsAndTheNextLevel()
	{
		StartLevel(0);
		int kills = TapEnemiesUntil(() => Game.gameState == 3, 90);
		Assert.Equal(3, Game.gameState);
		Assert.Equal(20, kills);
		Assert.Equal(3, Player.P.lives);
		// 20 kills, then 5 + 400 / 100 for the win and 2 for each of the 3 stars.
		Assert.Equal(35, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(490, PlayerPrefs.GetInt("Level-0-BestScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level-0-Completed"));
		Assert.Equal(3, PlayerPrefs.GetInt("Level-0-Stars"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastLevelUnlocked"));
		Assert.True(PlayerPrefs.GetFloat("Level-0-BestTime") > 20);
		Do("wait 1.2");
		Assert.Equal("550", Text("Win Score"));
		Assert.Equal("35 Coins", Text("Win Coins"));
		Assert.NotNull(Find("Win Star 1"));
		Assert.Null(Find("Win Star 3"));
		Do("wait 2");
		Assert.NotNull(Find("Win Star 3"));
		Do("tap Win Next", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(1, Game.G.level);
	}
}
