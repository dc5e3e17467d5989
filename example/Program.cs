/*
 * Drives one race by hand: it builds the scene, and a zero-second first step runs each active
 * behaviour's Start. It then raises each game event in turn, stepping the race clock between some
 * of them. After each one, show prints every active particle effect with its world position and
 * parent.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's part for one race: builds the scene, steps frames and raises each of the
/// game's events once, printing after each which effects are on and where.
/// </summary>
public static class Program
{
	private static RaceScene scene;

	public static void Main()
	{
		scene = new RaceScene(PlayersCategory.SUPER_CAR, GameShots.SHOTS);
		scene.Step(0);
		// Lists the particle objects that have no parent before any event, which EffectsOn cannot
		// show because it lists only active ones.
		Console.WriteLine("Start: off at the root: " + string.Join(", ", Engine.Objects.Where(o => o.transform.parent == null && o.GetComponent<ParticleSystem>() != null).Select(o => o.name)));
		show("Start");

		EventManager.RaiseTakeTurbo();
		show("TakeTurbo");
		scene.Step(1);
		show("TakeTurbo after 1 s");

		// Turns the camera rays on first, so the next lines show whether the turbo events change
		// them.
		scene.turboCamRays.SetActive(true);
		EventManager.RaiseEnableTurbo();
		show("EnableTurbo");
		EventManager.RaiseDisableTurbo();
		show("DisableTurbo");

		EventManager.RaiseEnableSlipSteam();
		show("EnableSlipSteam");
		EventManager.RaiseDisableSlipSteam();
		show("DisableSlipSteam");

		EventManager.RaisePlayerHit(new PlayerHitEventArgs { FrontHit = true, ContactPoint = new Vector3(1, 0, 6), MyTransform = scene.playerCar.transform });
		show("PlayerHit front");
		scene.Step(2);
		show("PlayerHit front after 2 s");

		EventManager.RaiseOpponentHit(new OpponentHitEventArgs { ContactPoint = new Vector3(1, 0, 20), MyTransform = scene.opponentCar.transform, BackHit = true });
		show("OpponentHit back");
		scene.Step(2);

		// The explosion shown depends on IsTurboEnabled when the event is raised, so the flag is
		// set before each raise.
		GameplayData.IsTurboEnabled = true;
		EventManager.RaiseOpponentExplosion(new OpponentExplosionEventArgs { MyTransform = scene.opponentCar.transform });
		show("OpponentExplosion with turbo");
		GameplayData.IsTurboEnabled = false;
		EventManager.RaiseOpponentExplosion(new OpponentExplosionEventArgs { MyTransform = scene.opponentCar.transform });
		show("OpponentExplosion without turbo");
		scene.Step(1);

		EventManager.RaiseOpponentShot(new OpponentShotEventArgs { ParticleParent = scene.opponentCar.transform });
		show("OpponentShot");
		// The shot moves at -20 units a second on z, so half a second takes it from z 20 to z 10.
		scene.Step(0.5f);
		show("OpponentShot after 0.5 s");
		scene.Step(0.5f);
		show("OpponentShot after 1 s");

		EventManager.RaiseEnableTurbo();
		EventManager.RaiseOpponentShot(new OpponentShotEventArgs { ParticleParent = scene.opponentCar.transform });
		show("Before EndRace");
		EventManager.RaiseEndRace();
		show("EndRace");
	}

	private static void show(string label)
	{
		// DefaultIfEmpty turns an empty list into one "nothing on" line, so every label prints.
		foreach (string line in scene.EffectsOn().DefaultIfEmpty("nothing on"))
		{
			Console.WriteLine(label + ": " + line);
		}
	}
}
