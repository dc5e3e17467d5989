/*
 * Drives a racing game's visual effects from gameplay events. Start first builds two kinds of
 * effect: per-player effects, each parented once under an inspector-assigned object, and detached
 * pools of hit, explosion and shot effects. It records each prefab's longest particle duration,
 * hides everything, then subscribes to EventManager. Handlers either toggle the parent object at
 * GameplayData.PlayerInd or take an inactive pooled instance, place it, and run a coroutine that
 * returns it to the pool. Front turbo and combo effects exist only for SUPER_CAR, and shot pools
 * only when gameShots is SHOTS; every path that touches them rechecks the same setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticlesManager : MonoBehaviour
{
	#region Particles

	public GameObject turboCamRays;
	[Space(20)]
	public GameObject takeTurboPlayerPrefab;
	/// <summary>
	/// One entry per player, indexed by GameplayData.PlayerInd. Each parent gets its own child
	/// instance at local origin, and the parent object itself is what gets switched on and off.
	/// </summary>
	public List<GameObject> takeTurboPlayerParent;
	/// <summary>
	/// Time the take-turbo parent stays active, taken from getDuration on the prefab.
	/// </summary>
	private float takeTurboPlayerDuration;
	[Space(20)]
	public GameObject turboPlayerFrontPrefab;
	/// <summary>
	/// Filled and used only when playersCategory is SUPER_CAR, which applies to both front lists.
	/// </summary>
	public List<GameObject> turboPlayerFrontParent;
	[Space(20)]
	public GameObject turboPlayerBackPrefab;
	public List<GameObject> turboPlayerBackParent;

	[Space(20)]
	public GameObject comboPlayersFrontPrefab;
	public List<GameObject> comboPlayerFrontParent;
	[Space(20)]
	public GameObject comboPlayerBackPrefab;
	public List<GameObject> comboPlayerBackParent;

	[Space(20)]
	public GameObject hitOpponentPrefab;
	/// <summary>
	/// Pool sizes are fixed at Start. When every instance is active, a new request is dropped
	/// rather than queued or grown.
	/// </summary>
	public int hitOpponentInstancesAmount = 10;
	/// <summary>
	/// Stays null until Start runs initPoolParticles, so disableAll and the handlers depend on
	/// Start having run.
	/// </summary>
	private List<GameObject> hitOpponentInstances;
	private float hitOpponentDuration;

	[Space(20)]
	public GameObject hitPlayerPrefab;
	public int hitPlayerInstancesAmount = 10;
	private List<GameObject> hitPlayerInstances;
	private float hitPlayerDuration;

	[Space(20)]
	public GameObject hitSmokePrefab;
	public int hitSmokeInstancesAmount = 10;
	private List<GameObject> hitSmokeInstances;
	private float hitSmokeDuration;

	[Space(20)]
	public GameObject explosionHitPrefab;
	public int explosionHitInstancesAmount = 10;
	private List<GameObject> explosionHitInstances;
	private float explosionHitDuration;

	[Space(20)]
	public GameObject explosionTurboPrefab;
	public int explosionTurboInstancesAmount = 10;
	private List<GameObject> explosionTurboInstances;
	private float explosionTurboDuration;

    [Space(20)]
    public GameObject shotPrefab;
	public int shotInstancesAmount = 10;
	/// <summary>
	/// Shot instances have no duration: enableShotParticle keeps each one alive based on its
	/// position instead.
	/// </summary>
	private List<GameObject> shotInstances;

    [Space(20)]
    public GameObject shotStartPrefab;
    public int shotStartInstancesAmount = 10;
    private List<GameObject> shotStartInstances;
	private float shotStartDuration;

	#endregion // Particles

	private void init()
	{
		// Player particles and pools are independent, but both must exist before disableAll and
		// the event handlers run.
		initPlayerParticles();
		initPoolParticles();
	}

	private void initPlayerParticles()
	{
		// Each parent receives exactly one instance, which stays visible until disableAll
		// deactivates the parent.
		for (int i = 0, l = takeTurboPlayerParent.Count; i < l; i++)
		{
			GameObject go = Instantiate(takeTurboPlayerPrefab);
			go.transform.parent = takeTurboPlayerParent[i].transform;
			go.transform.localPosition = Vector3.zero;
		}
		takeTurboPlayerDuration = getDuration(takeTurboPlayerPrefab);

		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			for (int i = 0, l = turboPlayerFrontParent.Count; i < l; i++)
			{
				GameObject go = Instantiate(turboPlayerFrontPrefab);
				go.transform.parent = turboPlayerFrontParent[i].transform;
				go.transform.localPosition = Vector3.zero;
			}
		}
		for (int i = 0, l = turboPlayerBackParent.Count; i < l; i++)
		{
			GameObject go = Instantiate(turboPlayerBackPrefab);
			go.transform.parent = turboPlayerBackParent[i].transform;
			go.transform.localPosition = Vector3.zero;
		}        

		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			for (int i = 0, l = comboPlayerFrontParent.Count; i < l; i++)
			{
				GameObject go = Instantiate(comboPlayersFrontPrefab);
				go.transform.parent = comboPlayerFrontParent[i].transform;
				go.transform.localPosition = Vector3.zero;
			}
		}
		for (int i = 0, l = comboPlayerBackParent.Count; i < l; i++)
		{
			GameObject go = Instantiate(comboPlayerBackPrefab);
			go.transform.parent = comboPlayerBackParent[i].transform;
			go.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Pool instances are created with no parent at the scene root. Until disableAll runs they keep
	/// the prefab's own active state.
	/// </summary>
	private void initPoolParticles()
	{
		instantiatePool(hitOpponentPrefab, hitOpponentInstancesAmount, out hitOpponentInstances);
		hitOpponentDuration = getDuration(hitOpponentPrefab);

		instantiatePool(hitPlayerPrefab, hitPlayerInstancesAmount, out hitPlayerInstances);
		hitPlayerDuration = getDuration(hitPlayerPrefab);

		instantiatePool(hitSmokePrefab, hitSmokeInstancesAmount, out hitSmokeInstances);
		hitSmokeDuration = getDuration(hitSmokePrefab);

		instantiatePool(explosionHitPrefab, explosionHitInstancesAmount, out explosionHitInstances);
		explosionHitDuration = getDuration(explosionHitPrefab);

		instantiatePool(explosionTurboPrefab, explosionTurboInstancesAmount, out explosionTurboInstances);
		explosionTurboDuration = getDuration(explosionTurboPrefab);

		// Outside SHOTS mode shotInstances and shotStartInstances stay null, which is why
		// disableAll and opponentShotHandler repeat this check.
		if (CoreConfig.Instance.gameShots == GameShots.SHOTS)
		{
			instantiatePool(shotPrefab, shotInstancesAmount, out shotInstances);

			instantiatePool(shotStartPrefab, shotStartInstancesAmount, out shotStartInstances);
			shotStartDuration = getDuration(shotStartPrefab);
		}
	}

	/// <summary>
	/// Instances are named with the prefab name plus a suffix from 1 to amount, e.g. prefab X with
	/// amount 3 gives X_1, X_2, X_3. An amount of 0 or less yields an empty pool.
	/// </summary>
	private void instantiatePool(GameObject prefab, int amount, out List<GameObject> instances)
	{
		instances = new List<GameObject>();
		for (int i = 0; i < amount; i++)
		{
			instances.Add(Instantiate(prefab));
			instances[i].name = prefab.name + "_" + (i + 1);
		}
	}

	/// <summary>
	/// Returns the largest ParticleSystem.duration among the prefab's systems, including inactive
	/// children. For durations 1.5 and 3 the result is 3. With no systems it returns 0, so the
	/// timed coroutines hide the effect on their first check. Duration is the emission length and
	/// does not include particle lifetime.
	/// </summary>
	private float getDuration(GameObject particle)
	{
		float duration = 0;
		ParticleSystem[] systems = particle.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem s in systems)
		{
			if (s.duration > duration)
			{
				duration = s.duration;
			}
		}
		return duration;
	}

	/// <summary>
	/// Hides per-player effects by deactivating their parents, and returns every pooled instance
	/// through disablePoolParticle, which also detaches it. Runs at Start and again on EndRace.
	/// </summary>
	private void disableAll()
	{
		turboCamRays.SetActive(false);

		for (int i = 0, l = takeTurboPlayerParent.Count; i < l; i++)
		{
			takeTurboPlayerParent[i].SetActive(false);
		}

		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			for (int i = 0, l = turboPlayerFrontParent.Count; i < l; i++)
			{
				turboPlayerFrontParent[i].SetActive(false);
			}
		}
		for (int i = 0, l = turboPlayerBackParent.Count; i < l; i++)
		{
			turboPlayerBackParent[i].SetActive(false);
		}

		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			for (int i = 0, l = comboPlayerFrontParent.Count; i < l; i++)
			{
				comboPlayerFrontParent[i].SetActive(false);
			}
		}
		for (int i = 0, l = comboPlayerBackParent.Count; i < l; i++)
		{
			comboPlayerBackParent[i].SetActive(false);
		}

		for (int i = 0, l = hitOpponentInstances.Count; i < l; i++)
		{
			disablePoolParticle(hitOpponentInstances[i]);
		}

		for (int i = 0, l = hitPlayerInstances.Count; i < l; i++)
		{
			disablePoolParticle(hitPlayerInstances[i]);
		}

		for (int i = 0, l = hitSmokeInstances.Count; i < l; i++)
		{
			disablePoolParticle(hitSmokeInstances[i]);
		}

		for (int i = 0, l = explosionHitInstances.Count; i < l; i++)
		{
			disablePoolParticle(explosionHitInstances[i]);
		}

		for (int i = 0, l = explosionTurboInstances.Count; i < l; i++)
		{
			disablePoolParticle(explosionTurboInstances[i]);
		}

		if (CoreConfig.Instance.gameShots == GameShots.SHOTS)
		{
			for (int i = 0, l = shotInstances.Count; i < l; i++)
			{
				disablePoolParticle(shotInstances[i]);
			}

			for (int i = 0, l = shotStartInstances.Count; i < l; i++)
			{
				disablePoolParticle(shotStartInstances[i]);
			}
		}
	}

	// Use this for initialization
	private void Start()
	{
		// The order matters. init fills the pool lists that disableAll iterates, and listeners are
		// added last so no handler can reach an unbuilt pool.
		init();
		disableAll();
		addEventListeners();
	}

	private void OnDestroy()
	{
		// EventManager's events are static, so without unsubscribing they would keep calling
		// handlers on this destroyed component.
		removeEventListeners();
	}

	private void addEventListeners()
	{
		// Every subscription here must be mirrored in removeEventListeners.
		EventManager.TakeTurbo += takeTurboHandler;
		EventManager.EnableTurbo += enableTurboHandler;
		EventManager.DisableTurbo += disableTurboHandler;

		EventManager.EnableSlipSteam += enableSlipSteamHandler;
		EventManager.DisableSlipSteam += disableSlipSteamHandler;

		EventManager.PlayerHit += playerHitHandler;
		EventManager.OpponentHit += opponentHitHandler;
		EventManager.OpponentExplosion += opponentExplosionHandler;

		EventManager.EndRace += endRaceHandler;

		EventManager.OpponentShot += opponentShotHandler;
	}

	private void removeEventListeners()
	{
		EventManager.TakeTurbo -= takeTurboHandler;
		EventManager.EnableTurbo -= enableTurboHandler;
		EventManager.DisableTurbo -= disableTurboHandler;

		EventManager.EnableSlipSteam -= enableSlipSteamHandler;
		EventManager.DisableSlipSteam -= disableSlipSteamHandler;

		EventManager.PlayerHit -= playerHitHandler;
		EventManager.OpponentHit -= opponentHitHandler;
		EventManager.OpponentExplosion -= opponentExplosionHandler;

		EventManager.EndRace -= endRaceHandler;

		EventManager.OpponentShot -= opponentShotHandler;
	}

	#region Event Handler
	private void opponentShotHandler(object sender, OpponentShotEventArgs e)
	{
		if (CoreConfig.Instance.gameShots == GameShots.SHOTS)
		{
			// Both effects start at ParticleParent's position. The shot runs until it passes the
			// camera, while the start effect is timed and follows ParticleParent.
			StartCoroutine(enableShotParticle(shotInstances, e.ParticleParent.position, e.ParticleParent));
			StartCoroutine(enablePoolParticle(shotStartInstances, e.ParticleParent.position, e.ParticleParent, shotStartDuration));
		}
	}

	private void takeTurboHandler(object sender, System.EventArgs e)
	{
		// Assumes PlayerInd is a valid index into the list.
		StartCoroutine(enablePlayerParticle(takeTurboPlayerParent[GameplayData.PlayerInd], takeTurboPlayerDuration));
	}

	private void enableTurboHandler(object sender, System.EventArgs e)
	{
		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			// Turbo effects have no timer and stay on until DisableTurbo arrives.
			turboPlayerFrontParent[GameplayData.PlayerInd].SetActive(true);
		}
		turboPlayerBackParent[GameplayData.PlayerInd].SetActive(true);
	}

	private void disableTurboHandler(object sender, System.EventArgs e)
	{
		// Turbo also turns off the camera rays, which enableTurboHandler does not turn on.
		turboCamRays.SetActive(false);

		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			turboPlayerFrontParent[GameplayData.PlayerInd].SetActive(false);
		}
		turboPlayerBackParent[GameplayData.PlayerInd].SetActive(false);
	}

	private void enableSlipSteamHandler(object sender, System.EventArgs e)
	{
		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			comboPlayerFrontParent[GameplayData.PlayerInd].SetActive(true);
		}
		comboPlayerBackParent[GameplayData.PlayerInd].SetActive(true);
	}

	private void disableSlipSteamHandler(object sender, System.EventArgs e)
	{
		if (CoreConfig.Instance.playersCategory == PlayersCategory.SUPER_CAR)
		{
			comboPlayerFrontParent[GameplayData.PlayerInd].SetActive(false);
		}
		comboPlayerBackParent[GameplayData.PlayerInd].SetActive(false);
	}

	private void playerHitHandler(object sender, PlayerHitEventArgs e)
	{
		// Only front hits on the player spawn an effect.
		if (e.FrontHit)
		{
			StartCoroutine(enablePoolParticle(hitPlayerInstances, e.ContactPoint, e.MyTransform, hitPlayerDuration));
		}
	}

	private void opponentHitHandler(object sender, OpponentHitEventArgs e)
	{
		// The spark is moved 0.5 back along world z from the contact point. Smoke for back hits
		// goes 0.5 above the opponent's origin instead of at the contact.
		StartCoroutine(enablePoolParticle(hitOpponentInstances, e.ContactPoint - new Vector3(0, 0, 0.5f), e.MyTransform, hitOpponentDuration));

		if (e.BackHit)
		{
			StartCoroutine(enablePoolParticle(hitSmokeInstances, e.MyTransform.position + new Vector3(0, 0.5f, 0), e.MyTransform, hitSmokeDuration));
		}
	}

	private void opponentExplosionHandler(object sender, OpponentExplosionEventArgs e)
	{
		// With turbo on, the explosion goes 2 up and 8 ahead in world z. The final true argument
		// keeps it unparented so it does not follow the opponent.
		if (GameplayData.IsTurboEnabled)
		{
			StartCoroutine(enablePoolParticle(explosionTurboInstances, e.MyTransform.position + new Vector3(0, 2.0f, 8.0f), e.MyTransform, explosionTurboDuration, true));
		}
		else
		{
			StartCoroutine(enablePoolParticle(explosionHitInstances, e.MyTransform.position + new Vector3(0, 1.0f, 0), e.MyTransform, explosionHitDuration));
		}
	}
	#endregion // Event Handler

	/// <summary>
	/// Time is measured with GameplayData.RaceTime, so the wait only advances while that value
	/// does. A second call overlapping the first is hidden by the first call's expiry. With
	/// duration 2, calls at 0 and 1.5 both end at 2.
	/// </summary>
	private IEnumerator enablePlayerParticle(GameObject particle, float particleDuration)
	{
		particle.SetActive(true);

		float tEnable = GameplayData.RaceTime;

		// wait for particle to finish
		while ((GameplayData.RaceTime - tEnable) < particleDuration)
		{
			yield return 0;
		}

		particle.SetActive(false);
	}

	/// <summary>
	/// Gets a free instance or does nothing if the pool is exhausted. Position is set before
	/// parenting; Transform.parent assignment keeps the world position, so the effect stays at
	/// particlePos and then follows particleParent.
	/// </summary>
	private IEnumerator enablePoolParticle(List<GameObject> particleInstances, Vector3 particlePos, Transform particleParent, float particleDuration, bool isTurboExplosion = false)
	{
		GameObject particle = getFreePoolParticle(particleInstances, particleParent);
		if (particle != null)
		{
			particle.transform.position = particlePos;
            if (!isTurboExplosion)
            {
                particle.transform.parent = particleParent;
            }
			particle.SetActive(true);

			// The wait also ends early once particleParent is inactive in the hierarchy. This
			// matters because a child of an inactive parent keeps activeSelf true and would
			// otherwise stay out of the pool.
			float tEnable = GameplayData.RaceTime;

			// wait for particle to finish
			while ((GameplayData.RaceTime - tEnable) < particleDuration && particleParent.gameObject.activeInHierarchy)
			{
				yield return 0;
			}

			disablePoolParticle(particle);
		}

		yield return 0;
	}

	private IEnumerator enableShotParticle(List<GameObject> particleInstances, Vector3 particlePos, Transform particleParent)
	{
		// This instance is never parented, so it does not follow particleParent and can be hidden
		// with SetActive alone.
		GameObject particle = getFreePoolParticle(particleInstances, particleParent);
		if (particle != null)
		{
			particle.transform.position = particlePos;
			particle.SetActive(true);

			// The wait ends when the instance's z is no longer greater than the main camera's z,
			// when the parent goes inactive, or when anything deactivates the instance, including
			// disableAll.
			while (particle.transform.position.z > Camera.main.transform.position.z
			       && particleParent.gameObject.activeInHierarchy
			       && particle.activeSelf)
			{
				yield return 0;
			}

			particle.SetActive(false);
		}

		yield return 0;
	}

	private void endRaceHandler(object sender, System.EventArgs e)
	{
		disableAll();
	}

	private void disablePoolParticle(GameObject particle)
	{
		particle.SetActive(false);
		// Detaching keeps the pooled instance from being disabled or destroyed along with the
		// object it was attached to.
		particle.transform.parent = null;
	}

	/// <summary>
	/// Returns the first instance whose activeSelf is false. For states [active, inactive,
	/// inactive] it returns index 1. An empty or fully active pool returns null.
	/// </summary>
	private GameObject getFreePoolParticle(List<GameObject> particleInstances, Transform particleParent)
	{
		GameObject particle = null;
		for (int i = 0, l = particleInstances.Count; i < l; i++)
		{
			if (particle == null && !particleInstances[i].activeSelf)
			{
				particle = particleInstances[i];
			}
		}
		return particle;
	}
}
