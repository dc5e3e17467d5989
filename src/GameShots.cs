/// <summary>
/// Opponent shooting mode; the tests expect shot effects only under SHOTS.
/// </summary>
public enum GameShots
{
	NO_SHOTS,
	SHOTS
}
