using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A race scene built in code, as the engine would load it: a main camera with the turbo rays, a
/// player car that holds the effect parents of two car models (the player drives model 1), an
/// opponent car, and a ParticlesManager with its prefabs and pools of 10.
/// </summary>
public class RaceScene
{
	public readonly GameObject camera, turboCamRays, playerCar, opponentCar;
	public readonly ParticlesManager manager;
	private readonly GameObject prefabs = new GameObject("Prefabs");

	public RaceScene(PlayersCategory category, GameShots shots)
	{
		CoreConfig.Instance.playersCategory = category;
		CoreConfig.Instance.gameShots = shots;
		GameplayData.PlayerInd = 1;
		GameplayData.IsTurboEnabled = false;
		GameplayData.RaceTime = 0;

		// Prefabs are assets, not in play: they lie under an object that is off, away from the origin.
		prefabs.SetActive(false);
		prefabs.transform.position = new Vector3(0, 100, 0);

		camera = new GameObject("MainCamera");
		camera.AddComponent<Camera>();
		turboCamRays = effect("TurboCamRays", 1, camera);
		playerCar = new GameObject("PlayerCar");
		playerCar.transform.position = new Vector3(0, 0, 5);
		opponentCar = new GameObject("OpponentCar");
		opponentCar.transform.position = new Vector3(2, 0, 20);

		manager = new GameObject("ParticlesManager").AddComponent<ParticlesManager>();
		manager.turboCamRays = turboCamRays;
		manager.takeTurboPlayerPrefab = effect("takeTurbo", 1);
		manager.takeTurboPlayerParent = parents("TakeTurbo");
		manager.turboPlayerFrontPrefab = effect("turboFront", 1);
		manager.turboPlayerFrontParent = parents("TurboFront");
		manager.turboPlayerBackPrefab = effect("turboBack", 1);
		manager.turboPlayerBackParent = parents("TurboBack");
		manager.comboPlayersFrontPrefab = effect("comboFront", 1);
		manager.comboPlayerFrontParent = parents("ComboFront");
		manager.comboPlayerBackPrefab = effect("comboBack", 1);
		manager.comboPlayerBackParent = parents("ComboBack");
		manager.hitOpponentPrefab = effect("hitOpponent", 1);
		manager.hitPlayerPrefab = effect("hitPlayer", 2);
		manager.hitSmokePrefab = effect("hitSmoke", 2);
		manager.explosionHitPrefab = effect("explosionHit", 1);
		manager.explosionTurboPrefab = effect("explosionTurbo", 1);
		manager.shotPrefab = effect("shot", 1);
		// The shot flies back past the camera at 20 units a second.
		manager.shotPrefab.AddComponent<WaterExplosionMove>().speedZ = -20;
		manager.shotStartPrefab = effect("shotStart", 0.5f);
	}

	/// <summary>
	/// Each effect that is on and where, for example "hitPlayer_1 on at (1, 0, 6) under PlayerCar".
	/// </summary>
	public List<string> EffectsOn()
	{
		return Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<ParticleSystem>() != null)
			.Select(o => o.name + " on at " + o.transform.position + (o.transform.parent == null ? " at the root" : " under " + o.transform.parent.gameObject.name))
			.ToList();
	}

	/// <summary>
	/// One frame in which the race clock runs on by the given seconds.
	/// </summary>
	public void Step(float seconds)
	{
		GameplayData.RaceTime += seconds;
		Engine.Step(seconds);
	}

	// An effect whose longest particle system, of the given duration, is on an inactive child.
	private GameObject effect(string name, float duration, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>().duration = duration / 2;
		GameObject longest = new GameObject(name + "Trail");
		longest.AddComponent<ParticleSystem>().duration = duration;
		longest.SetActive(false);
		longest.transform.parent = go.transform;
		go.transform.parent = (parent ?? prefabs).transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	private List<GameObject> parents(string name)
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < 2; i++)
		{
			GameObject go = new GameObject(name + i);
			go.transform.parent = playerCar.transform;
			go.transform.localPosition = Vector3.zero;
			list.Add(go);
		}
		return list;
	}
}
