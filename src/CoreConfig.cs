/// <summary>
/// The game's settings for a race: the car category and whether opponents shoot.
/// </summary>
public class CoreConfig
{
	public static CoreConfig Instance = new CoreConfig();

	public PlayersCategory playersCategory;
	public GameShots gameShots;
}
