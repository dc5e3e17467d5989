/*
 * Tests the particle manager by driving a whole race scene. Each test builds the scene and takes a
 * zero-second step so Start runs, then raises events. It compares the active effects with exact
 * strings of name, world position and parent. Expected positions follow from the fixed scene
 * layout: the player car is at (0, 0, 5) with its effect parents at zero offset, and the opponent
 * is at (2, 0, 20).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene, the game's events and its settings are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ParticlesManagerTests : IDisposable
{
	/// <summary>
	/// Index 1 in these names is the player's car model, taken from GameplayData.PlayerInd.
	/// </summary>
	private const string turboBack = "turboBack(Clone) on at (0, 0, 5) under TurboBack1";
	private const string comboBack = "comboBack(Clone) on at (0, 0, 5) under ComboBack1";

	/// <summary>
	/// Destroys every object after each test, so the next test's scene starts with new pools and no
	/// leftover effects.
	/// </summary>
	public void Dispose()
	{
		Engine.Clear();
	}

	private static RaceScene start(PlayersCategory category = PlayersCategory.SUPER_CAR, GameShots shots = GameShots.SHOTS)
	{
		RaceScene scene = new RaceScene(category, shots);
		// A zero-second step runs Start without moving the race clock.
		scene.Step(0);
		return scene;
	}

	private static PlayerHitEventArgs hit(RaceScene scene, bool front)
	{
		return new PlayerHitEventArgs { FrontHit = front, ContactPoint = new Vector3(1, 0, 6), MyTransform = scene.playerCar.transform };
	}

	private static Transform parentOf(string name)
	{
		// Single fails the test if the name is missing or used twice.
		return Engine.Objects.Single(o => o.name == name).transform.parent;
	}

	[Fact]
	public void StartMakesEveryEffectAndSwitchesItOff()
	{
		RaceScene scene = start();
		string[] names = Engine.Objects.Select(o => o.name).ToArray();
		foreach (string effect in new[] { "takeTurbo", "turboFront", "turboBack", "comboFront", "comboBack" })
		{
			// Two clones of each, one for each car model's parent.
			Assert.Equal(2, names.Count(n => n == effect + "(Clone)"));
		}
		foreach (string pool in new[] { "hitOpponent", "hitPlayer", "hitSmoke", "explosionHit", "explosionTurbo", "shot", "shotStart" })
		{
			// Each pool holds ten objects named _1 to _10, in that order.
			Assert.Equal(Enumerable.Range(1, 10).Select(i => pool + "_" + i), names.Where(n => n.StartsWith(pool + "_")));
		}
		Assert.Empty(scene.EffectsOn());
	}

	[Fact]
	public void TakeTurboIsOnForItsLongestDurationOnTheRaceClock()
	{
		RaceScene scene = start();
		EventManager.RaiseTakeTurbo();
		// takeTurbo's root lasts 0.5 s but its inactive trail lasts 1 s, and the effect stays on
		// until the clock reaches 1 s.
		Assert.Equal(new[] { "takeTurbo(Clone) on at (0, 0, 5) under TakeTurbo1" }, scene.EffectsOn());
		scene.Step(0.5f);
		Assert.Single(scene.EffectsOn());
		scene.Step(0.5f);
		Assert.Empty(scene.EffectsOn());
	}

	[Fact]
	public void TurboIsOnFrontAndBackUntilDisabledWithTheCameraRays()
	{
		RaceScene scene = start();
		EventManager.RaiseEnableTurbo();
		Assert.Equal(new[] { "turboFront(Clone) on at (0, 0, 5) under TurboFront1", turboBack }, scene.EffectsOn());
		// Rays are switched on by hand, so the empty result shows that DisableTurbo turns them off
		// too.
		scene.turboCamRays.SetActive(true);
		EventManager.RaiseDisableTurbo();
		Assert.Empty(scene.EffectsOn());
	}

	[Fact]
	public void SlipSteamIsOnFrontAndBackUntilDisabled()
	{
		RaceScene scene = start();
		EventManager.RaiseEnableSlipSteam();
		Assert.Equal(new[] { "comboFront(Clone) on at (0, 0, 5) under ComboFront1", comboBack }, scene.EffectsOn());
		EventManager.RaiseDisableSlipSteam();
		Assert.Empty(scene.EffectsOn());
	}

	[Fact]
	public void FrontPlayerHitIsOnTheCarUntilItsDurationOrTheCarIsOff()
	{
		RaceScene scene = start();
		// A back hit shows no player effect.
		EventManager.RaisePlayerHit(hit(scene, false));
		Assert.Empty(scene.EffectsOn());

		EventManager.RaisePlayerHit(hit(scene, true));
		Assert.Equal(new[] { "hitPlayer_1 on at (1, 0, 6) under PlayerCar" }, scene.EffectsOn());
		// hitPlayer lasts 2 s: it is still on at 1.5 s and off at 2 s, then back at the root.
		scene.Step(1.5f);
		Assert.Single(scene.EffectsOn());
		scene.Step(0.5f);
		Assert.Empty(scene.EffectsOn());
		Assert.Null(parentOf("hitPlayer_1"));

		EventManager.RaisePlayerHit(hit(scene, true));
		// One frame with the car off must switch its hit effect off for good.
		scene.playerCar.SetActive(false);
		scene.Step(0);
		scene.playerCar.SetActive(true);
		Assert.Empty(scene.EffectsOn());
	}

	[Fact]
	public void OpponentHitIsBehindTheContactWithSmokeOnlyOnABackHit()
	{
		RaceScene scene = start();
		OpponentHitEventArgs e = new OpponentHitEventArgs { ContactPoint = new Vector3(1, 0, 20), MyTransform = scene.opponentCar.transform, BackHit = true };
		// hitOpponent sits 0.5 behind the contact point, so z 20 becomes 19.5. Smoke sits 0.5
		// above the car. The second raise reuses hitOpponent_1, while the 2 s smoke is still on
		// from the first.
		string opponentHit = "hitOpponent_1 on at (1, 0, 19.5) under OpponentCar", smoke = "hitSmoke_1 on at (2, 0.5, 20) under OpponentCar";
		EventManager.RaiseOpponentHit(e);
		Assert.Equal(new[] { opponentHit, smoke }, scene.EffectsOn());
		scene.Step(1);
		Assert.Equal(new[] { smoke }, scene.EffectsOn());
		e.BackHit = false;
		EventManager.RaiseOpponentHit(e);
		Assert.Equal(new[] { opponentHit, smoke }, scene.EffectsOn());
	}

	[Fact]
	public void OpponentExplosionIsAheadAndLeftBehindOnlyWithTurbo()
	{
		RaceScene scene = start();
		GameplayData.IsTurboEnabled = true;
		EventManager.RaiseOpponentExplosion(new OpponentExplosionEventArgs { MyTransform = scene.opponentCar.transform });
		// With turbo, the explosion appears 2 up and 8 ahead of the car, at (2, 0, 20) + (0, 2,
		// 8), and left at the root. Without turbo it appears 1 up and under the car.
		string turbo = "explosionTurbo_1 on at (2, 2, 28) at the root";
		Assert.Equal(new[] { turbo }, scene.EffectsOn());
		GameplayData.IsTurboEnabled = false;
		EventManager.RaiseOpponentExplosion(new OpponentExplosionEventArgs { MyTransform = scene.opponentCar.transform });
		Assert.Equal(new[] { "explosionHit_1 on at (2, 1, 20) under OpponentCar", turbo }, scene.EffectsOn());
	}

	[Fact]
	public void OpponentShotIsOnUntilItPassesTheCamera()
	{
		RaceScene scene = start();
		EventManager.RaiseOpponentShot(new OpponentShotEventArgs { ParticleParent = scene.opponentCar.transform });
		// After 0.5 s the shot is at z 10 and the 0.5 s shotStart is off. After 1 s the shot has
		// reached z 0 and nothing is on.
		Assert.Equal(new[] { "shot_1 on at (2, 0, 20) at the root", "shotStart_1 on at (2, 0, 20) under OpponentCar" }, scene.EffectsOn());
		scene.Step(0.5f);
		Assert.Equal(new[] { "shot_1 on at (2, 0, 10) at the root" }, scene.EffectsOn());
		scene.Step(0.5f);
		Assert.Empty(scene.EffectsOn());
	}

	[Fact]
	public void EndRaceSwitchesEverythingOffAndBackToTheRoot()
	{
		RaceScene scene = start();
		EventManager.RaiseEnableTurbo();
		EventManager.RaiseEnableSlipSteam();
		EventManager.RaisePlayerHit(hit(scene, true));
		EventManager.RaiseEndRace();
		Assert.Empty(scene.EffectsOn());
		Assert.Null(parentOf("hitPlayer_1"));
	}

	[Fact]
	public void WaterExplosionMoveMovesByItsSpeedsEachFrame()
	{
		// Needs no race scene, because Engine.Step runs Update on any active behaviour. Two
		// half-second steps move it by one second of each speed.
		WaterExplosionMove move = new GameObject("water").AddComponent<WaterExplosionMove>();
		move.speedX = 2;
		move.speedY = -4;
		move.speedZ = 6;
		Engine.Step(0.5f);
		Engine.Step(0.5f);
		Assert.Equal("(2, -4, 6)", move.transform.position.ToString());
	}

	[Fact]
	public void DestroyedManagerAnswersNoEvent()
	{
		RaceScene scene = start();
		// After the manager is destroyed, no event may change the effects.
		UnityEngine.Object.Destroy(scene.manager.gameObject);
		// Turbo on and slip steam off, then the other way round, so each event would change something.
		foreach (bool turbo in new[] { true, false })
		{
			// Sets the player's back parents by hand, because the manager no longer answers.
			scene.manager.turboPlayerBackParent[1].SetActive(turbo);
			scene.manager.comboPlayerBackParent[1].SetActive(!turbo);
			scene.turboCamRays.SetActive(true);
			List<string> before = scene.EffectsOn();
			EventManager.RaiseTakeTurbo();
			EventManager.RaiseEnableTurbo();
			EventManager.RaiseDisableTurbo();
			EventManager.RaiseEnableSlipSteam();
			EventManager.RaiseDisableSlipSteam();
			EventManager.RaisePlayerHit(hit(scene, true));
			EventManager.RaiseOpponentHit(new OpponentHitEventArgs { MyTransform = scene.opponentCar.transform });
			EventManager.RaiseOpponentExplosion(new OpponentExplosionEventArgs { MyTransform = scene.opponentCar.transform });
			EventManager.RaiseOpponentShot(new OpponentShotEventArgs { ParticleParent = scene.opponentCar.transform });
			EventManager.RaiseEndRace();
			// A frame runs, so any work left for Update or coroutines shows before the comparison.
			scene.Step(0);
			Assert.Equal(before, scene.EffectsOn());
		}
	}

	[Fact]
	public void FullPoolShowsNothingMore()
	{
		RaceScene scene = start();
		// Eleven hits against a pool of ten: the last shows nothing and throws nothing.
		for (int i = 0; i < 11; i++)
		{
			EventManager.RaisePlayerHit(hit(scene, true));
		}
		Assert.Equal(10, scene.EffectsOn().Count);
	}

	[Fact]
	public void FrontEffectsOnlyForSuperCarAndShotsOnlyInShotMode()
	{
		// Front lists are emptied before Start, so any index into them would throw.
		RaceScene scene = new RaceScene(PlayersCategory.SPORT_CAR, GameShots.NO_SHOTS);
		// This car has no front parents: nothing may reach for them.
		scene.manager.turboPlayerFrontParent.Clear();
		scene.manager.comboPlayerFrontParent.Clear();
		scene.Step(0);
		EventManager.RaiseEnableTurbo();
		EventManager.RaiseEnableSlipSteam();
		EventManager.RaiseOpponentShot(new OpponentShotEventArgs { ParticleParent = scene.opponentCar.transform });
		Assert.Equal(new[] { turboBack, comboBack }, scene.EffectsOn());
		EventManager.RaiseDisableTurbo();
		EventManager.RaiseDisableSlipSteam();
		EventManager.RaiseEndRace();
		// In NO_SHOTS mode, no shot pools are made at all.
		Assert.DoesNotContain(Engine.Objects, o => o.name.StartsWith("shot_") || o.name.StartsWith("shotStart_"));
	}
}
