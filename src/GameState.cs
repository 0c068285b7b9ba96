/// <summary>
/// Values of Game.gameState: 0 paused or not started, 1 playing, 2 lost, 3 won.
/// </summary>
public static class GameState {
	public const int Playing = 1;
}
