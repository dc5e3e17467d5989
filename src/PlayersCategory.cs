/// <summary>
/// Car class; the tests expect front turbo and slip-steam effects only for SUPER_CAR.
/// </summary>
public enum PlayersCategory
{
	SPORT_CAR,
	SUPER_CAR
}
