/*
 * Holds one static event for each game occurrence and a Raise method that invokes it with a null
 * sender. Events without data pass EventArgs.Empty; the others pass the caller's args object as
 * given. The null-conditional invoke makes a raise with no subscribers do nothing. Because the
 * events are static, a handler stays attached until it is removed, even after its object leaves
 * the scene.
 */
using System;

/// <summary>
/// The game's events. The rest of the game raises each one through its Raise method.
/// </summary>
public static class EventManager
{
	public static event EventHandler TakeTurbo;
	public static event EventHandler EnableTurbo;
	public static event EventHandler DisableTurbo;
	public static event EventHandler EnableSlipSteam;
	public static event EventHandler DisableSlipSteam;
	public static event EventHandler<PlayerHitEventArgs> PlayerHit;
	public static event EventHandler<OpponentHitEventArgs> OpponentHit;
	public static event EventHandler<OpponentExplosionEventArgs> OpponentExplosion;
	public static event EventHandler EndRace;
	public static event EventHandler<OpponentShotEventArgs> OpponentShot;

	public static void RaiseTakeTurbo() => TakeTurbo?.Invoke(null, EventArgs.Empty);

	public static void RaiseEnableTurbo() => EnableTurbo?.Invoke(null, EventArgs.Empty);

	public static void RaiseDisableTurbo() => DisableTurbo?.Invoke(null, EventArgs.Empty);

	public static void RaiseEnableSlipSteam() => EnableSlipSteam?.Invoke(null, EventArgs.Empty);

	public static void RaiseDisableSlipSteam() => DisableSlipSteam?.Invoke(null, EventArgs.Empty);

	/// <summary>
	/// The args object is passed, not copied, so a caller may change and raise it again, as the
	/// opponent-hit test does.
	/// </summary>
	public static void RaisePlayerHit(PlayerHitEventArgs e) => PlayerHit?.Invoke(null, e);

	public static void RaiseOpponentHit(OpponentHitEventArgs e) => OpponentHit?.Invoke(null, e);

	public static void RaiseOpponentExplosion(OpponentExplosionEventArgs e) => OpponentExplosion?.Invoke(null, e);

	public static void RaiseEndRace() => EndRace?.Invoke(null, EventArgs.Empty);

	public static void RaiseOpponentShot(OpponentShotEventArgs e) => OpponentShot?.Invoke(null, e);
}
