/*
 * Manages the field with the chasing enemy and a particle effect placed by
 * DataManager.IsEnemyKilled. Setup waits for the active scene and for Player, places the
 * particles, then destroys the enemy if it was already killed or parks it at (46, 2.5) standing
 * still. Entering the ENEMY_EMARGENCE trigger starts the chase at most once per scene instance,
 * and OnEnemyKilled re-places the particles.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field9Controller : BaseFieldMonoBehaviour {

	private Coroutine coroutine = null;

	[SerializeField] private GameObject EnemyGO;
	[SerializeField] private ParticleSystem FallingGirlPS;

	private ParticleSystem.ShapeModule shapeModule;

	private bool IsEnemyEmargenced = false;

	// Use this for initialization
	void Start () {

		if (coroutine == null) { coroutine = StartCoroutine (InitStartCoroutine ()); }
	}


	public void OnEnemyKilled() {

		SetFallingGirlParticleSystem ();
	}


	public override void OnSceneLoadAnimationBefore() {

		ThirdPartyManager.OnHideAdMobBanner ();
	}


	public override void OnSceneLoadAnimationAfter() {
	}


	public override void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{

		switch (eventTriggerType) {

		case TriggerEventEnum.ENEMY_EMARGENCE :

			// IsEnemyEmargenced is per instance, so re-entering the trigger cannot restart a chase
			// already running; a killed enemy never chases.
			if (DataManager.IsEnemyKilled != true && IsEnemyEmargenced != true) {

				NativePlugin.OnMiddleVibrate ();

				IsEnemyEmargenced = true;

				EnemyGO.GetComponent<EnemyController> ().OnStartRunAfterThePlayer (8.5f);
			}

			// Set even when the chase was skipped, so the flag records that this trigger was
			// reached.
			if (DataManager.IsLastEnemyEmargenced != true) { DataManager.IsLastEnemyEmargenced = true; }
				
			break;
		}
	}


	public override void OnTriggerEventStay(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}


	public override void OnTriggerEventExit(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}


	private IEnumerator InitStartCoroutine() {

		while(true) {

			if (SceneManager.GetActiveScene () == gameObject.scene) { break; }

			yield return null;
		}

		while (Player == null) {
			yield return null;
		}


		shapeModule = FallingGirlPS.shape;
		SetFallingGirlParticleSystem ();

		if (DataManager.IsEnemyKilled) {
			
			Destroy (EnemyGO);
		} else {
			
			EnemyGO.transform.position = new Vector3 (46f, 2.5f);
			
			EnemyGO.GetComponent<EnemyController> ().OnStopRunAfterThePlayer ();
		}
		
		coroutine = null;
	}


	private void SetFallingGirlParticleSystem() {

		// Killed: (22, 0, 10) with no shape rotation; alive: (22, 15.3, 10) with the emitter shape
		// turned 180 degrees about z.
		FallingGirlPS.transform.localPosition = DataManager.IsEnemyKilled ? new Vector3(22f, 0f, 10f) : new Vector3(22f, 15.3f, 10f);

		shapeModule.rotation = DataManager.IsEnemyKilled ? Vector3.zero : Vector3.forward * 180f;
	}
}
