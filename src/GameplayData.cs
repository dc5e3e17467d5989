/// <summary>
/// The state of the race in play, set by the rest of the game.
/// </summary>
public static class GameplayData
{
	// Index of the player's car into the lists of player parents.
	public static int PlayerInd;
	public static bool IsTurboEnabled;
	// Seconds of race run so far.
	public static float RaceTime;
}
